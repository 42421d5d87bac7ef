/*
 * Fades an exposed AudioMixer parameter when an object tagged Player enters or leaves this
 * trigger: entering fades toward insideVolume, leaving fades toward outsideVolume. StartFade stops
 * any running fade before it starts a new one, so only one coroutine writes the parameter at a
 * time. A reversed fade starts from the value the mixer currently holds, wherever the last fade
 * stopped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioZone : MonoBehaviour
{
    [SerializeField]
    private AudioMixer mixer;
    [SerializeField]
    private string parameterName = "MyExposedParam"; 

    [SerializeField]
    private float insideVolume = -15f;
    [SerializeField]
    private float outsideVolume; 
    [SerializeField]
    private float fadeTime = 1.5f;

    private Coroutine fadeCoroutine;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            StartFade(insideVolume);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            StartFade(outsideVolume);
        }
    }

    private void StartFade(float targetVolume)
    {
        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }
        fadeCoroutine = StartCoroutine(FadeMixer(targetVolume));
    }

    private IEnumerator FadeMixer(float targetVolume)
    {
        float currentVolume;

        // Получаем текущее значение громкости
        mixer.GetFloat(parameterName, out currentVolume);

        float elapsed = 0f;

        while (elapsed < fadeTime)
        {
            elapsed += Time.deltaTime;
            float newVolume = Mathf.Lerp(currentVolume, targetVolume, elapsed / fadeTime);
            mixer.SetFloat(parameterName, newVolume);
            yield return null;
        }

        // Needed when fadeTime is zero or negative, because the loop above then never runs.
        mixer.SetFloat(parameterName, targetVolume);
    }
}
