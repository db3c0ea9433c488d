/*
 * Pause-menu button handlers: Restart reloads the main scene, Resume clears the shared pause flag
 * and hides the pause screen, and Quit resets time scale to 1 before loading the intro.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Buttons_action : MonoBehaviour
{
    [SerializeField] private GameObject pauseScreen;
    private Gamedata data;

    private void Start()
    {
        data = GetComponentInParent<Gamedata>();
        pauseScreen = GameObject.Find("Pause");
    }
  
    public void Restart()
    {
        SceneManager.LoadScene("main");
        data.pause = false;
    }

    public void Resume()
    {
        data.pause = false;
        pauseScreen.SetActive(false);
    }

    public void Quit()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("intro");
    }

}
