using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Title-menu buttons. Title and credits are swapped by toggling the two screens.
/// </summary>
public class Persistant : MonoBehaviour
{
    public GameObject StartScreen; //écrans pour le menu principal
    public GameObject CreditScreen;

    void Awake(){
    }

    /// <summary>
    /// timeScale persists across scene loads and pause sets it to 0, so it is reset here before
    /// loading.
    /// </summary>
    public void StartButton()
    {
    //On referme le menu
    Time.timeScale = 1f;
    //On charge la scène jeu
    SceneManager.LoadScene("main");
    }

    public void CreditButton()
    {
        StartScreen.SetActive(false); //on cache l'écran de titre
        CreditScreen.SetActive(true); //on montre les crédits
    }

    /// <summary>
    /// Application.Quit does nothing inside the editor.
    /// </summary>
    public void QuitButton()
    {
        //on quitte le jeu
        Application.Quit();
    }

    public void MainButton() 
    {
        CreditScreen.SetActive(false); //on cache les crédits
        StartScreen.SetActive(true); //on montre l'écran de titre
    }

    /*fade function*/
    IEnumerator Fade(Color targetColor, float targetTime)
    {
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        Color objectColor = sprite.color;
        bool isFading = true;
        float startTime = Time.time;
        float t = startTime;
        while (isFading)
        {
            yield return new WaitForEndOfFrame();
            t = Time.time - startTime;
            sprite.color = Color.Lerp(objectColor, targetColor, t / targetTime);

            if (t > targetTime)
            {
                isFading = false;
            }
        }

    }

}
