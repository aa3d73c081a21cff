/*
 * Plays one-shot player clips through this object's AudioSource; the source is fetched in Start,
 * so PlaySound needs Start to have run.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour
{
    public AudioClip attackSound;
    public AudioClip jumpSound;
    public AudioClip hurtSound;
    public AudioClip dashSound;
    public AudioClip powerUpSound;
    public AudioClip collectCrystalSound;

    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip sound)
    {
        audioSource.PlayOneShot(sound);
    }
}
