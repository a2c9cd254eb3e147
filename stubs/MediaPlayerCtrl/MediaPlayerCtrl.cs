// Stand-in for the MediaPlayerCtrl video plug-in: the clip "plays" from the component's start for its length of game time, then OnEnd is raised; nothing is decoded or drawn.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();

    public event VideoEnd OnEnd;

    /// <summary>Stand-in only: the length of the clip in seconds, as the video file would give it.</summary>
    public float ClipLength;

    /// <summary>Stand-in only: the seconds of the clip played so far.</summary>
    public float PlayedTime { get; private set; }

    public bool IsPlaying { get; private set; }

    void Start()
    {
        IsPlaying = true;
    }

    void Update()
    {
        if (!IsPlaying) return;
        PlayedTime = System.Math.Min(PlayedTime + Time.deltaTime, ClipLength);
        if (PlayedTime < ClipLength) return;
        IsPlaying = false;
        OnEnd?.Invoke();
    }
}
