using UnityEngine;

public class stayVertical : MonoBehaviour
{
    Transform tr;
    // Start is called before the first frame update
    void Start()
    {
        tr = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Clears only the world z rotation each frame, whatever the parent's rotation.
        var angles = tr.eulerAngles;
        angles.z = 0f;
        tr.eulerAngles = angles;        
    }
}
