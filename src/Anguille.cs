/*
 * Drives one eel companion each physics step through two phases read from the shared Gamedata
 * arrays at index Findex: unrecruited, where holding Fire1 near the player recruits it, and
 * recruited, where it stays within an affinity-based radius of the player, spaces itself from
 * other companions, turns toward the nearest live enemy and dashes to attack on Jump. Affinity
 * rises while the player holds Fire1 in range. At zero affinity, or on contact with an attacking
 * enemy, the companion dies: its colliders are disabled and its body parts fade through the Fade
 * coroutine. Attack sets the attacking flag that OnCollisionEnter2D checks to decide which side
 * dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Anguille : AIFriend
{

    // Start is called before the first frame update
    void Start()
    {
        // Children are found by index: 0 is the halo, 1 to 3 hold the sprites faded on death, 4 is
        // the beam and 5 the dash-ready particles, so reordering the prefab's children breaks this
        // class.
        rb = GetComponent<Rigidbody2D>();
        data = GetComponentInParent<Gamedata>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        collider = GetComponent<Collider2D>();
        collider.enabled = true;
        rayonTr = transform.GetChild(4);
        rayonEmit = rayonTr.GetComponent<ParticleSystem>();
        // The beam starts hidden and is shown only while the player casts on this companion.
        rayonEmit.gameObject.SetActive(false);
        // The emission module acts as a handle onto the particle system, so enabling this cached
        // copy later turns emission on; it stays off until the dash cooldown first runs out.
        argEmit = transform.GetChild(5).GetComponent<ParticleSystem>().emission;
        argEmit.enabled = false;
    }

    void FixedUpdate(){
        // Nothing runs after game over, and a dead companion stops acting because nothing here
        // clears death.
        if(data.GameOver == false){
            if(death == false){

            
            //Orienttation du mouvement
            if (rb.velocity.magnitude > eps){
                // Turns the body so its right axis follows the velocity: the sign of the dot
                // product with up picks the turning direction, and the torque grows with the angle
                // in degrees, from 0 to 180; the eps check skips near-zero speeds, whose direction
                // is noise.
                rb.AddTorque(Mathf.Sign(Vector2.Dot(rb.velocity, transform.up))*data.moveTorque*Vector2.Angle(rb.velocity, transform.right)); //Orientation du corps
            }
            // State 1 means recruited; any other value falls through to recruitment mode below.
            if (data.friendsStates[Findex]==1){
                //Max affinity fonction
                float affinity = data.friendAffinity[Findex];
                // The allowed distance to the player grows as affinity falls: with minRay 2 and
                // maxRay 6, affinity 100 gives 2, 50 gives 5 and 0 gives 8.
                float maxDist = data.minRay + (1-affinity/100)*data.maxRay;
                // Every recruited companion running this writes the same player child's scale, so
                // the one processed last in a step sets it.
                GameObject.FindGameObjectWithTag("Player").transform.GetChild(0).localScale = Vector3.one*maxDist;//Deformer ami
                // Death by affinity matches the collision death in OnCollisionEnter2D, but it also
                // hides the halo and plays no player loss sound; the rest of this step still runs.
                if (affinity<=0){
                    death = true;
                    collider.enabled = false;
                    // Turns off the colliders of this object's children too.
                    foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) c.enabled = false;
                    // Each part fades from its own current color to the same RGB with alpha 0 over
                    // fadeTime.
                    Color corps = transform.GetChild(1).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(1).gameObject)); //Corps

                    corps = transform.GetChild(2).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(2).gameObject)); //Champignon

                    corps = transform.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(0).gameObject));   //Nageoires 1 ---

                    corps = transform.GetChild(3).GetChild(1).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(1).gameObject));

                    corps = transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(0).gameObject));   //Nageoires 2 ---

                    corps = transform.GetChild(3).GetChild(2).GetChild(1).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(1).gameObject));

                    corps = transform.GetChild(3).GetChild(2).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(2).GetChild(0).gameObject));   //Nageoires 3 ---

                    corps = transform.GetChild(3).GetChild(2).GetChild(2).GetChild(1).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(2).GetChild(1).gameObject));

                    corps = transform.GetChild(3).GetChild(2).GetChild(2).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(2).GetChild(2).GetChild(0).gameObject));   //Nageoires 4 ---

                    corps = transform.GetChild(3).GetChild(2).GetChild(2).GetChild(2).GetChild(1).GetComponent<SpriteRenderer>().color;
                    corps.a = 0f;
                    StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(2).GetChild(2).GetChild(1).gameObject));
                    GetComponent<FriendAudio>().DeathSound();

                    transform.GetChild(0).gameObject.SetActive(false); //Halo
                }
                else if (affinity<30){
                    transform.GetChild(0).gameObject.SetActive(true); //Halo
                }
                else if (affinity>50){
                    transform.GetChild(0).gameObject.SetActive(false);
                }
                //mvt vers le joueur a une certaine distance
                if ((player.position-transform.position).magnitude > maxDist){
                    // Outside the allowed radius the companion is only pulled toward the player,
                    // with no spacing and no wandering.
                    rb.AddForce(data.repelForce*(player.position-transform.position).normalized);
                }
                else{
                    //repositionnement des voisins
                    for (int k = 0 ; k < data.friendNumber ; k ++){
                        // Only recruited, living companions repel, so dead ones no longer push.
                        if (data.friendsStates[k] == 1 && !data.friends[k].GetComponent<AIFriend>().death){
                            float dist = (data.friends[k].transform.position - transform.position).magnitude;
                            // The zero check skips this companion's own entry and any exactly
                            // overlapping one, whose direction would be undefined.
                            if (dist>0){
                                // Repulsion falls off as 1/dist: with repulsiveForce 10, a
                                // neighbour 2 units away pushes with 5 and one 0.5 away pushes
                                // with 20.
                                rb.AddForce(-(data.friends[k].transform.position - transform.position).normalized*data.repulsiveForce/dist);
                            }
                        }
                    }
                    //mouvement aléatoire
                    if (Random.value<data.moveProba){
                        // With probability moveProba per step the companion gets a random push of
                        // up to moveForce, since insideUnitCircle returns vectors no longer than
                        // 1.
                        Vector2 moveDir = Random.insideUnitCircle;
                        rb.AddForce(moveDir*data.moveForce);
                    }
                }

                //Recherche de l'ennemi le plus proche
                bool ennemyClose = false;
                // Only live enemies count; closestEnnemy stays null when none is left.
                GameObject closestEnnemy = null;
                for (int k = 0 ; k < data.enemies.Length ; k++){
                    // Unity's bool conversion treats destroyed enemies as null, so they are
                    // skipped; the first live enemy seeds closestEnnemy, and later ones replace it
                    // only when strictly nearer.
                    if (data.enemies[k] && !data.enemies[k].GetComponent<Ennemy_Movement>().death && (!closestEnnemy || distance(data.enemies[k], this.gameObject)<distance(closestEnnemy, this.gameObject))){
                        closestEnnemy = data.enemies[k];
                    }
                }

                //Condition pour detecter proximité avec un ennemi
                if(closestEnnemy && closestEnnemy.GetComponent<Ennemy_Movement>().death == false && (distance(closestEnnemy, this.gameObject)<Fdist_attack)) {
                    // Only an enemy within Fdist_attack counts as close, which enables the
                    // automatic turn below.
                    ennemyClose = true;
                }

                

                //Dash automatique pour s'approcher
                if ((Time.time - time)>cooldown) {
                    // The particles show that the dash cooldown has run out; they stay on until a
                    // dash restarts the timer.
                    if (!argEmit.enabled) {
                        argEmit.enabled = true;
                    }
                    if (ennemyClose) {
                        // dir points from the companion to the enemy; the equal and opposite
                        // pushes at head and tail cancel as a net force and only spin the body so
                        // the head turns toward the enemy.
                        Vector2 dir = -(transform.position - closestEnnemy.transform.position);
                            //Déplacement de la tête
                        rb.AddForceAtPosition(force_dash*dir.normalized, transform.position+dist_tete*transform.right);
                        //Déplacement de la queue
                        rb.AddForceAtPosition(-force_dash*dir.normalized, transform.position-dist_tete*transform.right);
                    }


                    //dash qui sert a attaquer
                    if(Input.GetButtonDown("Jump")) {
                        // Pressing Jump restarts the cooldown, dashes along the facing direction
                        // and opens an attack window of Ftime_attack seconds; Jump is ignored
                        // while the cooldown runs.
                        time = Time.time;
                        Dash(transform.right.x, transform.right.y);
                        StartCoroutine(Attack(Ftime_attack));
                    }
                }
                else {
                    argEmit.enabled = false;
                }

                //Sort du joueur
                if ((player.position-transform.position).magnitude<data.loveRange){
                    // Holding Fire1 within loveRange casts the beam from the player toward this
                    // companion and raises its affinity by increment on each physics step.
                    if (Input.GetAxisRaw("Fire1") != 0){
                        rayonTr.position = player.position;
                        rayonTr.up = (transform.position - player.position).normalized;
                        rayonEmit.gameObject.SetActive(true);
                        data.friendAffinity[Findex] += data.increment; //Gestion d'affinité globale
                        // Affinity is capped at 100, and the beam is hidden on a step that would
                        // pass the cap, e.g. 99 plus 2 becomes 100.
                        if (data.friendAffinity[Findex]>100.0f){
                            data.friendAffinity[Findex] = 100f;
                            rayonEmit.gameObject.SetActive(false);
                            return;
                        }
                    }
                    else{
                        // Releasing Fire1, or being out of loveRange, hides the beam.
                        rayonEmit.gameObject.SetActive(false);
                        return;
                    }
                }
                else {
                    rayonEmit.gameObject.SetActive(false);
                    return;
                }

                
            }
            else { //Mode recruitement
                // In recruitment mode the halo shows while the player is within recruitRange, as a
                // cue that Fire1 recruits.
                if ((player.position-transform.position).magnitude<data.recruitRange){
                    transform.GetChild(0).gameObject.SetActive(true);
                    if (Input.GetAxisRaw("Fire1") != 0){
                        // Recruiting sets the state and starts affinity at 100, which maps to the
                        // smallest radius, minRay.
                        data.friendsStates[Findex] = 1;
                        data.friendAffinity[Findex] = 100f;
                        GetComponent<FriendAudio>().Recrut();
                        transform.GetChild(0).gameObject.SetActive(false);
                        return;
                    }
                }
                else {
                    transform.GetChild(0).gameObject.SetActive(false);
                }
            }    
            }
        }
        
    }


    /// <summary>
    /// Only contacts tagged Ennemy or Boss matter, and which side dies depends on the attacking
    /// flags of both.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other){ 
        GameObject touchedObj = other.gameObject;
        string touchedObjTag = touchedObj.tag;
        if (touchedObjTag == "Ennemy" || touchedObjTag == "Boss"){
            // A companion dies only when it touches an attacking enemy while not attacking itself.
            if(!attacking && touchedObjTag == "Ennemy" && touchedObj.GetComponent<Ennemy_Movement>().attacking){ //si il y a collision alors qu'un ennemi attaque et que l'animal d'attaque pas alors l'animal meurt
                // Same death sequence as the affinity death, plus the player's loss sound; the
                // halo is left as it is.
                death = true;
                collider.enabled = false;
                foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) c.enabled = false;
                Color corps = transform.GetChild(1).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(1).gameObject)); //Corps

                corps = transform.GetChild(2).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(2).gameObject)); //Champignon

                corps = transform.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(0).gameObject));   //Nageoires 1 ---

                corps = transform.GetChild(3).GetChild(1).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(1).gameObject));

                corps = transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(0).gameObject));   //Nageoires 2 ---

                corps = transform.GetChild(3).GetChild(2).GetChild(1).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(1).gameObject));

                corps = transform.GetChild(3).GetChild(2).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(2).GetChild(0).gameObject));   //Nageoires 3 ---

                corps = transform.GetChild(3).GetChild(2).GetChild(2).GetChild(1).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(2).GetChild(1).gameObject));

                corps = transform.GetChild(3).GetChild(2).GetChild(2).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(2).GetChild(2).GetChild(0).gameObject));   //Nageoires 4 ---

                corps = transform.GetChild(3).GetChild(2).GetChild(2).GetChild(2).GetChild(1).GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, transform.GetChild(3).GetChild(2).GetChild(2).GetChild(2).GetChild(1).gameObject));
                GetComponent<FriendAudio>().DeathSound();
                // The player is found by name here, while Start looks it up by tag.
                GameObject.Find("Player").GetComponent<PlayerSound>().FriendLossSound();
            }
            else if (touchedObjTag == "Ennemy" && this.attacking){ //animal qui attaque et touche un ennemi
                // An attacking companion kills a regular enemy: the enemy's death flag, colliders
                // and fade are all driven from here, and the fade coroutine runs on this
                // companion.
                touchedObj.GetComponent<Ennemy_Movement>().death = true;
                touchedObj.GetComponent<Collider2D>().enabled = false;
                foreach (Collider2D c in touchedObj.GetComponentsInChildren<Collider2D>()) c.enabled = false;
                Color corps = touchedObj.GetComponent<SpriteRenderer>().color;
                corps.a = 0f;
                StartCoroutine(Fade(corps, fadeTime, touchedObj));
                GetComponent<FriendAudio>().HitSound();
                touchedObj.GetComponent<enemyAudio>().DeathSound();
            }
            else if (touchedObjTag == "Boss" && this.attacking){ //animal qui attaque et touche un ennemi
                // A Boss is not killed or faded here: an attacking hit greys its first child's
                // sprite and disables its Boss component, and a non-attacking hit on a Boss does
                // nothing.
                touchedObj.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
                touchedObj.GetComponent<Boss>().enabled = false;
            }
        }
    }
        
//méthode
    IEnumerator Fade(Color targetColor, float targetTime, GameObject gm){
        
        // gm needs its own SpriteRenderer, or sprite.color throws; start colors are captured once,
        // before the first frame wait.
        SpriteRenderer sprite = gm.GetComponent<SpriteRenderer>();
        // GetComponentsInChildren includes gm's own renderer, so the root sprite is set twice per
        // frame to the same value.
        SpriteRenderer[] spriteChildren = gm.GetComponentsInChildren<SpriteRenderer>();
        Color objectColor = sprite.color;
        List<Color> objectChildrenColor  = new List<Color>();
        int cpt = 0;
        float timeGap = 0f;
        foreach (SpriteRenderer child in spriteChildren) {
            objectChildrenColor.Add(child.color);
            cpt += 1;
        }
        bool isFading = true;
        float startTime = Time.time;
        timeGap = startTime;
        while (isFading) {
            yield return new WaitForEndOfFrame();
            timeGap = Time.time - startTime;
            // Color.Lerp clamps t to 0..1: with targetTime 2, t is 0.25 after 0.5 s and alpha goes
            // from 1 to 0.75; the loop exits only once elapsed time passes targetTime, so the last
            // frame lands exactly on targetColor.
            sprite.color = Color.Lerp(objectColor, targetColor, timeGap/targetTime);
            cpt = 0;
            foreach (SpriteRenderer childrenSprite in spriteChildren) {
                childrenSprite.color = Color.Lerp(objectChildrenColor[cpt], targetColor, timeGap/targetTime);
                cpt += 1;
            }
            if (timeGap> targetTime){
                isFading = false;
            }
        }
    }

    /// <summary>
    /// Opens the attack window read by OnCollisionEnter2D and tints the body reddish for its
    /// length, then sets the body back to plain white.
    /// </summary>
    IEnumerator Attack(float time){
        SpriteRenderer spriteur = transform.GetChild(1).GetComponent<SpriteRenderer>();
        spriteur.color = new Color(1f,0.5f,0.5f);
        attacking = true;
        yield return new WaitForSeconds(time);
        attacking = false;
        spriteur.color = new Color(1f,1f,1f);
    }

    /// <summary>
    /// Pushes at the head point along (h, v), so the force both moves and turns the body; the
    /// cst_couple torque is nearly zero when (h, v) matches the facing, as in the Jump call.
    /// </summary>
    void Dash(float h, float v){
        Vector2 force = new Vector2(h, v);
        //Déplacement de la tête
        rb.AddForceAtPosition(force_dash*force.normalized, transform.position+dist_tete*transform.right);
        //Orienttation du mouvement
        rb.AddTorque(Mathf.Sign(Vector2.Dot(force, transform.up))*cst_couple*Vector2.Angle(force, transform.right));
        GetComponent<FriendAudio>().DashSound();
    }
    /// <summary>
    /// Returns the index of the first largest value, so ties keep the earlier index; an empty array
    /// throws on tab[0].
    /// </summary>
    int indMax(float[] tab){
        int n = tab.Length;
        int indice = 0;
        float valeur = tab[0];
        for (int i = 0 ; i<n; i++){
            if (tab[i]>valeur){
                valeur = tab[i];
                indice = i;
            }
        }
        return indice;
    }

    private float distance(GameObject A, GameObject B){
        // Distance in the x-y plane only; z offsets are ignored.
        Vector2 dist = new Vector2(A.transform.position.x - B.transform.position.x, A.transform.position.y - B.transform.position.y);
        return dist.magnitude;
    }

}
