/*
 * Plays looping background music and one-shot click and card-move effects through a static
 * instance set in Awake. Start then applies the saved background-sound setting.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public AudioSource bgMusic, soundEffects;
    public AudioClip clickSound, cardMoveSound;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        bgMusic.loop = true;
        ToggleBgMusic(GlobalGameManager.instance.GetSettingsData().settings[(int)SettingsType.BackgroundSoundSettings]);
    }

    public void ToggleBgMusic(bool isPlay)
    {
        if (isPlay)
        {
            bgMusic.Play();
        }
        else
        {
            bgMusic.Stop();
        }
    }

    public void PlayClickSound()
    {
        // PlayOneShot lets clicks and card moves overlap on the one effects source without cutting
        // each other off.
        soundEffects.PlayOneShot(clickSound);
    }

    public void PlayCardMoveSound()
    {
        soundEffects.PlayOneShot(cardMoveSound);
    }
}
