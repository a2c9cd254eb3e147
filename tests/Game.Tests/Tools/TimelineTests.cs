/*
 * Covers two timeline tools: a Cinemachine track that labels its clips by the camera each one
 * resolves to and builds a mixer with one input per clip, and condition reactions that start a
 * PlayableDirector or a VideoPlayer. The first test binds an exposed reference on a director and
 * uses that director as the graph's resolver; the second builds a ReactionCollection through
 * ConditionReactionTests helpers, lets the new components start for a frame, reacts, then checks
 * the players' state and the warning logged for a reaction with no player.
 */
using System.Linq;
using Cinemachine;
using Cinemachine.Timeline;
using Quadanor.Core.ConditionReaction;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests.Tools
{
    public class TimelineTests : GameTest
    {
        /// <summary>
        /// CinemachineVirtualCameraBase is abstract, so this empty subclass gives a concrete camera
        /// component to add.
        /// </summary>
        public class VirtualCamera : CinemachineVirtualCameraBase { }

        [Fact]
        public void CinemachineTrackLabelsClipsWithTheirResolvedCameraAndMixesEveryClip()
        {
            var director = new GameObject("Director").AddComponent<PlayableDirector>();
            // Only "close" gets a binding; the second clip's "missing" name resolves to nothing.
            director.SetReferenceValue("close", new GameObject("CloseUp").AddComponent<VirtualCamera>());
            var track = Asset<CinemachineTrack>("Shots");
            ((CinemachineShot)track.CreateClip<CinemachineShot>().asset).VirtualCamera.exposedName = "close";
            ((CinemachineShot)track.CreateClip<CinemachineShot>().asset).VirtualCamera.exposedName = "missing";
            PlayableGraph graph = PlayableGraph.Create();
            graph.SetResolver(director);

            // Two mixer inputs, one per clip; building the mixer is also where the clip names
            // asserted next are set.
            Playable mixer = track.CreateTrackMixer(graph, director.gameObject, 2);

            // The clip bound to a camera takes that camera's GameObject name, while the unresolved
            // one keeps its default name.
            Assert.Equal(new[] { "CloseUp", "CinemachineShot" }, track.GetClips().Select(c => c.displayName));
            Assert.Equal(2, mixer.GetInputCount());
        }

        [Fact]
        public void TimelineAndCinematicReactionsPlayTheirPlayers()
        {
            var director = new GameObject("Director").AddComponent<PlayableDirector>();
            var video = new GameObject("Video").AddComponent<VideoPlayer>();
            // Three reactions: one with a director, one with a video player, and one left without
            // a player to reach its null case.
            ReactionCollection reactions = Core.ConditionReactionTests.Reactions("Reactions",
                Core.ConditionReactionTests.React<TimelineReaction>(r => r.Director = director),
                Core.ConditionReactionTests.React<CinematicReaction>(r => r.player = video),
                Core.ConditionReactionTests.React<CinematicReaction>(r => { }));
            // Lets the new components start before the collection reacts.
            PlayerLoop.RunFrames(1);

            reactions.React();
            // Playback state is read only after one more frame has run.
            PlayerLoop.RunFrames(1);

            Assert.Equal(PlayState.Playing, director.state);
            Assert.True(video.isPlaying);
            // The reaction without a player logs a warning instead of throwing, and 117 and 118
            // show the other two still played.
            Assert.Contains("Warning: CinematicReaction: VideoPlayer == null", Log);
        }
    }
}
