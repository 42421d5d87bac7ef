/*
 * Toggles a pause panel with Escape, freezing game time and freeing the cursor while paused. Each
 * scene load starts paused unless the static skipMenu flag was set by Restart. Start clears the
 * flag, so only the reload right after Restart skips the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Script_Pause_menu : MonoBehaviour
{
    public GameObject pausePanel;

    private bool isPaused;
    public static bool skipMenu = false;
    void Start()
    {
        if (skipMenu)
        {
            skipMenu = false;
            Resume();
        }
        else
        {
            Pause();
        }
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused)
                Resume();
            else
                Pause();
        }
    }

    public void Pause()
    {
        pausePanel.SetActive(true);
        // A time scale of 0 halts deltaTime-based motion and WaitForSeconds, but Update and input
        // still run, so Escape keeps working.
        Time.timeScale = 0f;
        isPaused = true;

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void Resume()
    {
        pausePanel.SetActive(false);
        Time.timeScale = 1f;
        isPaused = false;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void Restart()
    {
        // timeScale is global and survives a scene load, so it is reset before reloading.
        Time.timeScale = 1f;
        skipMenu = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Quit()
    {
        Application.Quit();
    }

}
