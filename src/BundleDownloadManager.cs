/*
 * Runs asset bundle downloads through a Bridge instance and reports progress as a percentage.
 * StartDownload starts the Download coroutine. That coroutine prepares the request for the URL
 * fixed in Start, waits for it to finish, loads the bundle and raises IsDone. GetAsset then reads
 * a named asset from that bundle and clears both flags, so StartDownload works again only after
 * the previous bundle has been read.
 */
using System.Collections;
using Quadanor.Core.Bridge;
using UnityEngine;
using UnityEngine.Networking;

public class BundleDownloadManager : MonoBehaviour
{
    private Bridge bridge = new Bridge();
    private string urlAssetBundle;
    private bool isDone;
    private bool isDownloaded;

    // Use this for initialization
    void Start()
    {
        urlAssetBundle = "http://localhost/files/quadanor.medici solitaire.deck1";
    }

    /// <summary>
    /// Current download progress
    /// </summary> 
    public int Progress
    {
        get
        {
            int value = 0;
            float progress = bridge.Progress;
            // Bridge reports -1 when it has no running operation, and that passes through
            // unchanged; otherwise a fraction such as 0.45 becomes 45.
            value = (int) (progress);
            if (progress > -1f)
            {
                value = (int) (100f * progress);
            }
            return value;
        }
    }

    /// <summary>
    /// Getting bundle
    /// </summary>
    public bool IsDone
    {
        get { return isDone; }
    }

    /// <summary>
    /// Download bundle from web server
    /// </summary> 
    public void StartDownload()
    {
        // Stops a second coroutine from starting while one is running or its bundle is still
        // unread.
        if (!isDownloaded)
        {
            isDownloaded = true;
            StartCoroutine(Download());
        }
    }


    public T GetAsset<T>(string ObjectName) where T: Object
    {
        isDownloaded = false;
        isDone = false;
        return bridge.GetAsset<T>(ObjectName);
    }

    IEnumerator Download()
    {
        bridge.DownloadAsset(urlAssetBundle);
        yield return bridge.RunProcess();
        bridge.LoadBundle();
        isDone = true;
    }
}
