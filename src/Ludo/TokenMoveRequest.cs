/*
 * Serializable move request; tokenIndex is the only numeric field, all others are strings.
 */
namespace Ludo
{
    /// <summary>Payload of moveToken.</summary>
    [System.Serializable]
    public class TokenMoveRequest
    {
        public string status;
        public int tokenIndex;
        public string userId;
        public string tableId;
        public string playerType;
    }
}
