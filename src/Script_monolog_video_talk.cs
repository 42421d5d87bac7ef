/*
 * Runs a one-time cutscene once every object in requiredObjects is active. It freezes the player's
 * scripts, shows a looping video with optional audio, and displays dialogue lines advanced with E.
 * After the last line, StopCutscene stops playback, hides the UI and toggles the listed objects.
 * It can also spawn a replacement and hide this object, then re-enables the player's scripts.
 * Start caches the player's scripts and the video player's AudioSource. Update polls the required
 * objects until all are active, then reads input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

[System.Serializable]
public class CutsceneData
{
    public VideoClip video;
    public AudioClip audio;
}

public class Script_monolog_video_talk : MonoBehaviour
{
    [Header("Player root (will be locked)")]
    public GameObject playerRoot;

    [Header("Cutscene")]
    public VideoPlayer videoPlayer;
    public GameObject videoUI;

    public CutsceneData cutscene;

    [Header("Objects that must be active to trigger")]
    public List<GameObject> requiredObjects = new List<GameObject>();

    [Header("Dialogue over video")]
    public Text dialogueText;
    [TextArea(3, 10)]
    public string[] dialogueLines;

    [Header("After video")]
    public List<GameObject> objectsToDisableAfterVideo = new List<GameObject>();
    public List<GameObject> objectsToEnableAfterVideo = new List<GameObject>();

    [Header("Optional: object to replace this one")]
    public GameObject objectToSpawnAfterCutscene;

    private bool triggered = false;

    /// <summary>
    /// Player scripts to switch off and later back on; it starts empty, so the loops do nothing
    /// without a player root.
    /// </summary>
    private MonoBehaviour[] cachedPlayerScripts = new MonoBehaviour[0];
    /// <summary>
    /// Taken from the VideoPlayer's own object; stays null if that object has no AudioSource.
    /// </summary>
    private AudioSource audioSource;

    private int currentLine = 0;
    private bool dialogueActive = false;

    void Start()
    {
        if (playerRoot != null)
        {
            // Cached once, without inactive child objects, so scripts added to the player later
            // are never frozen.
            cachedPlayerScripts = playerRoot.GetComponentsInChildren<MonoBehaviour>();
        }

        if (videoPlayer != null)
        {
            audioSource = videoPlayer.GetComponent<AudioSource>();
        }

        if (videoUI != null)
            videoUI.SetActive(false);
    }

    void Update()
    {
        if (!triggered)
        {
            foreach (GameObject obj in requiredObjects)
            {
                // A missing or inactive object ends Update for this frame. An empty list triggers
                // on the first frame.
                if (obj == null || !obj.activeInHierarchy)
                    return;
            }

            // Runs once, since triggered is never cleared.
            TriggerCutscene();
        }

        // klávesa "e" jen při aktivním dialogu
        if (dialogueActive && Input.GetKeyDown(KeyCode.E))
        {
            NextLine();
        }
    }

    void TriggerCutscene()
    {
        triggered = true;

        // zablokování playera: jen skripty zapnuté teď, takže se zase zapnou jen ty
        cachedPlayerScripts = System.Array.FindAll(cachedPlayerScripts, s => s.enabled);
        foreach (MonoBehaviour script in cachedPlayerScripts)
        {
            // Skips this component if it sits under the player root, so its Update keeps reading
            // E.
            if (script != this)
                script.enabled = false;
        }

        if (videoUI != null)
            videoUI.SetActive(true);

        // video + audio
        if (videoPlayer != null && cutscene.video != null)
        {
            videoPlayer.clip = cutscene.video;
            // Looping keeps the video running however long the reading takes; it ends only in
            // StopCutscene.
            videoPlayer.isLooping = true; // smyčka videa
        }

        if (audioSource != null && cutscene.audio != null)
        {
            audioSource.clip = cutscene.audio;
            audioSource.Play();
        }

        // Plays whatever clip the player holds, even when cutscene.video is null.
        if (videoPlayer != null)
            videoPlayer.Play();

        // zobrazit první dialog
        dialogueText.gameObject.SetActive(true);
        currentLine = 0;
        // dialogueLines must hold at least one line, because the first is shown here.
        dialogueText.text = dialogueLines[currentLine];
        dialogueActive = true;
    }

    void NextLine()
    {
        currentLine++;

        // With two lines, the second E press moves currentLine to 2 and ends the cutscene.
        if (currentLine >= dialogueLines.Length)
        {
            dialogueActive = false;
            StopCutscene();
            return;
        }

        dialogueText.text = dialogueLines[currentLine];
    }

    void StopCutscene()
    {
        if (videoPlayer != null)
            videoPlayer.Stop();

        if (videoUI != null)
            videoUI.SetActive(false);
        if (audioSource != null)
            audioSource.Stop();



        // vypnout zadané objekty
        foreach (GameObject obj in objectsToDisableAfterVideo)
        {
            if (obj != null) obj.SetActive(false);
        }

        // zapnout zadané objekty
        foreach (GameObject obj in objectsToEnableAfterVideo)
        {
            if (obj != null) obj.SetActive(true);
        }

        // spawnout objekt, pokud je nastaven
        if (objectToSpawnAfterCutscene != null)
        {
            Instantiate(objectToSpawnAfterCutscene, transform.position, transform.rotation);
            // Deactivating this object stops its Update. The rest of this method still runs,
            // re-enabling the player and clearing the text.
            gameObject.SetActive(false);
        }

        // odblokovat hráče
        foreach (MonoBehaviour script in cachedPlayerScripts)
        {
            if (script != this)
                script.enabled = true;
        }

        dialogueText.text = "";
        dialogueText.gameObject.SetActive(false);
    }
}
