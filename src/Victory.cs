using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Victory : MonoBehaviour
{
    public bool triggered = false;
    public float delai_fin = 4f;
    // Start is called before the first frame update
    void Start()
    {
         
    }

    // Update is called once per frame
    void Update()
    {
         
    }

    /// <summary>
    /// Each entry by the player starts its own countdown. The scene loads delai_fin seconds later
    /// (4 by default).
    /// </summary>
    void OnTriggerEnter2D(Collider2D other){
    
        if (other.transform.tag == "Player"){
            triggered = true;
            StartCoroutine(Fin());
        }
    }

    IEnumerator Fin(){
        yield return new WaitForSeconds(delai_fin);
        // "victory" must be a scene included in the build.
        SceneManager.LoadScene("victory");
    }
}
