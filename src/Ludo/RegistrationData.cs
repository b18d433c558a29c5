namespace Ludo
{
    /// <summary>Body of Registration (signUp): the form's fields, or the social account's, and the device's.</summary>
    [System.Serializable]
    public class RegistrationData
    {
        public string name;
        public string mobile;
        public string referalCode;
        public string fbimgPath;
        public string email;
        public string registrationType;
        public string socialId;
        public string deviceId;
        public string deviceName;
        public string deviceOs;
        public string deviceRam;
        public string deviceModel;
        public string deviceProcessor;
    }
}
