// Stand-in for Unity's animation: Animator keeps its parameters; Animation plays named clips for their length of game time (its clip on start when it plays automatically); AnimationClip has a length and records what it sampled.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Once (1) and PingPong (4) are absent; every mode other than Loop and ClampForever
    /// stops a state at the clip's end here.
    /// </summary>
    public enum WrapMode { Default = 0, Loop = 2, ClampForever = 8 }

    public class AnimationClip : Object
    {
        /// <summary>The clip's length in seconds (stand-in-only setter: Unity derives it from the clip's curves).</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        /// <summary>Stand-in only: the time of the last SampleAnimation call.</summary>
        public float sampledTime { get; private set; }

        /// <summary>
        /// Unity poses the object at the given time, but here only the clamped time is stored and
        /// go is ignored.
        /// </summary>
        public void SampleAnimation(GameObject go, float time)
        {
            sampledTime = Mathf.Clamp(time, 0f, length);
        }
    }

    public class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }

        public string name { get; }
        public AnimationClip clip { get; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        AnimationClip m_clip;

        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null && GetState(value.name) == null) AddClip(value, value.name);
            }
        }

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get { return m_states.Any(s => s.enabled); } }
        public AnimationState this[string name] { get { return GetState(name); } }

        AnimationState GetState(string name) { return m_states.FirstOrDefault(s => s.name == name); }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_states.RemoveAll(s => s.name == newName);
            m_states.Add(new AnimationState(newName, clip) { wrapMode = clip.wrapMode });
        }

        public bool Play() { return m_clip != null && Play(m_clip.name); }

        public bool Play(string animation)
        {
            AnimationState state = GetState(animation);
            if (state == null) return false;
            foreach (AnimationState other in m_states) other.enabled = false;
            state.enabled = true;
            state.time = state.speed < 0f ? state.length : 0f;
            return true;
        }

        public bool IsPlaying(string name) { return GetState(name)?.enabled ?? false; }

        public void Stop()
        {
            foreach (AnimationState s in m_states) { s.enabled = false; s.time = 0f; }
        }

        void Start()
        {
            if (playAutomatically) Play();
        }

        void Update()
        {
            foreach (AnimationState s in m_states.Where(s => s.enabled).ToList())
            {
                s.time += Time.deltaTime * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (mode == WrapMode.Loop && s.length > 0f) s.time = Mathf.Repeat(s.time, s.length);
                else if (s.time >= s.length || s.time < 0f)
                {
                    s.time = Mathf.Clamp(s.time, 0f, s.length);
                    if (mode != WrapMode.ClampForever) s.enabled = false;
                }
                s.clip.SampleAnimation(gameObject, s.time);
            }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Any parameter can be set and read here, and unknown ones read as false or 0. Unity takes
        /// its parameters from the controller and warns when a name does not exist.
        /// </summary>
        readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return (int)hash;
            }
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_parameters[id] = true; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return m_parameters.TryGetValue(id, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { m_parameters[StringToHash(name)] = value; }
        public float GetFloat(string name) { return m_parameters.TryGetValue(StringToHash(name), out object v) && v is float f ? f : 0f; }
    }
}
