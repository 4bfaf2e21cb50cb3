// Stand-in for the video plugin's MediaPlayerCtrl: no video is loaded or shown; it reports ready once, on the first frame after a handler is attached.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoReady();

    public VideoReady OnReady;

    private bool m_ReadySent = false;

    void Update()
    {
        // There is nothing to load, so the first frame with a listener counts as ready.
        if (!this.m_ReadySent && this.OnReady != null)
        {
            this.m_ReadySent = true;
            this.OnReady();
        }
    }

    public void Play()
    {
    }
}
