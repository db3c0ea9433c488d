using UnityEngine;

public class Credits_back : MonoBehaviour
{
    public GameObject EndScreen;
    public GameObject CreditScreen;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Any key press returns from the credits to the end screen, and this repeats every frame
        // while this component is active.
        if (Input.anyKeyDown)
        {
            EndScreen.SetActive(true);
            CreditScreen.SetActive(false);
        }
    }
}
