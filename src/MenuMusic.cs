/*
 * Plays the menu clip on Start and keeps it in a static field, so PlayMusic can restart it later
 * from anywhere.
 */
using UnityEngine;

public class MenuMusic : MonoBehaviour 
{
    public AudioClip menuMusicClip;
    public static AudioClip menuMusic;
    
    void Start()
    {
        menuMusic = menuMusicClip;
        AudioManager.PlayClip(menuMusicClip, 1f);
    }

    public static void PlayMusic()
    {
        AudioManager.PlayClip(menuMusic, 1f);
    }
}
