/*
 * Serializable record of a spin-wheel reward: player id, name and coins as a string.
 */
namespace Ludo
{
    [System.Serializable]
    public class UpdateSpinData
    {
        public string userId;
        public string userName;
        public string coins;
    }
}
