/*
 * Keeps one persistent instance that survives scene loads. It exposes three settings, music, sound
 * and vibration, stored as ints in PlayerPrefs, each reading 1 when never saved. The properties
 * read and write PlayerPrefs on every access without caching, so a value set anywhere is seen at
 * once everywhere.
 */
using UnityEngine;

namespace tp
{
    public class MusicManager : MonoBehaviour
    {
        public static MusicManager Instance;
        private void Awake()
        {
            Instance = this;
            // Logs the stored value only when music is not at its default of 1.
            if(IsMusic!=1)
                print("ismusic="+IsMusic);
            // Keeps this object alive across scene loads, so Instance stays valid after the first
            // scene.
            DontDestroyOnLoad(this);
        }
        public int IsMusic
        {
            get
            {
                return PlayerPrefs.GetInt("IsMusic", 1);
            }
            set
            {
                PlayerPrefs.SetInt("IsMusic", value);
            }
        }
        public int IsSound
        {
            get
            {
                return PlayerPrefs.GetInt("IsSound", 1);
            }
            set
            {
                PlayerPrefs.SetInt("IsSound", value);
            }
        }
        public int IsVibration
        {
            get
            {
                return PlayerPrefs.GetInt("IsVibration", 1);
            }
            set
            {
                PlayerPrefs.SetInt("IsVibration", value);
            }
        }
    }
}
