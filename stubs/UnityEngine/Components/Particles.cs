// Stand-in for Unity's ParticleSystem and its modules; the engine is not available here, nothing is emitted.
namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4 }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh;
        public ParticleSystemRenderMode renderMode;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;
            public float curveMultiplier;
            public AnimationCurve curve;
            public MinMaxCurve(float constant) : this(constant, constant) { }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; curveMultiplier = 0f; curve = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { constantMin = constantMax = 0f; curveMultiplier = multiplier; this.curve = curve; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public Vector3 box { get { return ps.m_ShapeBox; } set { ps.m_ShapeBox = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem ps;
            public bool enabled { get { return ps.m_VelocityEnabled; } set { ps.m_VelocityEnabled = value; } }
            public ParticleSystemSimulationSpace space { get { return ps.m_VelocitySpace; } set { ps.m_VelocitySpace = value; } }
            public MinMaxCurve x { get { return ps.m_VelocityX; } set { ps.m_VelocityX = value; } }
            public MinMaxCurve y { get { return ps.m_VelocityY; } set { ps.m_VelocityY = value; } }
            public MinMaxCurve z { get { return ps.m_VelocityZ; } set { ps.m_VelocityZ = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            internal ParticleSystem ps;
            public bool enabled { get { return ps.m_SizeEnabled; } set { ps.m_SizeEnabled = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem ps;
            public bool enabled { get { return ps.m_ColorEnabled; } set { ps.m_ColorEnabled = value; } }
        }

        private bool m_VelocityEnabled, m_SizeEnabled, m_ColorEnabled;
        private Vector3 m_ShapeBox = Vector3.one;
        private ParticleSystemSimulationSpace m_VelocitySpace;
        private MinMaxCurve m_VelocityX, m_VelocityY, m_VelocityZ;

        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startLifetime = 5f;
        public bool loop = true;
        public bool isPlaying { get; private set; }

        public ShapeModule shape { get { return new ShapeModule { ps = this }; } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule { ps = this }; } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule { ps = this }; } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule { ps = this }; } }

        /// <summary>
        /// Play and Stop only set isPlaying, so a system with loop off keeps reporting playing,
        /// whereas Unity's stops once its duration and particles are done.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Spawns nothing, unlike Unity, which emits count particles at once.
        /// </summary>
        public void Emit(int count) { }
    }
}
