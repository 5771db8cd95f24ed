using UnityEngine;

/// <summary>
/// Follows both feet of an animated character through their IK positions and tells when a foot
/// is planted. Update is called from OnAnimatorIK, where the IK positions are valid.
/// </summary>
public class AnimatorKinematics
{
    /// <summary>
    /// Tracks one foot. m_Stabilizing is true from the pass the foot's speed drops under
    /// m_PlantSpeed until m_StabilizeTime has passed or the foot moves again, so it is true on
    /// several passes of one plant.
    /// </summary>
    public class FootStabilizer
    {
        public Kinematics m_Kinematics;
        public bool m_Stabilizing;
        public float m_PlantSpeed = 0.5f;
        public float m_StabilizeTime = 0.1f;

        private readonly AvatarIKGoal m_Goal;
        private bool m_Planted;
        private bool m_Started;
        private float m_PlantedTime;

        public FootStabilizer(AvatarIKGoal goal)
        {
            m_Goal = goal;
            m_Kinematics.Init();
        }

        public void Update(Animator animator, float deltaTime)
        {
            Vector3 position = animator.GetIKPosition(m_Goal);
            // The first pass only records the position, so the speed is not measured from the
            // origin, and counts the foot as planted long ago, so standing still plays no step.
            if (!m_Started)
            {
                m_Started = true;
                m_Kinematics.m_Position = position;
                m_Planted = true;
                m_PlantedTime = m_StabilizeTime;
                return;
            }
            m_Kinematics.UpdatePosition(position, deltaTime);

            if (m_Kinematics.m_Velocity.magnitude < m_PlantSpeed)
            {
                if (!m_Planted)
                {
                    m_Planted = true;
                    m_PlantedTime = 0f;
                }
                m_PlantedTime += deltaTime;
            }
            else
            {
                m_Planted = false;
            }
            m_Stabilizing = m_Planted && m_PlantedTime <= m_StabilizeTime;
        }
    }

    private readonly Animator m_Animator;
    public FootStabilizer m_LeftFootStabilizer = new FootStabilizer(AvatarIKGoal.LeftFoot);
    public FootStabilizer m_RightFootStabilizer = new FootStabilizer(AvatarIKGoal.RightFoot);

    public AnimatorKinematics(Animator animator)
    {
        m_Animator = animator;
    }

    public void Update(float deltaTime)
    {
        if (deltaTime <= 0f)
            return;

        m_LeftFootStabilizer.Update(m_Animator, deltaTime);
        m_RightFootStabilizer.Update(m_Animator, deltaTime);
    }
}
