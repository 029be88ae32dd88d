/*
 * Toggles pausing through TimeManager's isPaused flag and shows or hides the pause menu. The bound
 * input action toggles the state, and the menu buttons resume, load the Title scene, or quit.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;


public class Pause : MonoBehaviour
{
    public InputActionReference inputAction;

    public GameObject pauseMenu;

    [HideInInspector]
    public float noPause;
    
    private TimeManager time;

    private void Start()
    {
        time = TimeManager.Instance;
        // Subscribed in Start and removed in OnDestroy, so a destroyed Pause is no longer called
        // by the action.
        inputAction.action.started += PauseEvent;
    }

    private void OnDestroy()
    {
        if (inputAction != null && inputAction.action != null)
        {
            inputAction.action.started -= PauseEvent;
        }
    }

    public void SetPaused(bool paused) 
    {
        // A request for the current state does nothing. While noPause is above zero, pausing is
        // refused but unpausing still works.
        if (time.isPaused == paused) { return; }
        if (paused && noPause > 0) { return; }

        time.isPaused = paused;
        pauseMenu.SetActive(paused);
    }
    public void PauseEvent(InputAction.CallbackContext context)
    {
        SetPaused(!time.isPaused);
    }

    public void Resume() 
    {
        AudioManager.Instance.PlaySound("click", null, 0f, -1, 1f, 0.75f);
        SetPaused(false);
    }

    public void Menu() 
    {
        AudioManager.Instance.PlaySound("click", null, 0f, -1, 1f, 0.75f);

        SceneManager.LoadScene("Title");
    }

    public void Exit() 
    {
        AudioManager.Instance.PlaySound("click", null, 0f, -1, 1f, 0.75f);
        Application.Quit();
    }
}
