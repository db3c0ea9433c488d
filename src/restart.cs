using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class restart : MonoBehaviour
{
    public void Restart()
    {
        // Unlike Quit, the time scale is not reset here; the name differs in case from the "Main"
        // loaded by the intro.
        SceneManager.LoadScene("main");
    }

}
