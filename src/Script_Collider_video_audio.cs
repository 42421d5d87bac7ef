/*
 * Plays the assigned video and/or audio from the start when an object with playerTag enters this
 * trigger. With playOnlyOnce set, hasPlayed blocks replays, and disableAfterPlay also turns this
 * collider off.
 */
using UnityEngine;
using UnityEngine.Video;

public class Script_Collider_video_audio : MonoBehaviour
{
    [Header("Video (optional)")]
    public VideoPlayer videoPlayer;

    [Header("Audio (optional)")]
    public AudioSource audioSource;

    [Header("Trigger Settings")]
    public bool playOnlyOnce = true;
    public bool disableAfterPlay = true;

    [Header("Player")]
    public string playerTag = "Player";

    private bool hasPlayed;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(playerTag)) return;
        if (playOnlyOnce && hasPlayed) return;

        PlayMedia();

        // The flag is set even when playOnlyOnce is off; it only has an effect while playOnlyOnce
        // is on.
        hasPlayed = true;

        if (playOnlyOnce && disableAfterPlay)
        {
            GetComponent<Collider>().enabled = false;
        }
    }

    private void PlayMedia()
    {
        if (videoPlayer != null)
        {
            // Stopping first rewinds, so re-entering restarts playback instead of continuing it.
            videoPlayer.Stop();
            videoPlayer.Play();
        }

        if (audioSource != null)
        {
            audioSource.Stop();
            audioSource.Play();
        }
    }
}
