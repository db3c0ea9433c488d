/*
 * Plays one of four clips through the object's AudioSource on request; each call replaces the clip
 * and restarts playback, cutting off any sound still playing. Start must have run to cache the
 * source.
 */
using UnityEngine;

public class FriendAudio : MonoBehaviour
{   
    public AudioClip deathSound;
    public AudioClip dashSound;
    public AudioClip hitSound;
    public AudioClip recrutsound;
    private AudioSource source;

    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    public void DeathSound(){
        source.clip = deathSound;
        source.Play();
    }

    public void DashSound(){
        source.clip = dashSound;
        source.Play();
    }

    public void HitSound(){
        source.clip = hitSound;
        source.Play();
    }

    public void Recrut(){
        source.clip = recrutsound;
        source.Play();
    }


}
