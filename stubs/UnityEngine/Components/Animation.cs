// Stand-in for Unity's animation types (Animator, Animation, clips, controllers); the engine is not available here, nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class RuntimeAnimatorController : Object { }

    public class AnimationClip : Object
    {
        public bool legacy;
        public float length;
    }

    public class AnimatorControllerParameter
    {
        public string name;
    }

    public struct AnimatorStateInfo
    {
        public int nameHash;
        public bool IsName(string name) { return Animator.StringToHash(name) == nameHash; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        private readonly Dictionary<int, AnimatorControllerParameter> m_Params = new Dictionary<int, AnimatorControllerParameter>();
        private readonly Dictionary<AvatarIKGoal, Vector3> m_IKPos = new Dictionary<AvatarIKGoal, Vector3>();
        private readonly Dictionary<AvatarIKGoal, Quaternion> m_IKRot = new Dictionary<AvatarIKGoal, Quaternion>();
        private readonly Dictionary<AvatarIKGoal, float> m_IKWeights = new Dictionary<AvatarIKGoal, float>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion;
        public float leftFeetBottomHeight { get { return 0f; } }
        public float rightFeetBottomHeight { get { return 0f; } }

        public AnimatorControllerParameter[] parameters
        {
            get { return new List<AnimatorControllerParameter>(m_Params.Values).ToArray(); }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        private void Set(string name, object v)
        {
            int h = StringToHash(name);
            if (!m_Params.ContainsKey(h)) m_Params[h] = new AnimatorControllerParameter { name = name };
            m_Values[h] = v;
        }

        private T Get<T>(int id)
        {
            object v;
            return m_Values.TryGetValue(id, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetBool(int id, bool value) { m_Values[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public void SetFloat(int id, float value) { m_Values[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetInteger(int id, int value) { m_Values[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetTrigger(string name) { Set(name, true); }
        public void SetTrigger(int id) { m_Values[id] = true; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public void Rebind() { }

        public Vector3 GetIKPosition(AvatarIKGoal goal) { Vector3 v; return m_IKPos.TryGetValue(goal, out v) ? v : transform.position; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) { Quaternion q; return m_IKRot.TryGetValue(goal, out q) ? q : transform.rotation; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_IKPos[goal] = goalPosition; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { m_IKRot[goal] = goalRotation; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_IKWeights[goal] = value; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { m_IKWeights[goal] = value; }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        private float m_PlayEnd = -1f;

        public bool isPlaying { get { return Time.time < m_PlayEnd; } }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            if (clip == null) return false;
            m_PlayEnd = Time.time + clip.length;
            return true;
        }
        public void Stop() { m_PlayEnd = -1f; }
    }
}
