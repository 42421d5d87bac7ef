/*
 * Each time a collider enters, shows the next dialog in order through the scene's
 * Script_DialogUIController. Once every dialog has been shown, this object is deactivated.
 */
using UnityEngine;

public class Script_Text_trigger : MonoBehaviour
{
    [System.Serializable]
    public class Dialog
    {
        public string[] textToDisplay;
    }

    [SerializeField] private Dialog[] dialogs;

    private Script_DialogUIController dialogUIController;
    private int currentDialogIndex = 0;

    void Awake()
    {
        dialogUIController = FindAnyObjectByType<Script_DialogUIController>();
    }

    void OnTriggerEnter(Collider other)
    {
        dialogUIController.ShowDialog(dialogs[currentDialogIndex].textToDisplay);
        currentDialogIndex++;

        if (currentDialogIndex >= dialogs.Length)
            gameObject.SetActive(false);
    }
}
