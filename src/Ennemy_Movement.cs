/*
 * Moves an enemy by forces once it has been triggered, looping through three states: push toward
 * the player for delay_move seconds, pause for a number of fixed steps, then dash and open an
 * attack window. Its public death and attacking flags are read and written by the friend crabs'
 * collision handling, and Gamedata's GameOver halts the loop. Pics derives from it and reuses
 * these fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ennemy_Movement : MonoBehaviour
{

//variable de vitesse du personnage
  public float force = 3.0f;
  public float force_dash = 500.0f;
  public float dist_tete = 0.5f;
  public float cst_couple = 0.5f;
  public float delay_pause = 0.5f;
  public float delay_move = 5.0f;
  public float Edist_attack = 10.0f;
  public float Etime_attack = 3.0f;
  /// <summary>
  /// Eindex is assigned by Gamedata when spawning and matches the enemy's slot in its arrays.
  /// </summary>
  public int Eindex;
  /// <summary>
  /// state 0 moves, 1 pauses, and 2 dashes and returns to 0.
  /// </summary>
  public int state;
  protected bool triggered;
  public bool attacking;
  public bool death;
  public float fadeTime = 2.0f;


  protected int pauseSteps;
  protected Rigidbody2D rb;
  protected Transform player;
  protected float StartTime;
  
  
  /*data */
  protected Gamedata data;

  
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        player =  GameObject.FindGameObjectWithTag("Player").transform;
        StartTime = Time.time;
        data = GetComponentInParent<Gamedata>();
        GetComponent<Collider2D>().enabled = true;
    }

    void FixedUpdate()
    {

        // Vector from enemy to player; normalized, it gives the push direction for both move and
        // dash.
        Vector2 dir = -(transform.position - player.position);
        // triggered never resets, so once the player comes within Edist_attack the enemy chases
        // from any distance. The first chase is timed from that moment.
        if (dir.magnitude < Edist_attack){
            if (!triggered) StartTime = Time.time;
            triggered = true;
        }
    
        if (!data.GameOver && !death && triggered)
        {
            // The states are tested in sequence within one step, so a switch from 0 to 1 also
            // counts the first pause step, and reaching 2 dashes in that same step.
            if (state == 0) //on privilégie le déplacement dans la direction opposée (chance de toucher)
            {
                Move(dir.normalized.x, dir.normalized.y);
                if ((Time.time - StartTime) > delay_move)
                {
                    state = 1;
                    pauseSteps = 0;
                }
            }
            if (state == 1) //puis on ajoute un petit moment d'attente
            {
                pauseSteps += 1;
                // Counts fixed steps, not seconds: delay_pause 0.5 gives 25, so the dash comes on
                // the 26th pause step, which is half a second only at 50 fixed steps per second.
                if (pauseSteps > 50 * delay_pause)
                {
                    state = 2;
                }
            }
            if (state == 2) //puis on effectue un dash (possibilité de toucher)
            {
                Dash(dir.normalized.x, dir.normalized.y);
                StartCoroutine(Attack(Etime_attack));
                // Restarting the clock gives the next move phase a full delay_move.
                StartTime = Time.time;
                state = 0;
            }
        
       
        }
     
    }
    
    /// <summary>
    /// Pushing at the head point, dist_tete along right, drags the body toward the player while the
    /// torque turns right to face it: a target along up gives sign +1 and angle 90, so torque 0.5 ×
    /// 90 = 45 with the default cst_couple.
    /// </summary>
    void Move(float h, float v)
    {
        Vector2 movement_vector = new Vector2(h, v);
        //on force une force perpendiculaire à la tête
        rb.AddForceAtPosition(force * movement_vector.normalized, transform.position + dist_tete * transform.right);
        //et on tourne pour y faire face
        rb.AddTorque(Mathf.Sign(Vector2.Dot(movement_vector,transform.up))*cst_couple*Vector2.Angle(movement_vector,transform.right));
    }

    void Dash(float h, float v)
    {
        Vector2 movement_vector = new Vector2(h, v);
        //même méthode
        rb.AddForceAtPosition(force_dash * movement_vector.normalized, transform.position + dist_tete * transform.right);
        rb.AddTorque(Mathf.Sign(Vector2.Dot(movement_vector,transform.up))*cst_couple*Vector2.Angle(movement_vector,transform.right));
        GetComponent<enemyAudio>().DashSound();
    }

    IEnumerator Attack(float time)
    {
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        sprite.color = new Color(0.5f, 0.5f, 0.5f);
        // attacking stays true for Etime_attack seconds, 3 by default; a crab touched during that
        // time dies unless it is attacking itself.
        this.attacking = true;
        yield return new WaitForSeconds(time);
        
        this.attacking = false;
        sprite.color = new Color(1f, 1f, 1f);
    }

    IEnumerator Fade(Color targetColor, float targetTime, GameObject gm)
    {
        SpriteRenderer sprite = gm.GetComponent<SpriteRenderer>();
        SpriteRenderer[] spriteChildren = gm.GetComponentsInChildren<SpriteRenderer>();
        Color objectColor = sprite.color;

        List<Color> objectChildrenColor = new List<Color>();
        int count= 0;
        foreach (SpriteRenderer sp in spriteChildren)
        {
            objectChildrenColor.Add(sp.color);
            count++;
        }
        print(count);
     
        bool isFading = true;
        float startTime = Time.time;
        float t = startTime;
        while (isFading)
        {
            yield return new WaitForEndOfFrame();
            t = Time.time - startTime;
            sprite.color = Color.Lerp(objectColor, targetColor, t / targetTime);
            count = 0;
            foreach (SpriteRenderer sp in spriteChildren)
            {
                sp.color = Color.Lerp(objectChildrenColor[count], targetColor, t / targetTime);
                count++;
            }

            if (t > targetTime)
            {
                isFading = false;
            }
        }
    }






}
