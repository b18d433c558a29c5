namespace Ludo
{
    /// <summary>Body of UpdateDeviceId: moves the account's session to this device.</summary>
    [System.Serializable]
    public class UpdateDeviceIdData
    {
        public string email;
        public string LoginType;
        public string password;
        public string deviceId;
        public string deviceName;
        public string deviceOs;
        public string deviceRam;
        public string deviceModel;
        public string deviceProcessor;
    }
}
