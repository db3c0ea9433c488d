/*
 * Plays one of two assigned clips on this object's AudioSource; each call swaps in its clip and
 * restarts playback.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour
{
    public AudioClip deathSound;

    public AudioClip friendLoss;

    AudioSource source;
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

    public void FriendLossSound()
    {
        source.clip = friendLoss;
        source.Play();
    }
}
