/*
 * Button handler returning to the intro scene at normal time scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class quit : MonoBehaviour
{
    public void Quit()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("intro");
    }

}
