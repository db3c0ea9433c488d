/*
 * Drives the player's 2D rigidbody from the Horizontal and Vertical axes on each physics step.
 * Touching an object tagged "Ennemy" or "Boss" stops movement and turns off the collider. It also
 * fades the sprite to transparent over fadeTime, sets GameOver on the parent Gamedata and plays
 * the death sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player_Movement : MonoBehaviour
{
    public float force = 2f;
    /// <summary>
    /// Offset along the facing direction where the movement force is applied, so the push lands
    /// slightly ahead of the centre.
    /// </summary>
    public float dist_tete = 0.0005f;

    public float cst_couple =1f;

    private Rigidbody2D rb;

    private Collider2D collider;

    private bool death = false;

    private Gamedata data;

    public float fadeTime = 2f;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        data = GetComponentInParent<Gamedata>();
        collider = GetComponent<Collider2D>();
        collider.enabled = true;        


    }

    void FixedUpdate()
    {
        var h = Input.GetAxis("Horizontal");
        var v = Input.GetAxis("Vertical");
        if (!death){
            Move(h, v);
        }
    }

    void OnCollisionEnter2D(Collision2D other){
        
        if (other.transform.tag == "Ennemy" || other.transform.tag=="Boss")
        {
            death = true;
            collider.enabled = false;
            // The fade target keeps the current RGB with alpha 0, so only transparency changes.
            var tempColor = GetComponent<SpriteRenderer>().color;
            tempColor.a = 0f;
            StartCoroutine(Fade(tempColor, fadeTime));
            data.GameOver = true;
            GetComponent<PlayerSound>().DeathSound();
        }
    }
    IEnumerator Fade(Color targetColor, float targetTime)
        {
            SpriteRenderer sprite = this.GetComponent<SpriteRenderer>();
            var objectColor = sprite.color;
            var isFading = true;
            var startTime = Time.time;
            var elapsedTime = startTime;
            while (isFading)
            {
                yield return new WaitForEndOfFrame();
                elapsedTime = Time.time - startTime;
                // Color.Lerp clamps its fraction to 0..1; with fadeTime 2, alpha is halfway down
                // after 1 second and fully transparent once the loop ends on the first frame past
                // 2 seconds.
                sprite.color = Color.Lerp(objectColor, targetColor, elapsedTime / targetTime);
                if (elapsedTime > targetTime){
                    isFading = false;
                }
            }
        }
    void Move(float h, float v){
        var movement_vector = new Vector2(h,v);
        // The normalized input gives a push of fixed size `force` whatever the stick deflection;
        // zero input normalizes to a zero vector and pushes nothing.
        rb.AddForceAtPosition(force * movement_vector.normalized, transform.position + dist_tete * transform.right);
        // Torque is the 0..180 degree angle between input and facing, times cst_couple, signed by
        // which side of the body the input lies on. For example, with the body facing right and
        // input straight up, the angle is 90 and the dot with up is positive, so the torque is
        // +90·cst_couple.
        rb.AddTorque(Mathf.Sign(Vector2.Dot(movement_vector,transform.up))*cst_couple*Vector2.Angle(movement_vector,transform.right));
    }
    
    float distance(GameObject A, GameObject B){
        var v = new Vector2(A.transform.position.x-B.transform.position.x,A.transform.position.y-B.transform.position.y);
        return v.magnitude;
    }
}
