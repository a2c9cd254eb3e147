// Stand-in for Unity's Playables and Timeline: a graph with its resolver, script playables with their inputs, tracks holding clips, a director that keeps its play state; nothing is evaluated or rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return value as T;
            }
            return defaultValue as T;
        }
    }

    public struct PlayableGraph
    {
        IExposedPropertyTable m_resolver;

        /// <summary>
        /// No native graph is created, so there is nothing to play or destroy; the graph only
        /// carries the resolver handed to SetResolver.
        /// </summary>
        public static PlayableGraph Create() { return new PlayableGraph(); }
        public void SetResolver(IExposedPropertyTable resolver) { m_resolver = resolver; }
        public IExposedPropertyTable GetResolver() { return m_resolver; }
    }

    internal sealed class PlayableNode
    {
        public int inputCount;
    }

    public struct Playable
    {
        internal PlayableNode m_node;
        public int GetInputCount() { return m_node?.inputCount ?? 0; }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        PlayableNode m_node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            // Only the input count is stored; no instance of T is built, unlike Unity, whose
            // ScriptPlayable Create constructs the behaviour for the new playable.
            return new ScriptPlayable<T> { m_node = new PlayableNode { inputCount = inputCount } };
        }

        public void SetInputCount(int value) { m_node.inputCount = value; }
        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable { m_node = playable.m_node }; }
    }

    public abstract class PlayableBehaviour { }

    public abstract class PlayableAsset : ScriptableObject { }

    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        readonly Dictionary<string, Object> m_references = new Dictionary<string, Object>();

        public PlayState state { get; private set; }

        /// <summary>
        /// Only the state flag changes: no graph is built and no clip or track is evaluated, unlike
        /// Unity, where Play starts evaluating the director's playable asset.
        /// </summary>
        public void Play() { state = PlayState.Playing; }

        public void SetReferenceValue(string id, Object value) { m_references[id] = value; }

        public Object GetReferenceValue(string id, out bool idValid)
        {
            idValid = id != null && m_references.TryGetValue(id, out Object value) && value;
            return idValid ? m_references[id] : null;
        }
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    public class TimelineAsset : PlayableAsset
    {
        public enum MediaType { Script = 4 }
    }

    public class TimelineClip
    {
        public Object asset { get; set; }
        public string displayName { get; set; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> m_clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() { return m_clips; }

        public TimelineClip CreateClip<T>() where T : ScriptableObject
        {
            var clip = new TimelineClip { asset = ScriptableObject.CreateInstance<T>(), displayName = typeof(T).Name };
            m_clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            // The inputCount argument is dropped and a Playable with no node comes back, so its
            // GetInputCount gives 0; Unity's TrackAsset builds a mixer with that many inputs.
            return new Playable();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaTypeAttribute : Attribute
    {
        public TrackMediaTypeAttribute(TimelineAsset.MediaType mediaType) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type) { }
    }
}
