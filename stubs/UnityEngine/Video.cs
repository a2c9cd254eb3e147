// Stand-in for Unity's VideoPlayer: keeps its play state; nothing is decoded or drawn.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }
}
