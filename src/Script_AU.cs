/*
 * Shows an overlay image for showTime seconds when a collider tagged Stone enters this trigger.
 * While the coroutine runs, isShowing ignores further hits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Script_AU : MonoBehaviour
{
    [SerializeField] private Image overlayImage;
    [SerializeField] private float showTime = 2f;

    private bool isShowing = false;

    void Start()
    {
        overlayImage.gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Stone") && !isShowing)
        {
            StartCoroutine(ShowOverlay());
        }
    }

    IEnumerator ShowOverlay()
    {
        isShowing = true;
        overlayImage.gameObject.SetActive(true);

        // Moving the overlay to the end of its siblings draws it above the other UI under the same
        // parent.
        overlayImage.transform.SetAsLastSibling();

        yield return new WaitForSeconds(showTime);

        overlayImage.gameObject.SetActive(false);
        isShowing = false;
    }
}
