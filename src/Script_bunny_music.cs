/*
 * Cross-fades background music according to how many tracked objects are active: n active objects
 * select musicLevels[n - 1]. A coroutine polls the count every checkInterval seconds and starts
 * SwitchMusic when it changes. Two audio sources take turns. The new clip fades in on one while
 * the other fades out over fadeDuration, and usingA records which one is playing.
 */
using System.Collections;
using UnityEngine;

public class Script_bunny_music : MonoBehaviour
{
    public GameObject[] trackedObjects;
    public AudioClip[] musicLevels;

    public AudioSource sourceA;
    public AudioSource sourceB;

    public float fadeDuration = 2f;

    public float checkInterval = 0.3f;

    private int currentLevel = -1;
    private bool isFading;


    private bool usingA = true;
    private void Start()
    {
        StartCoroutine(CheckObjectsRoutine());
    }

    IEnumerator CheckObjectsRoutine()
    {
        while (true)
        {
            int count = CountActiveObjects();

            // Zero active objects or more than musicLevels holds leaves the current track playing.
            // While a fade runs the change waits, and is taken up by the first check after it.
            if (count != currentLevel && count > 0 && count <= musicLevels.Length && !isFading)
            {
                StartCoroutine(SwitchMusic(count - 1));
                // Stores the count itself, while the clip index is one less; 2 active objects play
                // musicLevels[1].
                currentLevel = count;
            }

            yield return new WaitForSeconds(checkInterval);
        }
    }

    int CountActiveObjects()
    {
        int count = 0;
        foreach (GameObject o in trackedObjects)
        {
            // activeInHierarchy counts an object only if all of its parents are active too.
            if (o.activeInHierarchy)
                count++;
        }
        return count;
    }

    IEnumerator SwitchMusic(int levelIndex)
    {
        // isFading is set before the first yield, so a second start in the same frame also stops
        // here.
        if (isFading) yield break;
        isFading = true;

        AudioSource activeSource = usingA ? sourceA : sourceB;
        AudioSource newSource = usingA ? sourceB : sourceA;

        newSource.clip = musicLevels[levelIndex];
        newSource.volume = 0f;
        newSource.Play();

        float time = 0f;
        while (time < fadeDuration)
        {
            time += Time.deltaTime;
            // On the last step t reaches 1 or slightly more; Lerp clamps, so the volumes end at
            // exactly 1 and 0.
            float t = time / fadeDuration;

            newSource.volume = Mathf.Lerp(0f, 1f, t);
            activeSource.volume = Mathf.Lerp(1f, 0f, t);

            yield return null;
        }

        // The faded-out source stops and the roles swap, so the next switch fades this new track
        // out.
        activeSource.Stop();
        usingA = !usingA;
        isFading = false;
    }
}
