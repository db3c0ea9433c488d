/*
 * Button handler swapping the end screen for credits, restoring both if a key went down that
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Credit : MonoBehaviour
{
    public GameObject EndScreen;
    public GameObject CreditScreen;

    public void CreditButton()
    {
        EndScreen.SetActive(false);
        CreditScreen.SetActive(true);
        if (Input.anyKeyDown)
        {
            EndScreen.SetActive(true);
            CreditScreen.SetActive(false);
        }
    }
}
