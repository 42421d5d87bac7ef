/*
 * Plays a cutscene once every object in requiredObjects is active in the hierarchy: the player's
 * scripts are disabled, the video UI is shown, and the cutscene's clip and optional separate audio
 * are played. When the VideoPlayer reaches its loop point, playback stops and the listed objects
 * are disabled and enabled. An optional replacement object is spawned at this transform, which
 * deactivates this one, and the player's scripts are re-enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class Script_Video_Player_condition : MonoBehaviour
{
    [Header("Player root (will be locked)")]
    public GameObject playerRoot;

    [Header("Cutscene")]
    public VideoPlayer videoPlayer;
    public GameObject videoUI;
    public CutsceneData cutscene;

    [Header("Objects that must be active to trigger")]
    public List<GameObject> requiredObjects = new List<GameObject>();


    [Header("After video")]
    public List<GameObject> objectsToDisableAfterVideo = new List<GameObject>();
    public List<GameObject> objectsToEnableAfterVideo = new List<GameObject>();

    [Header("Optional: object to replace this one")]
    public GameObject objectToSpawnAfterCutscene;

    bool triggered = false;
    /// <summary>
    /// Filled once in Start, so scripts added under playerRoot later are never disabled by the
    /// cutscene.
    /// </summary>
    MonoBehaviour[] cachedPlayerScripts = new MonoBehaviour[0];
    AudioSource audioSource;

    void Start()
    {
        if (playerRoot != null)
            cachedPlayerScripts = playerRoot.GetComponentsInChildren<MonoBehaviour>();

        if (videoPlayer != null)
        {
            // Subscribed once; OnVideoFinished is the only caller of StopCutscene.
            videoPlayer.loopPointReached += OnVideoFinished;
            audioSource = videoPlayer.GetComponent<AudioSource>();
        }

        if (videoUI != null)
            videoUI.SetActive(false);
    }

    void Update()
    {
        // Once triggered, the required-object check stops for good.
        if (triggered) return;

        foreach (var obj in requiredObjects)
        {
            // A null or inactive entry ends this frame's check; an empty list triggers on the
            // first Update.
            if (obj == null || !obj.activeInHierarchy)
                return;
        }

        TriggerCutscene();
    }

    void TriggerCutscene()
    {
        triggered = true;

        // Every MonoBehaviour under playerRoot that is enabled now is disabled, except this one.
        cachedPlayerScripts = System.Array.FindAll(cachedPlayerScripts, s => s.enabled);
        foreach (var s in cachedPlayerScripts)
            if (s != this) s.enabled = false;

        if (videoUI != null)
            videoUI.SetActive(true);

        // The player's own clip is kept when the cutscene has no video.
        if (videoPlayer && cutscene.video != null)
            videoPlayer.clip = cutscene.video;

        if (audioSource && cutscene.audio != null)
        {
            audioSource.clip = cutscene.audio;
            audioSource.Play();
        }

        if (videoPlayer)
            videoPlayer.Play();
    }

    void OnVideoFinished(VideoPlayer vp)
    {
        StopCutscene();
    }

    void StopCutscene()
    {
        if (videoPlayer)
            videoPlayer.Stop(); 

        if (videoUI != null)
            videoUI.SetActive(false);

        if (audioSource)
            audioSource.Stop(); 

        foreach (var obj in objectsToDisableAfterVideo)
        {
            if (obj != null)
                obj.SetActive(false);
        }

        foreach (var obj in objectsToEnableAfterVideo)
        {
            if (obj != null)
                obj.SetActive(true);
        }

        if (objectToSpawnAfterCutscene != null)
        {
            Instantiate(
                objectToSpawnAfterCutscene,
                transform.position,
                transform.rotation
            );

            // Runs before the re-enable loop below, which still executes in this same call.
            gameObject.SetActive(false);
        }

        // Only the scripts the cutscene disabled are re-enabled.
        foreach (var s in cachedPlayerScripts)
            if (s != this) s.enabled = true;
    }
}
