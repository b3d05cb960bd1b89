/*
 * Holds the game's audio clips for other scripts to choose from and plays them through two
 * sources. Effects play as overlapping one-shots on the sound source, and music replaces the music
 * source's clip and restarts it. A missing source skips playback without error.
 */
using PELRAVAN;
using UnityEngine;

public class SoundManagerCustom : Singleton<SoundManagerCustom>
{
    [Header("Music")]        
    public AudioClip background;
    [Header("Sound")]  
    public AudioClip shoot_1;
    public AudioClip breakBubble_1;
    public AudioClip breakBubble_2;
    public AudioClip ting;
    public AudioClip reachDoor;
    public AudioClip winGame;
    public AudioClip winLevel;
    public AudioClip loseLevel;
    
    [Header("---------")]
    [SerializeField] private AudioSource soundSource;
    [SerializeField] private AudioSource musicSource;

    public void PlaySound(AudioClip clip)
    {
        if (soundSource == null)
        {
            return;
        }
        soundSource.PlayOneShot(clip);
    }

    
    public void PlayMusic(AudioClip clip)
    {
        if (musicSource == null)
        {
            return;
        }
        musicSource.clip = clip;
        musicSource.Play();
    }
}
