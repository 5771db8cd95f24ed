// Stand-in for Unity's animation types (Animator, Animation, clips, controllers); the engine is not available here, nothing
// animates. The controller and its clips are art: what the scripts need of an Animator is declared in its object's prefab
// file (see Prefabs.cs), under "animator", one entry a state by its full path, tried in the order written:
//   "animator": { "Attack.Shoot": { "when": { "Attack": [1, 2, 3] }, "length": 1, "events": { "SetAttack": 0.4 } },
//                 "Death": { "when": { "IsDeade": true }, "events": { "DeadeAnimation": 1.5 } },
//                 "Base Layer.Idle": { "when": { "Weapon": 0 } }, "Tutor_move": { "length": 2, "next": "Tutor_scale" } }
// "when" holds when each parameter has the value given (a bool, a number, or one of a list of numbers; a trigger is used
// up by the state it starts). At each frame's animation step, after Update, an Animator that is not inside a state with
// a length moves to the first state whose "when" holds (staying where it is if that is its own state); at the start, with
// none holding, it enters the first state. Events ("Name": seconds, or "Name(arg)": seconds) are sent as the clip's
// AnimationEvents to the object's scripts once the state has run that long. A state with a length ends after it
// (normalizedTime 1) and goes to its "next", or to the first state whose "when" holds; a state without one stays.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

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
        public int fullPathHash { get { return nameHash; } }
        public int shortNameHash;
        public float normalizedTime;
        public float length;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == nameHash || h == shortNameHash; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        private readonly Dictionary<int, AnimatorControllerParameter> m_Params = new Dictionary<int, AnimatorControllerParameter>();
        private readonly Dictionary<AvatarIKGoal, Vector3> m_IKPos = new Dictionary<AvatarIKGoal, Vector3>();
        private readonly Dictionary<AvatarIKGoal, Quaternion> m_IKRot = new Dictionary<AvatarIKGoal, Quaternion>();
        private readonly Dictionary<AvatarIKGoal, float> m_IKWeights = new Dictionary<AvatarIKGoal, float>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private readonly HashSet<string> m_Sent = new HashSet<string>();
        internal static readonly List<Animator> all = new List<Animator>();
        private JsonProperty? m_State;
        private float m_Time;

        public Animator() { all.Add(this); }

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
        public void SetTrigger(string name) { Set(name, true); m_Triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { m_Values[id] = true; m_Triggers.Add(id); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_State == null) return new AnimatorStateInfo();
            string name = m_State.Value.Name;
            float length = Number(m_State.Value.Value, "length", 1f);
            return new AnimatorStateInfo
            {
                nameHash = StringToHash(name), shortNameHash = StringToHash(name.Substring(name.LastIndexOf('.') + 1)),
                length = length, normalizedTime = length > 0f ? m_Time / length : 1f
            };
        }

        // The frame's animation step of every live Animator whose object declares its states.
        internal static void StepAll(float dt)
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var a in all.ToArray())
                if (a.isActiveAndEnabled && a.go.decl.ValueKind == JsonValueKind.Object && a.go.decl.TryGetProperty("animator", out var states))
                    a.Step(states, dt);
        }

        void Step(JsonElement states, float dt)
        {
            if (m_State == null) { Enter(Pick(states) ?? states.EnumerateObject().FirstOrDefault()); return; }
            var s = m_State.Value;
            m_Time += dt;
            JsonElement v;
            if (s.Value.TryGetProperty("events", out v))
                foreach (var e in v.EnumerateObject())
                    if (m_Time >= e.Value.GetSingle() && m_Sent.Add(e.Name)) Event(e.Name);
            if (destroyed || !go.activeInHierarchy) return;
            bool timed = s.Value.TryGetProperty("length", out v);
            if (timed && m_Time < v.GetSingle()) return;
            JsonElement next;
            var to = timed && s.Value.TryGetProperty("next", out next) && states.TryGetProperty(next.GetString(), out _)
                ? states.EnumerateObject().First(x => x.Name == next.GetString()) : Pick(states);
            if (to != null && (timed || to.Value.Name != s.Name)) Enter(to.Value);
        }

        void Enter(JsonProperty? state)
        {
            if (state == null) return;
            m_State = state;
            m_Time = 0f;
            m_Sent.Clear();
            JsonElement when;
            if (state.Value.Value.TryGetProperty("when", out when))
                foreach (var c in when.EnumerateObject())
                    if (m_Triggers.Remove(StringToHash(c.Name))) m_Values[StringToHash(c.Name)] = false;
        }

        JsonProperty? Pick(JsonElement states)
        {
            foreach (var s in states.EnumerateObject())
            {
                JsonElement when;
                if (s.Value.TryGetProperty("when", out when) && when.EnumerateObject().All(c => Holds(c.Name, c.Value))) return s;
            }
            return null;
        }

        bool Holds(string param, JsonElement want)
        {
            object v;
            m_Values.TryGetValue(StringToHash(param), out v);
            if (want.ValueKind == JsonValueKind.True || want.ValueKind == JsonValueKind.False) return (v is bool b && b) == want.GetBoolean();
            double have = v is int i ? i : v is float f ? f : v is bool bb && bb ? 1 : 0;
            if (want.ValueKind == JsonValueKind.Array) return want.EnumerateArray().Any(x => x.GetDouble() == have);
            return want.ValueKind == JsonValueKind.Number && want.GetDouble() == have;
        }

        // An AnimationEvent: the named method of the object's scripts, with its argument if the declaration gives one.
        void Event(string call)
        {
            int open = call.IndexOf('(');
            string name = open < 0 ? call : call.Substring(0, open);
            object arg = null;
            if (open >= 0)
            {
                string a = call.Substring(open + 1).TrimEnd(')');
                int n; float f;
                arg = int.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n
                    : float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? (object)f : a;
            }
            if (!Engine.Send(go, name, arg)) Debug.LogError("'" + go.name + "' AnimationEvent '" + name + "' has no receiver!");
        }

        static float Number(JsonElement state, string key, float otherwise)
        {
            JsonElement v;
            return state.TryGetProperty(key, out v) ? v.GetSingle() : otherwise;
        }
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
