using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class restart : MonoBehaviour
{
    public void Restart()
    {
        // Unlike Quit, the time scale is not reset here.
        SceneManager.LoadScene("main");
    }

}
