/*
 * Drives a recruitable friend by forces each fixed step, keeping its state in the Gamedata arrays
 * at Findex. Before recruitment it shows child 0 while the player is within recruitRange and joins
 * on Fire1 at full affinity. Once recruited, its affinity, lowered by Gamedata every step, sets
 * how far it may stray from the player. It also spaces itself from other friends, turns toward the
 * nearest live enemy in range, dashes on Jump after a cooldown, and regains affinity while the
 * player holds Fire1 close. Affinity at or below zero, or an attacking enemy touching it outside
 * its Attack window, kills it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Crabe : AIFriend
{
    // Use this for initialization
    void Start ()
    {   
        // Gamedata is found on a parent, as Gamedata spawns friends under its own transform; a
        // Player-tagged object must already exist.
        rb = GetComponent<Rigidbody2D>();
        data = GetComponentInParent<Gamedata>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        collider = GetComponent<Collider2D>();
        collider.enabled = true;

        // The prefab's child order is relied on: 0 is the indicator toggled by recruitment and
        // affinity, 1 to 4 hold the sprites faded on death, 5 is the taming beam, and 6 holds
        // particles shown while the dash is ready.
        rayonTr = transform.GetChild(5);
        rayonEmit = rayonTr.GetComponent<ParticleSystem>();
        rayonEmit.gameObject.SetActive(false);

        argEmit = transform.GetChild(6).GetComponent<ParticleSystem>().emission;
        argEmit.enabled = false;
    }

    void FixedUpdate()
    {
        if (!data.GameOver && !death)
        {
            // sens de l'ennemi
            if (rb.velocity.magnitude > eps)
            {
                // Turns the right axis toward the motion: the sign of the dot product with up
                // picks the direction, and the torque grows with the angle in degrees, so velocity
                // along up gives +moveTorque × 90.
                rb.AddTorque(Mathf.Sign(Vector2.Dot(rb.velocity, transform.up)) * data.moveTorque * Vector2.Angle(rb.velocity,transform.right));
            }
                

            if (data.friendsStates[Findex] == 1) //pour les crabes recrutés
            {
                float aff = data.friendAffinity[Findex];
                // Lower affinity widens the leash: with minRay 5 and maxRay 15, affinity 100 gives
                // 5, 50 gives 12.5 and 0 gives 20.
                float dist_max = data.minRay + (1 - aff / 100) * data.maxRay;
                GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).localScale = Vector3.one*dist_max; //change la visuelle zone réparllante

                /*affinity behaviour*/
                if (aff <= 0) //death because of affinity
                {
                    // Affinity at or below zero kills the crab as an enemy hit does, without the
                    // player's loss sound; the death flag also drops it from the other friends'
                    // spacing loop.
                    death = true;
                    collider.enabled = false;
                    foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) c.enabled = false;
                    //fade all sprites
                    Color tempColor;
                    // Fade moves the object's sprite and all sprites beneath it toward this color,
                    // its current color with alpha 0, over fadeTime seconds.
                    tempColor = transform.GetChild(1).GetComponent<SpriteRenderer>().color;
                    tempColor.a = 0f;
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

                    tempColor = transform.GetChild(4).GetChild(0).GetComponent<SpriteRenderer>().color;
                    tempColor.a = 0f;
                    StartCoroutine(Fade(tempColor, fadeTime, transform.GetChild(4).GetChild(0).gameObject));

                    tempColor = transform.GetChild(4).GetChild(1).GetComponent<SpriteRenderer>().color;
                    tempColor.a = 0f;
                    StartCoroutine(Fade(tempColor, fadeTime, transform.GetChild(4).GetChild(1).gameObject));

                    GetComponent<FriendAudio>().DeathSound();

                    //remove sourceille
                    transform.GetChild(0).gameObject.SetActive(false);


                }
                else if (aff < 30) //enable sourceille if affinity is low
                {
                    // From 30 to 50 neither branch runs, so the indicator keeps its last state: on
                    // below 30, off only above 50.
                    transform.GetChild(0).gameObject.SetActive(true);
                }
                else if (aff > 50) //remove sourceille if affinity is high
                {
                    transform.GetChild(0).gameObject.SetActive(false);
                }

                // Outside the radius the force points from the crab to the player, pulling it
                // back; inside it, the crab spaces itself and may wander.
                if ((player.position - transform.position).magnitude > dist_max){ //repel from player
                    rb.AddForce(data.repelForce * (player.position - transform.position).normalized);
                }
                else{
                    // Each live recruited friend pushes it away with repulsiveForce over distance:
                    // with the default 1, a friend 2 units off adds 0.5.
                    for (int i = 0 ; i < data.friendNumber ; i++)
                    {
                        if (data.friendsStates[i] == 1 && !data.friends[i].GetComponent<AIFriend>().death) //if recruted
                        {
                            float dist = (data.friends[i].transform.position - transform.position).magnitude;
                            // Zero distance is this crab's own entry or an exact overlap, which
                            // has no direction and would divide by zero.
                            if (dist > 0)
                            {
                                rb.AddForce(-(data.friends[i].transform.position - transform.position).normalized * data.repulsiveForce / dist);
                            }
                        }
                    }
                    // Per fixed step, the default 0.005 is one chance in 200 of a push of at most
                    // moveForce, since insideUnitCircle has length at most 1.
                    if (UnityEngine.Random.value < data.moveProba) //random move proba
                    {
                        Vector2 moveDir = UnityEngine.Random.insideUnitCircle;
                        rb.AddForce(moveDir * data.moveForce);
                    }
                }

                // behaviour de combat
                bool attack ;
                // Only live enemies count in the nearest search; cible stays null when none is
                // left.
                GameObject cible = null;
                for (int i = 0; i < data.enemies.Length; i++)
                {
                    // A null or destroyed entry tests false; later live enemies replace cible only
                    // when strictly closer, so ties keep the lower index.
                    if (data.enemies[i] && !data.enemies[i].GetComponent<Ennemy_Movement>().death && (!cible || distance(data.enemies[i], this.gameObject) < distance(cible, this.gameObject)))
                    {
                        cible = data.enemies[i];
                    }
                }

                if (cible && !cible.GetComponent<Ennemy_Movement>().death && distance(cible, this.gameObject) < Fdist_attack) 
                { 
                    attack = true; 
                } else {
                    attack = false;
                }

                /*gestion de l'activation de l'attaque de base*/
                if (Time.time - time > cooldown)
                {
                    // time holds the moment of the last dash; while the cooldown has elapsed the
                    // ready particles show, otherwise they are hidden below.
                    if (!argEmit.enabled) { argEmit.enabled = true; }
                    if (attack) //attack nearest
                    {
                        Vector2 dir = -(transform.position - cible.transform.position);
                        // Equal and opposite pushes at head and tail cancel as net force, leaving
                        // a pure couple that turns the right axis toward the target.
                        rb.AddForceAtPosition(force_dash * dir.normalized, transform.position + dist_tete * transform.right);
                        rb.AddForceAtPosition(-force_dash * dir.normalized, transform.position - dist_tete * transform.right);//alignement sur la cible
                    }
                    if (Input.GetButtonDown("Jump"))
                    {
                        // Resetting time restarts the cooldown and hides the ready particles from
                        // the next step.
                        time = Time.time;
                        Dash(transform.right.x, transform.right.y);
                        // While Ftime_attack runs the crab is attacking, which decides in the
                        // collision handler whether it kills or dies.
                        StartCoroutine(Attack(Ftime_attack));
                    }
                }
                else
                {
                    argEmit.enabled = false;
                }

                /*Apprivoisement*/
                if ((player.position - transform.position).magnitude < data.loveRange)
                {
                    // Holding Fire1 in loveRange aims the beam from the player at the crab and
                    // adds increment each step: with defaults, 0.13 against Gamedata's 0.05 decay
                    // nets 0.08.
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
            else//recrutement
            {
                // Within recruitRange child 0 shows as a prompt; Fire1 held or pressed recruits
                // the crab.
                if ((player.position - transform.position).magnitude < data.recruitRange)
                {
                    transform.GetChild(0).gameObject.SetActive(true);
                    if (Input.GetAxisRaw("Fire1") != 0)
                    {
                        // State 1 and affinity 100 send the next step into the recruited branch,
                        // and Gamedata starts decaying that affinity.
                        data.friendsStates[Findex] = 1;
                        data.friendAffinity[Findex] = 100;
                        GetComponent<FriendAudio>().Recrut();
                        transform.GetChild(0).gameObject.SetActive(false);
                        return;
                    }
                }
                else{
                    transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        
    }

    /// <summary>
    /// The result depends on both attacking flags: the crab dies only if the enemy attacks and it
    /// does not; if the crab attacks it kills the enemy; if neither attacks nothing happens.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other) //death behaviour
    {
        GameObject colliderObject = other.gameObject;
        if (colliderObject.tag == "Ennemy")
        {   
            if (!attacking && colliderObject.GetComponent<Ennemy_Movement>().attacking)//crabe attacked by ennemy
            {   
                death = true;
                collider.enabled = false;
                foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) c.enabled = false;
                //fade all sprites
                Color tempColor;
                tempColor = transform.GetChild(1).GetComponent<SpriteRenderer>().color;
                tempColor.a = 0f;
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

                tempColor = transform.GetChild(4).GetChild(0).GetComponent<SpriteRenderer>().color;
                tempColor.a = 0f;
                StartCoroutine(Fade(tempColor, fadeTime, transform.GetChild(4).GetChild(0).gameObject));

                tempColor = transform.GetChild(4).GetChild(1).GetComponent<SpriteRenderer>().color;
                tempColor.a = 0f;
                StartCoroutine(Fade(tempColor, fadeTime, transform.GetChild(4).GetChild(1).gameObject));

                GetComponent<FriendAudio>().DeathSound();

                // Here the player is found by object name, so an object named Player must exist.
                GameObject.Find("Player").GetComponent<PlayerSound>().FriendLossSound();
            }
            else if (colliderObject.tag == "Ennemy" && attacking)//crabe attack ennemy
            {   
                // The enemy's death flag stops its movement loop and removes it from the
                // nearest-enemy search above.
                colliderObject.GetComponent<Ennemy_Movement>().death = true;
                colliderObject.GetComponent<Collider2D>().enabled = false;
                foreach (Collider2D c in colliderObject.GetComponentsInChildren<Collider2D>()) c.enabled = false;

                Color tempColor;
                tempColor = colliderObject.GetComponent<SpriteRenderer>().color;
                tempColor.a = 0f;
                StartCoroutine(Fade(tempColor, fadeTime, colliderObject));

                GetComponent<FriendAudio>().HitSound();
                colliderObject.GetComponent<enemyAudio>().DeathSound();
                
            }
        }
        else if (colliderObject.tag == "Boss" && attacking)//crabe attack boss
        {   
            // A boss hit while attacking greys the boss's child 0 sprite and disables its Boss
            // component; no death flag is set.
            colliderObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
            colliderObject.GetComponent<Boss>().enabled = false;
        } 
    }


    /*Misc Functions*/
    /*fade function*/
    IEnumerator Fade(Color targetColor, float targetTime, GameObject gm)
    {
        // Start colors are captured once so every frame lerps from the same origin;
        // GetComponentsInChildren includes gm, so its sprite is written twice per frame with equal
        // values.
        SpriteRenderer sprite = gm.GetComponent<SpriteRenderer>();
        SpriteRenderer[] spriteChildren = gm.GetComponentsInChildren<SpriteRenderer>();
        Color objectColor = sprite.color;

        List<Color> objectChildrenColor = new List<Color>();
        int count= 0;
        foreach (SpriteRenderer sp in spriteChildren) //the color of each child of gm
        {
            objectChildrenColor.Add(sp.color);
            count++;
        }

        bool isFading = true;
        float startTime = Time.time;
        float t = startTime;
        while (isFading)
        {
            yield return new WaitForEndOfFrame();
            t = Time.time - startTime;
            // Color.Lerp clamps t / targetTime to 0..1, so the pass after targetTime lands on the
            // target and ends the loop; Time.time halts at timeScale 0, pausing the fade.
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

    /*attack effect*/
    IEnumerator Attack(float time)
    {
        SpriteRenderer sprite = transform.GetChild(1).GetComponent<SpriteRenderer>();
        sprite.color = new Color(1f, 0.5f, 0.5f);
        this.attacking = true;
        yield return new WaitForSeconds(time);
        
        this.attacking = false;
        sprite.color = new Color(1f, 1f, 1f);
    }

    /*Gestion de la force appliquée par dash, toujours perpendiculaire hors de la tête*/
    void Dash(float h, float v)
    {
        // A coin toss applies the push dist_tete to one side of the centre or the other, so the
        // dash spins the crab either way; when called with transform.right, the torque term below
        // adds nothing because the angle is 0.
        Vector2 movement_vector = new Vector2(h, v);
        /*alternance*/
        if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5) //pile ou face
        {
            /*attaque avec la droite de la carapace*/
            rb.AddForceAtPosition(force_dash * movement_vector.normalized, transform.position + dist_tete * transform.up);
        }
        else
        {
            /*attaque avec la gauche de la carapace*/
            /*même principe*/
            rb.AddForceAtPosition(force_dash * movement_vector.normalized, transform.position - dist_tete * transform.up);
        }

        //on tourne
        rb.AddTorque(Mathf.Sign(Vector2.Dot(movement_vector,transform.up))*cst_couple*Vector2.Angle(movement_vector,transform.right));
        GetComponent<FriendAudio>().DashSound();
    }

    /// <summary>
    /// Returns the index of the first largest value, e.g. 1 for {2, 5, 5}; an empty array throws on
    /// tab[0].
    /// </summary>
    int indMax(float[] tab){
        int n = tab.Length, ind_max = 0;
        double max = tab[0];
        for (int i = 0; i <n ; i++){
            if (tab[i]>max){
                max = tab[i];
                ind_max = i;
            }
            
        }
        return ind_max;
    }

    /*Distance entre objets*/
	float distance(GameObject A, GameObject B)
	{
		Vector2 dist = new Vector2(A.transform.position.x - B.transform.position.x, A.transform.position.y - B.transform.position.y);
		return dist.magnitude;
	}

}
