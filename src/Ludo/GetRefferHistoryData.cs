/*
 * Serializable request holding a user id and a type string.
 */
namespace Ludo
{
    /// <summary>Body of GetMyReferRecord.</summary>
    [System.Serializable]
    public class GetRefferHistoryData
    {
        public string userId;
        public string type;
    }
}
