/*
 * Defines a Timeline track that binds to a CinemachineBrain and holds CinemachineShot clips. When
 * the graph is built, CreateTrackMixer first names each clip after the virtual camera it resolves
 * to, or a generic label if none resolves. It then returns a CinemachineMixer playable with
 * inputCount inputs.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    [Serializable]
    [TrackColor(0.53f, 0f, 0.08f)]
    [TrackClipType(typeof(CinemachineShot))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
	[TrackBindingType(typeof(CinemachineBrain))]
    public class CinemachineTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            foreach (TimelineClip clip in GetClips())
            {
                var shot = (CinemachineShot) clip.asset;
                var vcam = shot.VirtualCamera.Resolve(graph.GetResolver());
                clip.displayName = vcam == null ? "CinemachineShot" : vcam.Name;
            }

            ScriptPlayable<CinemachineMixer> mixer = ScriptPlayable<CinemachineMixer>.Create(graph);
            mixer.SetInputCount(inputCount);
            return mixer;
        }
    }
}
