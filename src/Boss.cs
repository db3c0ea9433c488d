/*
 * After the player comes within 10 units, periodically re-aims a constant force at the player,
 * applied 3 units ahead along the boss's right.
 */
using UnityEngine;

public class Boss : MonoBehaviour
{
    public float speed;
    public GameObject player;
    bool triggered;
    private Rigidbody2D rb;

    Vector2 vect = new Vector2(0, 0);

    private float time;
    void Start()
    {

        triggered = false;
        vect = new Vector2(0, 0);
        rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
    
        Vector2 dist = -(transform.position-player.transform.position);
        if (dist.magnitude<10) { triggered = true; }
        // The threshold is redrawn between 3 and 50 seconds each step, so retargeting intervals
        // vary.
        if (triggered && Time.time - time > Random.Range(3f, 50f)) {
            time = Time.time;
            vect = dist.normalized * speed; 
        }
        rb.AddForceAtPosition(vect, transform.position+3*transform.right);
        
    }
    
}
