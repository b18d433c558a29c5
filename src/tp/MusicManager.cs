using UnityEngine;

namespace tp
{
    public class MusicManager : MonoBehaviour
    {
        public static MusicManager Instance;
        private void Awake()
        {
            Instance = this;
            if(IsMusic!=1)
                print("ismusic="+IsMusic);
            DontDestroyOnLoad(this);
        }
        public int IsMusic
        {
            get
            {
                return 1;
            }
            set
            {
                PlayerPrefs.SetInt("IsMusic", 0);
            }
        }
        public int IsSound
        {
            get
            {
                return 1;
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
                return 1;
            }
            set
            {
                PlayerPrefs.SetInt("IsVibration", value);
            }
        }
    }
}
