/*
 * Controls one friend creature through the shared Gamedata arrays indexed by Findex. Before
 * recruitment it shows child 0 as a prompt within recruitRange, and Fire1 recruits it with
 * affinity 100. Once recruited, each physics step turns it toward its velocity, sets the player's
 * aura radius from affinity, and applies follow, spacing and wander forces. It also steers toward
 * the nearest live enemy, dashes on Jump after a cooldown, and regains affinity under the player's
 * Fire1 beam. When affinity reaches 0 it dies and fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tortue : AIFriend
{
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        data = GetComponentInParent<Gamedata>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        collider = GetComponent<Collider2D>();
        collider.enabled = true;
        // Depends on child order: 0 is the prompt or warning marker, 1 to 3 hold sprites, 4 the
        // beam particles and 5 the particles whose emission shows that a dash is ready.
        rayonTr = transform.GetChild(4);
        rayonEmit = rayonTr.GetComponent<ParticleSystem>();
        rayonEmit.gameObject.SetActive(false);
        argEmit = transform.GetChild(5).GetComponent<ParticleSystem>().emission;
        argEmit.enabled = false;
    }

    void FixedUpdate()
    {
        
        if (!data.GameOver && !death){
            // Below eps the velocity direction is unreliable, so no turning torque is applied.
            if (rb.velocity.magnitude > eps){
                rb.AddTorque(Mathf.Sign(Vector2.Dot(rb.velocity,transform.up))*data.moveTorque*Vector2.Angle(rb.velocity,transform.right));
            }
            

            if (data.friendsStates[Findex] == 1){
                float affinity = data.friendAffinity[Findex];
                // The radius grows as affinity falls. For example, with minRay 1 and maxRay 4,
                // affinity 75 gives 1 + 0.25·4 = 2, affinity 100 gives 1 and affinity 0 gives 5.
                var range = data.minRay + (1-affinity/100) * data.maxRay;
                // Every recruited friend writes this same scale, so with several of them the one
                // whose step runs last decides it.
                GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).localScale = Vector3.one*range;

                if (affinity <= 0){
                    // The rest of this step still runs; later steps are skipped by the death check
                    // at the top.
                    death = true;
                    collider.enabled = false;
                    foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) c.enabled = false;
                    var tempColor = transform.GetChild(1).GetComponent<SpriteRenderer>().color;
                    tempColor.a = 0f;
                    // Children 1, 2 and both children of child 3 each fade from their own current
                    // color to alpha 0.
                    StartCoroutine(Fade(tempColor, fadeTime, transform.GetChild(1).gameObject));

                    tempColor = transform.GetChild(2).GetComponent<SpriteRenderer>().color;
                    tempColor.a = 0f;
                    StartCoroutine(Fade(tempColor, fadeTime, transform.GetChild(2).gameObject));

                    tempColor = transform.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().color;
                    tempColor.a = 0f;
                    StartCoroutine(Fade(tempColor, fadeTime, transform.GetChild(3).GetChild(0).gameObject));
                    tempColor = transform.GetChild(3).GetChild(1).GetComponent<SpriteRenderer>().color;
                    tempColor.a = 0f;
                    StartCoroutine(Fade(tempColor, fadeTime, transform.GetChild(3).GetChild(1).gameObject));

                    GetComponent<FriendAudio>().DeathSound();

                    transform.GetChild(0).gameObject.SetActive(false);
                } else if (affinity < 30.0f){
                    transform.GetChild(0).gameObject.SetActive(true);
                } else if (affinity > 50.0f){
                    transform.GetChild(0).gameObject.SetActive(false);
                }
                
                if ((player.position - transform.position).magnitude > range){
                    // Outside the radius the body is pulled straight toward the player with
                    // constant size repelForce.
                    rb.AddForce(data.repelForce*(player.position - transform.position).normalized);
                } else {
                    for (int i = 0; i < data.friendNumber; i ++){
                        if (data.friendsStates[i] == 1 && !data.friends[i].GetComponent<AIFriend>().death){
                            float dist = (data.friends[i].transform.position - transform.position).magnitude;

                            // This skips any friend at exactly the same position, including this
                            // one if the array lists it, so the division never hits zero.
                            if (dist > 0){
                                // The push away shrinks with distance: repulsiveForce 2 at
                                // distance 0.5 gives a push of 4.
                                rb.AddForce(-(data.friends[i].transform.position - transform.position).normalized*data.repulsiveForce/dist);
                            }
                        }
                    }
                    // Random wander: each physics step has probability moveProba of a push in a
                    // random direction, scaled by moveForce and at most moveForce long.
                    if (Random.value < data.moveProba){
                        var moveDir = Random.insideUnitCircle;
                        rb.AddForce(moveDir * data.moveForce);
                    }
                }

                bool ennemyClose = false;

                // Ennemy Seek : find closest ennemy
                GameObject closest_ennemy = null;
                // Keeps the nearer of the current pick and each entry. Destroyed and dead entries
                // are skipped; it stays null when none is left.
                for (int i = 0; i < data.enemies.Length; i ++){
                    if (data.enemies[i] && !data.enemies[i].GetComponent<Ennemy_Movement>().death && (!closest_ennemy || distance(data.enemies[i], gameObject) < distance(closest_ennemy, gameObject))){
                        closest_ennemy = data.enemies[i];   
                    }
                }

                if (closest_ennemy && !closest_ennemy.GetComponent<Ennemy_Movement>().death && distance(closest_ennemy, gameObject) < Fdist_attack){
                    ennemyClose = true;
                }

                // The cooldown counts from the last dash; particle emission is on while a dash is
                // ready and off during the cooldown.
                if (Time.time - time > cooldown){
                    if (!argEmit.enabled){
                        argEmit.enabled = true;
                    }
                    if (ennemyClose){ // Ennemy seek
                        Vector2 direction_ennemy = -(transform.position - closest_ennemy.transform.position);
                        // Equal and opposite forces at head and tail cancel as net force, leaving
                        // only a torque that turns the body toward the enemy without moving it.
                        rb.AddForceAtPosition(force_dash * direction_ennemy.normalized, transform.position + dist_tete * transform.right);
                        rb.AddForceAtPosition(-force_dash * direction_ennemy.normalized, transform.position - dist_tete * transform.right);
                    }
                    if (Input.GetButtonDown("Jump")){ // Player jump
                        // Resetting time starts the cooldown again; the dash goes along the
                        // current facing.
                        time = Time.time;
                        Dash(transform.right.x, transform.right.y);
                        StartCoroutine(Attack(Ftime_attack));
                    }
                }else {
                    argEmit.enabled = false;
                }

                if ((player.position - transform.position).magnitude < data.loveRange){
                    if (Input.GetAxisRaw("Fire1") != 0){
                        rayonTr.position = player.position;
                        // The beam is placed at the player and aimed at this friend.
                        rayonTr.up = (transform.position - player.position).normalized;
                        rayonEmit.gameObject.SetActive(true);
                        // Affinity rises by increment on every physics step while Fire1 is held,
                        // and it is capped at 100, where the beam hides.
                        data.friendAffinity[Findex] += data.increment;
                        if (data.friendAffinity[Findex] > 100){
                            data.friendAffinity[Findex] = 100;
                            rayonEmit.gameObject.SetActive(false);
                        }
                    } else {
                        rayonEmit.gameObject.SetActive(false);
                    }
                } else {
                    rayonEmit.gameObject.SetActive(false);
                }
            }
            else if ((player.position - transform.position).magnitude < data.recruitRange){

                transform.GetChild(0).gameObject.SetActive(true);
                if (Input.GetAxisRaw("Fire1") != 0){
                    data.friendsStates[Findex] = 1;
                    data.friendAffinity[Findex] = 100f;
                    GetComponent<FriendAudio>().Recrut();
                    transform.GetChild(0).gameObject.SetActive(false);
                }
            } else {
                transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Like the player fade, but it also lerps every SpriteRenderer under gm from its own start
    /// color, stored in the same order. All of them head to targetColor, whose RGB came from the
    /// caller's sprite, and gm's own renderer appears in the child list too.
    /// </summary>
    IEnumerator Fade(Color targetColor, float targetTime, GameObject gm)
        {
            SpriteRenderer sprite = gm.GetComponent<SpriteRenderer>();
            SpriteRenderer[] spriteChildren = gm.GetComponentsInChildren<SpriteRenderer>();
            var objectColor = sprite.color;
            List<Color> objectChildrenColor = new List<Color>();
            int c = 0;
            foreach (SpriteRenderer child in spriteChildren){
                objectChildrenColor.Add(child.color);
                c++;
            }
            var isFading = true;
            var startTime = Time.time;
            var elapsedTime = startTime;
            while (isFading)
            {
                yield return new WaitForEndOfFrame();
                elapsedTime = Time.time - startTime;
                sprite.color = Color.Lerp(objectColor, targetColor, elapsedTime / targetTime);
                c = 0;
                foreach (SpriteRenderer child in spriteChildren){
                    child.color = Color.Lerp(objectChildrenColor[c], targetColor, elapsedTime / targetTime);
                    c ++;
                }
                if (elapsedTime > targetTime){
                    isFading = false;
                }
            }
        }

    /// <summary>
    /// For `time` seconds this marks the friend as attacking with a pink tint on child 1, then sets
    /// the tint back to plain white.
    /// </summary>
    IEnumerator Attack(float time){
        SpriteRenderer sprite = transform.GetChild(1).GetComponent<SpriteRenderer>();
        sprite.color = new Color(1f, 0.5f, 0.5f); //red pink
        attacking = true;
        yield return new WaitForSeconds(time);
        attacking = false;
        sprite.color = new Color(1, 1, 1);
    }

    void Dash(float h, float v){
        // Because the dash is called with the facing direction, the angle below is 0 and the
        // torque is zero; only the forward push applies.
        var movement_vector = new Vector2(h,v);
        rb.AddForceAtPosition(force_dash * movement_vector.normalized, transform.position + dist_tete * transform.right);
        rb.AddTorque(Mathf.Sign(Vector2.Dot(movement_vector,transform.up))*cst_couple*Vector2.Angle(movement_vector,transform.right));
        GetComponent<FriendAudio>().DashSound();
    }
    /// <summary>
    /// Returns the index of the first largest value, since ties don't replace it with the strict
    /// comparison; an empty array throws at tab[0].
    /// </summary>
    int indMax(float[] tab){
        var N = tab.Length;
        int maxi = 0;
        float val = tab[0];
        for (int i = 0; i < N; i ++){
            if (tab[i] > val){
                val = tab[i];
                maxi = i;
            }
        }
        return maxi;
    }
    float distance(GameObject A, GameObject B){
        // Distance in the XY plane only; z is ignored.
        var v = new Vector2(A.transform.position.x-B.transform.position.x,A.transform.position.y-B.transform.position.y);
        return v.magnitude;
    }
}
