// Stand-in for Unity's UnityEngine.Keyframe and AnimationCurve (the engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    // Keys kept sorted by time; Evaluate interpolates linearly between neighbouring keys and holds the end values outside.
    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> list = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return list.ToArray(); }
            set { list.Clear(); if (value != null) foreach (var k in value) AddKey(k); }
        }

        public int length => list.Count;
        public Keyframe this[int index] => list[index];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < list.Count && list[i].time < key.time) i++;
            if (i < list.Count && list[i].time == key.time) return -1;
            list.Insert(i, key);
            return i;
        }

        public int MoveKey(int index, Keyframe key)
        {
            float oldTime = list[index].time;
            list.RemoveAt(index);
            int i = AddKey(key);
            if (i < 0) { key.time = oldTime; i = AddKey(key); }
            return i;
        }

        public void RemoveKey(int index) => list.RemoveAt(index);

        public float Evaluate(float time)
        {
            if (list.Count == 0) return 0f;
            if (time <= list[0].time) return list[0].value;
            for (int i = 1; i < list.Count; i++)
            {
                Keyframe a = list[i - 1], b = list[i];
                // Tangents are ignored here. Unity evaluates a cubic Hermite segment from a's
                // outTangent and b's inTangent, so this stub matches it only where those tangents
                // equal the straight slope between the two keys.
                if (time <= b.time) return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return list[list.Count - 1].value;
        }
    }
}
