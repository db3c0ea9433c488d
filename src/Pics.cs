/*
 * Enemy variant that keeps the base class's fields and its move, pause and dash cycle, but
 * declares its own copies of the methods. Its pushes land at a random point near the head, so the
 * turning they cause varies from step to step. Its attack tint goes on child 1 rather than on its
 * own sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pics : Ennemy_Movement
{
    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        StartTime = Time.time;
        data = GetComponentInParent<Gamedata>();
        GetComponent<Collider2D>().enabled = true;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        Vector2 dir = -(transform.position - player.position);
        // Latches like the base: once set, the enemy chases from any distance, the first chase
        // timed from that moment.
        if (dir.magnitude < Edist_attack)
        {
            if (!triggered) StartTime = Time.time;
            triggered = true;
        }

        if (!data.GameOver && !death && triggered)
        {
            // As in the base, the states run in sequence within one step, and state 1 counts fixed
            // steps: delay_pause 0.5 means 25 steps.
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
                if (pauseSteps > 50 * delay_pause)
                {
                    state = 2;
                }
            }
            if (state == 2) //puis on effectue un dash (possibilité de toucher)
            {
                Dash(dir.normalized.x, dir.normalized.y);
                StartCoroutine(Attack(Etime_attack));
                // Resetting StartTime times the next move phase from the dash.
                StartTime = Time.time;
                state = 0;
            }


        }

    }

    /// <summary>
    /// Each jitter component is drawn in -0.5..0.5 and added to right before scaling by dist_tete,
    /// so with the default 0.5 the push point shifts up to 0.25 in x and y, changing how much spin
    /// each push adds.
    /// </summary>
    void Move(float h, float v)
    {
        Vector2 movement_vector = new Vector2(h, v);
        //on force une force perpendiculaire à la tête
        rb.AddForceAtPosition(force * movement_vector.normalized,
            transform.position + dist_tete * (transform.right + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0)));
        //et on tourne pour y faire face
        rb.AddTorque(Mathf.Sign(Vector2.Dot(movement_vector, transform.up)) * cst_couple * Vector2.Angle(movement_vector, transform.right));
    }

    void Dash(float h, float v)
    {
        Vector2 movement_vector = new Vector2(h, v);
        // Same jittered point as Move, with force_dash instead of force; the torque term is
        // unchanged.
        rb.AddForceAtPosition(force_dash * movement_vector.normalized,
          transform.position + dist_tete * (transform.right + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), 0)));
      rb.AddTorque(Mathf.Sign(Vector2.Dot(movement_vector,transform.up))*cst_couple*Vector2.Angle(movement_vector,transform.right));
        GetComponent<enemyAudio>().DashSound();
    }

    IEnumerator Attack(float time)
    {
        // Child 1 carries the tinted sprite for this variant; attacking is raised for Etime_attack
        // seconds.
        SpriteRenderer sprite = transform.GetChild(1).GetComponent<SpriteRenderer>();
        sprite.color = new Color(0.5f, 0.5f, 0.5f);
        this.attacking = true;
        yield return new WaitForSeconds(time);

        this.attacking = false;
        sprite.color = new Color(1f, 1f, 1f);
    }

    /*fade function*/
    IEnumerator Fade(Color targetColor, float targetTime, GameObject gm)
    {
        // Start colors are snapshotted so every frame lerps from the same origin; Color.Lerp
        // clamps t / targetTime, so the frame after targetTime ends exactly on the target.
        SpriteRenderer sprite = gm.GetComponent<SpriteRenderer>();
        SpriteRenderer[] spriteChildren = gm.GetComponentsInChildren<SpriteRenderer>();
        Color objectColor = sprite.color;

        List<Color> objectChildrenColor = new List<Color>();
        int count = 0;
        foreach (SpriteRenderer sp in spriteChildren)
        {
            objectChildrenColor.Add(sp.color);
            count++;
        }
        // Logs how many SpriteRenderers, gm included, will be faded.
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
