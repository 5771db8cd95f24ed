// Stand-in for Unity Standard Assets' image effects (BloomOptimized, ColorCorrectionCurves); the engine is not available here: they hold their settings, nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
        public enum BlurType { Standard = 0, Sgx = 1 }

        public float threshold = 0.25f;
        public float intensity = 0.75f;
        public float blurSize = 1f;
        public int blurIterations = 1;
        public BlurType blurType = BlurType.Standard;
        public Shader fastBloomShader;
    }

    public class ColorCorrectionCurves : MonoBehaviour
    {
        public AnimationCurve redChannel = Identity();
        public AnimationCurve greenChannel = Identity();
        public AnimationCurve blueChannel = Identity();
        public AnimationCurve depthRedChannel = Identity();
        public AnimationCurve depthGreenChannel = Identity();
        public AnimationCurve depthBlueChannel = Identity();
        public float saturation = 1f;
        public Shader colorCorrectionCurvesShader;
        public Shader simpleColorCorrectionCurvesShader;
        public Shader colorCorrectionSelectiveShader;

        private static AnimationCurve Identity() { return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)); }

        /// <summary>
        /// Empty in this stub; in Standard Assets it bakes the channel curves into the lookup
        /// textures its shaders sample.
        /// </summary>
        public void UpdateParameters() { }
    }
}
