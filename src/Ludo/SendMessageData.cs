namespace Ludo
{
    /// <summary>Payload of sendMessage: a chat line (title m) or a gift (title c).</summary>
    [System.Serializable]
    public class SendMessageData
    {
        public string from;
        public string to;
        public string title;
        public string desc;
        public string tableId;
        public string userId;
        public string playerType;
    }
}
