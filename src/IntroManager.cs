using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
   
        // Restores normal time in case the previous scene left it paused at zero.
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // The Jump axis is non-zero while held, so holding it can request the load on several
        // frames.
        if (Input.GetAxis("Jump") != 0)
        {
            SceneManager.LoadScene("main");
        }
    }
}
