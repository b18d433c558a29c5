using UnityEngine;

namespace Ludo
{
    /// <summary>Ludo's sounds: the background music and one clip a Sounds value, as the settings allow.</summary>
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager instance;
        public AudioSource bgMusic, soundEffects;
        public AudioClip[] sounds;

        private void Awake()
        {
            instance = this;
        }

        public void PlaySound(Sounds sound)
        {
            if (GlobalGameManager.instance.GetSettingsData().isSfxOn)
            {
                soundEffects.PlayOneShot(sounds[(int)sound]);
            }
        }

        /// <summary>Plays the background music when the music setting is on, or stops it; isStopMusic stops it anyway.</summary>
        public void UpdateSounds(bool isStopMusic = false)
        {
            if (GlobalGameManager.instance.GetSettingsData().isMusicOn && !isStopMusic)
            {
                bgMusic.loop = true;
                bgMusic.Play();
            }
            else
            {
                bgMusic.Stop();
            }
        }

        public void StopbgSound()
        {
            bgMusic.Stop();
        }

        /// <summary>Turning vibration on gives one short vibration.</summary>
        public void SetVibrate(bool isVibrate)
        {
            if (isVibrate)
            {
                Handheld.Vibrate();
            }
        }
    }
}
