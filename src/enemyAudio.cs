/*
 * Plays the death or dash clip through the object's AudioSource, swapping the clip and restarting
 * playback on each call.
 */
using UnityEngine;

public class enemyAudio : MonoBehaviour
{
    public AudioClip deathSound;
    public AudioClip dashSound;
    private AudioSource source;

    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    public void DeathSound()
    {
        source.clip = deathSound;
        source.Play();
    }

    public void DashSound()
    {
        source.clip = dashSound;
        source.Play();
    }

}
