/*
 * Makes a sprite linked to a companion through refBody grow more opaque as that companion's
 * affinity drops, and scales an optional first-child particle emission with affinity, but only
 * while the companion is recruited and alive.
 */
using UnityEngine;

public class colorAffinity : MonoBehaviour
{
    Gamedata data;
    public GameObject refBody;
    ParticleSystem.EmissionModule emissionModule;
    // Start is called before the first frame update
    void Start()
    {
        data = GameObject.Find("Master").GetComponent<Gamedata>();
        if (transform.childCount>0){
            emissionModule = transform.GetChild(0).GetComponent<ParticleSystem>().emission;
            emissionModule.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(data.friendsStates[refBody.GetComponent<AIFriend>().Findex] == 1){
            if (refBody.GetComponent<AIFriend>().death == false){
            Color corps = GetComponent<SpriteRenderer>().color;
            // Alpha is 1 minus affinity/100: affinity 100 gives 0 and 40 gives 0.6.
            corps.a = 1-data.friendAffinity[refBody.GetComponent<AIFriend>().Findex]/100f;
            GetComponent<SpriteRenderer>().color = corps;

            if (transform.childCount>0){
                if (!emissionModule.enabled){
                    emissionModule.enabled = true;
                }
                // Rate is affinity squared over 1000: 100 gives 10 per second, 50 gives 2.5.
                emissionModule.rateOverTime = Mathf.Pow(data.friendAffinity[refBody.GetComponent<AIFriend>().Findex],2)/1000f;
            }
            }
        }
    }
}
