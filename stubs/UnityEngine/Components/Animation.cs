// Stand-in for Unity's animation types (Animator, Animation, clips, controllers); the engine is not available here, nothing
// animates. The controller and its clips are art: what the scripts need of an Animator is declared in its object's prefab
// file (see Prefabs.cs) under "animator", one entry a state by its full path:
//   "animator": { "Attack.Shoot": { "when": { "Attack": [1, 2, 3], "Grenade": false }, "length": 1, "events": { "SetAttack": 0.4 } },
//                 "Weapon.Holster": { "when": { "Weapon": 0 }, "length": 0.5, "events": { "Take_Out_Weapon": 0.3 }, "next": "Base Layer.Idle" },
//                 "Death": { "when": { "IsDeade": true }, "events": { "DeadeAnimation": 1.5 } },
//                 "Base Layer.Idle": { "when": { "Weapon": 0 } } }
// "when" holds when each parameter has the value given (a bool, a number, or one of a list of numbers). A state with a
// length is a clip played once: setting a parameter it names to a new value that makes its "when" hold (a trigger
// always counts as new) starts it; it ends after its length (normalizedTime 1) and goes to its "next", else to the first
// state without a length whose "when" holds, where the Animator rests. Started clips wait their turn, taken in the order
// the states are written; each state shows for at least a quarter second (Unity's default transition time) before the
// next. The first state is the first started clip or resting state that holds, else the first state written. Events
// ("Name": seconds, or "Name(arg)": seconds) are the clip's AnimationEvents, sent to the object's scripts once the state
// has run that long. The Animator steps each frame after Update, as Unity's animation update does.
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
        const float TransitionTime = 0.25f;
        internal static readonly List<Animator> all = new List<Animator>();
        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        private readonly Dictionary<int, AnimatorControllerParameter> m_Params = new Dictionary<int, AnimatorControllerParameter>();
        private readonly Dictionary<AvatarIKGoal, Vector3> m_IKPos = new Dictionary<AvatarIKGoal, Vector3>();
        private readonly Dictionary<AvatarIKGoal, Quaternion> m_IKRot = new Dictionary<AvatarIKGoal, Quaternion>();
        private readonly Dictionary<AvatarIKGoal, float> m_IKWeights = new Dictionary<AvatarIKGoal, float>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private readonly List<string> m_Started = new List<string>();
        private readonly HashSet<string> m_Sent = new HashSet<string>();
        private string m_State;
        private float m_Time;

        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion;
        public float leftFeetBottomHeight { get { return 0f; } }
        public float rightFeetBottomHeight { get { return 0f; } }

        public Animator() { all.Add(this); }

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

        private void Set(string name, object v) { Set(StringToHash(name), name, v, false); }

        private void Set(int id, string name, object v, bool trigger)
        {
            if (name != null && !m_Params.ContainsKey(id)) m_Params[id] = new AnimatorControllerParameter { name = name };
            object old;
            bool changed = trigger || !m_Values.TryGetValue(id, out old) || !Equals(old, v);
            m_Values[id] = v;
            if (trigger) m_Triggers.Add(id);
            JsonElement states;
            if (!changed || !Declared(out states)) return;
            foreach (var s in states.EnumerateObject())
            {
                JsonElement when;
                if (s.Value.TryGetProperty("length", out _) && s.Value.TryGetProperty("when", out when)
                    && when.EnumerateObject().Any(c => StringToHash(c.Name) == id) && Holds(when) && !m_Started.Contains(s.Name))
                    m_Started.Add(s.Name);
            }
        }

        private T Get<T>(int id)
        {
            object v;
            return m_Values.TryGetValue(id, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetBool(int id, bool value) { Set(id, null, value, false); }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public void SetFloat(int id, float value) { Set(id, null, value, false); }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetInteger(int id, int value) { Set(id, null, value, false); }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetTrigger(string name) { Set(StringToHash(name), name, true, true); }
        public void SetTrigger(int id) { Set(id, null, true, true); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            JsonElement states, state;
            if (m_State == null || !Declared(out states) || !states.TryGetProperty(m_State, out state)) return new AnimatorStateInfo();
            JsonElement v;
            float length = state.TryGetProperty("length", out v) ? v.GetSingle() : 1f;
            return new AnimatorStateInfo
            {
                nameHash = StringToHash(m_State), shortNameHash = StringToHash(m_State.Substring(m_State.LastIndexOf('.') + 1)),
                length = length, normalizedTime = length > 0f ? m_Time / length : 1f
            };
        }

        public void Rebind() { }

        bool Declared(out JsonElement states)
        {
            states = default(JsonElement);
            return go != null && go.decl.ValueKind == JsonValueKind.Object && go.decl.TryGetProperty("animator", out states);
        }

        // The frame's animation step of every live Animator whose object declares its states.
        internal static void StepAll(float dt)
        {
            all.RemoveAll(a => a.destroyed);
            JsonElement states;
            foreach (var a in all.ToArray())
                if (a.isActiveAndEnabled && a.Declared(out states)) a.Step(states, dt);
        }

        void Step(JsonElement states, float dt)
        {
            JsonElement state = default(JsonElement), v;
            if (m_State == null || !states.TryGetProperty(m_State, out state))
            {
                if (!EnterStarted(states)) Enter(states, Resting(states) ?? states.EnumerateObject().First().Name);
                return;
            }
            m_Time += dt;
            if (state.TryGetProperty("events", out v))
                foreach (var e in v.EnumerateObject())
                    if (m_Time >= e.Value.GetSingle() && m_Sent.Add(e.Name)) Event(e.Name);
            if (destroyed || !go.activeInHierarchy) return;
            if (state.TryGetProperty("length", out v))
            {
                if (m_Time < v.GetSingle()) return;
                JsonElement next;
                string to = state.TryGetProperty("next", out next) ? next.GetString() : Resting(states);
                if (to != null) { Enter(states, to); return; }
            }
            if (m_Time < TransitionTime || EnterStarted(states)) return;
            string rest = Resting(states);
            if (rest != null && rest != m_State) Enter(states, rest);
        }

        // The first started clip, in the order the states are written, whose condition still holds.
        bool EnterStarted(JsonElement states)
        {
            foreach (var s in states.EnumerateObject())
            {
                JsonElement when;
                if (!m_Started.Remove(s.Name)) continue;
                if (s.Value.TryGetProperty("when", out when) && Holds(when)) { Enter(states, s.Name); return true; }
            }
            return false;
        }

        void Enter(JsonElement states, string name)
        {
            m_State = name;
            m_Time = 0f;
            m_Sent.Clear();
            JsonElement when;
            if (states.GetProperty(name).TryGetProperty("when", out when))
                foreach (var c in when.EnumerateObject())
                    if (m_Triggers.Remove(StringToHash(c.Name))) m_Values[StringToHash(c.Name)] = false;
        }

        // The first state without a length whose condition holds.
        string Resting(JsonElement states)
        {
            foreach (var s in states.EnumerateObject())
            {
                JsonElement when;
                if (!s.Value.TryGetProperty("length", out _) && s.Value.TryGetProperty("when", out when) && Holds(when)) return s.Name;
            }
            return null;
        }

        bool Holds(JsonElement when)
        {
            foreach (var c in when.EnumerateObject())
            {
                object v;
                m_Values.TryGetValue(StringToHash(c.Name), out v);
                var want = c.Value;
                if (want.ValueKind == JsonValueKind.True || want.ValueKind == JsonValueKind.False)
                {
                    if ((v is bool b && b) != want.GetBoolean()) return false;
                    continue;
                }
                double have = v is int i ? i : v is float f ? f : v is bool t && t ? 1 : 0;
                if (want.ValueKind == JsonValueKind.Array ? !want.EnumerateArray().Any(x => x.GetDouble() == have) : want.GetDouble() != have) return false;
            }
            return true;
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
