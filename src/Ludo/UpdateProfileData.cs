/*
 * Serializable profile update: contact details, country and display name for userId.
 */
namespace Ludo
{
    /// <summary>Body of UpdateProfile.</summary>
    [System.Serializable]
    public class UpdateProfileData
    {
        public string mobile;
        public string userId;
        public string email;
        public string country_name;
        public string name;
    }
}
