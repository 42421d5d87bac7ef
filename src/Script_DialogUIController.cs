using UnityEngine;
using UnityEngine.UI;

public class Script_DialogUIController : MonoBehaviour
{
    [SerializeField] private GameObject dialogPanel;
    [SerializeField] private Text textComponent;

    private bool isDialogActive;

    private string[] currentDialog;
    private int currentDialogIndex;

    private System.Action onDialogFinished;

    private void Awake()
    {
        dialogPanel.SetActive(false);
    }

    private void Update()
    {
        if (isDialogActive && Input.GetMouseButtonDown(0))
        {
            // With three lines, clicks move the index to 1, then 2, then 3; 3 equals Length, so
            // the dialog closes.
            currentDialogIndex++;

            if (currentDialogIndex >= currentDialog.Length)
            {
                CloseDialog();
                return;
            }

            textComponent.text = currentDialog[currentDialogIndex];
        }
    }

    // původní metoda bez callbacku
    public void ShowDialog(string[] textToDisplay)
    {
        ShowDialog(textToDisplay, null);
    }

    // nová metoda s callbackem
    public void ShowDialog(string[] textToDisplay, System.Action onFinished)
    {
        currentDialogIndex = 0;
        isDialogActive = true;
        dialogPanel.SetActive(true);

        currentDialog = textToDisplay;
        textComponent.text = currentDialog[currentDialogIndex];

        // A new ShowDialog call replaces the stored callback; the earlier one is never invoked.
        onDialogFinished = onFinished;
    }

    private void CloseDialog()
    {
        isDialogActive = false;
        dialogPanel.SetActive(false);

        // zavolat callback, pokud existuje
        onDialogFinished?.Invoke();
    }
}
