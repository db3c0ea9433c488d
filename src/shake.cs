using UnityEngine;

public class shake : MonoBehaviour
{
    float t = 0.1f;

    public float force = 4f;

    float t_wait;

    Rigidbody2D rb;

    Transform tr;
    // Start is called before the first frame update
    void Start()
    {
        tr = GetComponent<Transform>();
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // While faster than 1 unit/s, it kicks in alternating directions every 0.1 to 0.2 s to
        // wobble.
        if ((rb.velocity.magnitude > 1) && (Time.time - t > t_wait))
        {
            t = Time.time;
            t_wait = Random.Range(0.1f, 0.2f);
            rb.AddTorque(force * Random.Range(0.8f, 1f));
            force *= -1;
        }
        var z = tr.localEulerAngles.z;
        // Maps the angle to -180..180 so the spring below pulls upright the shorter way.
        if (z>180f){
            z -= 360f;
        }
        rb.AddTorque(-0.02f*z);

    }
}
