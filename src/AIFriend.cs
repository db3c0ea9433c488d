/*
 * Controls a companion the player recruits and must keep friendly. Before recruitment it shows an
 * indicator within recruitRange and joins on Fire1 with affinity 100. Once recruited, each physics
 * step it turns toward its velocity and sizes the player's radius from affinity. Outside that
 * radius it is pulled back; inside, other friends push it away and random nudges move it. Off
 * cooldown it turns toward a close enemy and dashes on Jump, and it gains affinity while the
 * player holds Fire1 nearby. Affinity at 0, or a hit by an attacking enemy while not attacking,
 * kills it and fades its sprites; shared state lives in Gamedata arrays indexed by Findex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Random = UnityEngine.Random;

public class AIFriend : MonoBehaviour
{

    /// <summary>
    /// Speed below which FixedUpdate skips the steering torque, so Vector2.Angle is not taken on a
    /// near-zero velocity.
    /// </summary>
    public float eps = 0.01f;

    // Dashing
    public float Fdist_attack = 10;
    /// <summary>
    /// Seconds that attacking stays true after a Jump dash; passed to Attack.
    /// </summary>
    public float Ftime_attack = 1;
    /// <summary>
    /// Size of the dash force and of each force in the pair that turns the friend toward the
    /// closest enemy.
    /// </summary>
    public float force_dash = 700;
    /// <summary>
    /// Torque per degree of angle between the dash direction and the facing, used only by Dash.
    /// </summary>
    public float cst_couple = 0.5f;
    /// <summary>
    /// Distance along transform.right from the friend's position to the point where the head force
    /// acts; the opposite force acts the same distance behind.
    /// </summary>
    public float dist_tete = 2;

    protected Gamedata data;
    protected Rigidbody2D rb;
    protected Transform player;
    protected FriendAudio son;
    /// <summary>
    /// Slot of this friend in the Gamedata arrays friendsStates, friendAffinity and friends.
    /// </summary>
    public int Findex;
    protected Collider2D collider;
    public bool attacking;
    public bool death;
    protected float fadeTime = 2;

    // Cooldown
    public float cooldown = 1;
    /// <summary>
    /// Time of the last Jump attack; starting at -1 makes the cooldown count as elapsed once
    /// Time.time exceeds cooldown - 1.
    /// </summary>
    protected float time = -1;

    // Rayon
    protected Transform rayonTr;
    protected ParticleSystem rayonEmit;

    // Arguments
    protected ParticleSystem.EmissionModule argEmit;

    /// <summary>
    /// Relies on a fixed child order: 0 the indicator, 1 to 3 the sprites faded on death, 4 the ray
    /// particle system, 5 the argument emitter, which starts off until the cooldown first elapses.
    /// </summary>
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        data = GetComponentInParent<Gamedata>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        collider = GetComponent<Collider2D>();
        collider.enabled = true;

        // Rayon
        rayonTr = transform.GetChild(4);
        rayonEmit = rayonTr.GetComponent<ParticleSystem>();
        rayonEmit.gameObject.SetActive(false);
        //Args
        argEmit = transform.GetChild(5).GetComponent<ParticleSystem>().emission;
        argEmit.enabled = false;

        son = GetComponent<FriendAudio>();
    }

    void FixedUpdate()
    {

        // Once dead or after game over, no movement, recruiting or affinity logic runs again for
        // this friend.
        if (data.GameOver || death) return;

        if (rb.velocity.magnitude > eps)
        {
            // Turns the facing toward the velocity: the angle is 0 to 180 degrees and the sign
            // picks the side, so a velocity along transform.up gives +90 * moveTorque, a
            // counterclockwise turn.
            rb.AddTorque(Mathf.Sign(Vector2.Dot(rb.velocity,
                             transform.up)) * data.moveTorque *
                         Vector2.Angle(rb.velocity, transform.right));
        }

        if (data.friendsStates[Findex] == 1)
        {
            //Rayon

            float affinity = data.friendAffinity[Findex];
            // Lower affinity widens the radius: affinity 100 gives minRay, 50 gives minRay + 0.5 *
            // maxRay, 0 gives minRay + maxRay.
            float ray = data.minRay + (1f - affinity / 100) * data.maxRay;
            // Every recruited friend writes this same scale, so the value left after a step is
            // that of whichever friend ran last.
            GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).localScale = Vector3.one * ray;

            // Friend death
            if (affinity <= 0)
            {
                // Setting death stops FixedUpdate at its first check from the next step on; each
                // Fade below drives one sprite group to its own colour with alpha 0 over fadeTime.
                death = true;
                
                collider.enabled = false;
                foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) c.enabled = false;
                
                Color color = transform.GetChild(1).GetComponent<SpriteRenderer>().color;
                color.a = 0;
                StartCoroutine(Fade(color, fadeTime, transform.GetChild(1).gameObject));

                color = transform.GetChild(2).GetComponent<SpriteRenderer>().color;
                color.a = 0;
                StartCoroutine(Fade(color, fadeTime, transform.GetChild(2).gameObject));

                color = transform.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().color;
                color.a = 0;
                StartCoroutine(Fade(color, fadeTime, transform.GetChild(3).GetChild(0).gameObject));

                color = transform.GetChild(3).GetChild(1).GetComponent<SpriteRenderer>().color;
                color.a = 0;
                StartCoroutine(Fade(color, fadeTime, transform.GetChild(3).GetChild(1).gameObject));
                
                GetComponent<FriendAudio>().DeathSound();
                transform.GetChild(0).gameObject.SetActive(false);
            }
            else if (affinity < 30)
            {
                // Between 30 and 50 the indicator keeps its previous state, so it does not flicker
                // around one threshold.
                transform.GetChild(0).gameObject.SetActive(true);// oreille colère
            }
            else if (affinity > 50)
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }


            //Mecanique même écuries
            //Forces appliquéees par les pnj déçus
            if ((player.position - transform.position).magnitude > ray)
            {   
                // Outside the radius the friend is pulled toward the player by a constant force of
                // size repelForce.
                rb.AddForce(data.repelForce * (player.position - transform.position).normalized);
            }
            else
            {
                for (int i = 0; i < data.friendNumber; i++)
                {
                    // Each live recruited friend pushes this one away with a force falling as 1/d;
                    // with repulsiveForce 10 and d 2 the push is 5.
                    if (data.friendsStates[i] == 1 && !data.friends[i].GetComponent<AIFriend>().death)
                    {
                        float d = (data.friends[i].transform.position - transform.position).magnitude;

                        // The friend's own entry gives d = 0 and is skipped here, which also
                        // avoids a division by zero.
                        if (d > 0)
                        {
                            rb.AddForce( -(data.friends[i].transform.position - transform.position).normalized * data.repulsiveForce / d);

                        }
                    }
                    
                }

                //Aléa
                if (Random.value < data.moveProba)
                {
                    // insideUnitCircle has length at most 1, so the random nudge is at most
                    // moveForce.
                    Vector2 unitV = Random.insideUnitCircle;
                    rb.AddForce(unitV * data.moveForce);
                }
                
            }


            //Recherche de l'enemi le plus proche
            bool see = false;

            // Only live enemies count; closest stays null when none is left.
            GameObject closest = null;
            // On equal distances the earlier enemy in the array is kept, since the comparison is
            // strict.
            for (int i = 0; i < data.enemies.Length; i++)
            {
                if (data.enemies[i] != null && !data.enemies[i].GetComponent<Ennemy_Movement>().death &&
                    (closest == null || distance(data.enemies[i], gameObject) <
                    distance(closest, gameObject)))
                {

                    closest = data.enemies[i];
                }
            }

            //Debut combat
            if (closest != null && closest.GetComponent<Ennemy_Movement>().death == false &&
                distance(closest, gameObject) < Fdist_attack)
            {
                see = true;
            }


            // With cooldown 1, a Jump at Time.time 10 blocks both the automatic turn and a new
            // dash until Time.time passes 11; the argument emitter is on only while the cooldown
            // has elapsed.
            if (Time.time - time > cooldown)
            {
                if (!argEmit.enabled)
                    argEmit.enabled = true;
                //Force de l'attaque
                if (see)
                {
                    Vector2 dir = -(transform.position - closest.transform.position);
                    // Equal and opposite forces at head and tail cancel as net force and leave a
                    // pure torque that swings the head toward the enemy.
                    rb.AddForceAtPosition(force_dash * dir.normalized,
                        transform.position + dist_tete * transform.right);
                    rb.AddForceAtPosition(-force_dash * dir.normalized,
                        transform.position - dist_tete * transform.right);
                }

                //Attaque
                if (Input.GetButtonDown("Jump"))
                {
                    // Every recruited friend whose cooldown has elapsed reacts to the same Jump
                    // press, each stamping its own time.
                    time = Time.time;
                    // Passing transform.right makes the angle in Dash 0, so its AddTorque adds
                    // nothing and the dash pushes straight ahead.
                    Dash(transform.right.x, transform.right.y);
                    StartCoroutine(Attack(Ftime_attack));
                }
            }
            else
            {
                argEmit.enabled = false;
            }

            // Rayon
            if ((player.position - transform.position).magnitude < data.loveRange)
            {
                // Holding Fire1 adds increment per physics step and aims the ray from the player
                // at this friend; above 100 the affinity is clamped back to 100 and the ray is
                // hidden for that step.
                if (Input.GetAxisRaw("Fire1") != 0)
                {
                    rayonTr.position = player.position;
                    rayonTr.up = (transform.position - player.position).normalized;
                    rayonEmit.gameObject.SetActive(true);
                    data.friendAffinity[Findex] += data.increment;

                    if (data.friendAffinity[Findex] > 100)
                    {
                        data.friendAffinity[Findex] = 100;
                        rayonEmit.gameObject.SetActive(false);
                        return;
                    }
                }
                else
                {
                    rayonEmit.gameObject.SetActive(false);
                    return;
                }
            }
            else
            {
                rayonEmit.gameObject.SetActive(false);
                return;
            }
        }
        else
        {
            // Not yet recruited: the indicator shows while the player is within recruitRange, and
            // Fire1 there recruits at full affinity.
            if ((player.position - transform.position).magnitude < data.recruitRange)
            {
                transform
                    .GetChild(0)
                    .gameObject.SetActive(true);// oreille recrutement
                if (Input.GetAxisRaw("Fire1") != 0)
                {
                    data.friendsStates[Findex] = 1;
                    data.friendAffinity[Findex] = 100;
                    GetComponent<FriendAudio>().Recrut();
                    transform
                        .GetChild(0)
                        .gameObject.SetActive(false);
                    return;
                }
            }
            else
            {
                transform
                    .GetChild(0)
                    .gameObject.SetActive(false);
            }
        }
    }




    /// <summary>
    /// A friend not attacking dies when hit by an attacking enemy, and an attacking friend kills
    /// the enemy; when both attack the friend wins, and when neither does nothing happens.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        GameObject obj = other.gameObject;
        if (obj.tag == "Ennemy")
        {
            if (!attacking && obj.GetComponent<Ennemy_Movement>().attacking)
            {
                death = true;

                collider.enabled = false;
                foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) c.enabled = false;

                Color color = transform.GetChild(1).GetComponent<SpriteRenderer>().color;
                color.a = 0;
                StartCoroutine(Fade(color, fadeTime, transform.GetChild(1).gameObject));

                color = transform.GetChild(2).GetComponent<SpriteRenderer>().color;
                color.a = 0;
                StartCoroutine(Fade(color, fadeTime, transform.GetChild(2).gameObject));

                color = transform.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().color;
                color.a = 0;
                StartCoroutine(Fade(color, fadeTime, transform.GetChild(3).GetChild(0).gameObject));

                color = transform.GetChild(3).GetChild(1).GetComponent<SpriteRenderer>().color;
                color.a = 0;
                StartCoroutine(Fade(color, fadeTime, transform.GetChild(3).GetChild(1).gameObject));

                GetComponent<FriendAudio>().DeathSound();
                GameObject.Find("Player").GetComponent<PlayerSound>().FriendLossSound();
                // FixedUpdate's affinity-based death path is not reached again, because death is
                // already true.
                data.friendAffinity[Findex] = 0;
            }

            else if (obj.tag == "Ennemy" && attacking)
            {
                // Marking the enemy dead and disabling its colliders before the fade keeps it from
                // taking part in further collisions.
                obj.GetComponent<Ennemy_Movement>().death = true;
                obj.GetComponent<Collider2D>().enabled = false;
                foreach (Collider2D c in obj.GetComponentsInChildren<Collider2D>()) c.enabled = false;

                Color color = obj.GetComponent<SpriteRenderer>().color;
                color.a = 0;
                StartCoroutine(Fade(color, fadeTime, obj));

                GetComponent<FriendAudio>().HitSound();
                obj.GetComponent<enemyAudio>().DeathSound();
            }



        }
        else if (obj.tag == "Boss" && attacking)
        {
            obj.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
            // A disabled MonoBehaviour gets no FixedUpdate, so the boss stops pushing itself
            // toward the player.
            obj.GetComponent<Boss>().enabled = false;
        }
    }


    /// <summary>
    /// Lerps the sprite and its children with t = elapsed / targetTime, which Color.Lerp clamps;
    /// with fadeTime 2, one second in the alpha is halfway. Children also take on targetColor's
    /// RGB, and the loop ends on the first frame after targetTime.
    /// </summary>
    IEnumerator Fade(Color targetColor, float targetTime, GameObject gm)
    {
        SpriteRenderer sprite = gm.GetComponent<SpriteRenderer>();
        // GetComponentsInChildren also returns gm's own renderer, so the root sprite is set twice
        // per frame to the same value.
        SpriteRenderer[] spriteChildren = gm.GetComponentsInChildren<SpriteRenderer>();
        Color objectColor = sprite.color;
        List<Color> objectChildrenColor = new List<Color>();

        int i = 0;
        foreach(SpriteRenderer child in spriteChildren)
        {
            objectChildrenColor.Add(child.color);
            i += 1;
        }

        bool isFading = true;
        float startTime = Time.time;
        float currentTime = startTime;
        while (isFading)
        {
            yield return new WaitForEndOfFrame();
            currentTime = Time.time - startTime;

            sprite.color = Color.Lerp(objectColor, targetColor, currentTime / targetTime);

            i = 0;
            foreach (SpriteRenderer child in spriteChildren)
            {
                child.color = Color.Lerp(objectChildrenColor[i], targetColor, currentTime / targetTime);
                i += 1;
            }

            if (currentTime > targetTime)
            {
                isFading = false;
            }
        }
    }

    // Dash
   
    IEnumerator Attack(float time)
    {
        // The parameter hides the cooldown field time; the friend is tinted red and counts as
        // attacking for that many seconds, which OnCollisionEnter2D checks.
        SpriteRenderer sprite = transform.GetChild(1).GetComponent<SpriteRenderer>();
        sprite.color = new Color(1f, 0.5f, 0.5f);
        attacking = true;
        yield return new WaitForSeconds(time);
        attacking = false;
        sprite.color = new Color(1f, 1f, 1f);
    }
    void Dash(float h, float v)
    {
        Vector2 movement_vector = new Vector2(h, v);

        //Force de l'attaque
        rb.AddForceAtPosition(force_dash * movement_vector.normalized, transform.position + dist_tete * transform.right);
        rb.AddTorque(Mathf.Sign(Vector2.Dot(movement_vector, transform.up)) * cst_couple *
                     Vector2.Angle(movement_vector, transform.right));

       GetComponent<FriendAudio>().DashSound();
       son.DashSound();
    }
    ///Retourne l'indice de l'ennemi avec le plus de vie parmis ceux pris en parametre
    int indMax(float[] tab)
    {
        // Ties keep the first index and an empty array throws on tab[0]; {3, 7, 7} returns 1.
        int ret = 0;
        float max = tab[0];
        for (int i = 0; i < tab.Length; i++)
        {
            if (tab[i] > max)
            {
                max = tab[i];
                ret = i;
            }
        }

        return ret;
    }

    float distance(GameObject A, GameObject B)
    {
        // Distance in the XY plane only; z is ignored.
        Vector2 temp = new Vector2(A.transform.position.x - B.transform.position.x,
            A.transform.position.y - B.transform.position.y);
        return temp.magnitude;
    }
}
