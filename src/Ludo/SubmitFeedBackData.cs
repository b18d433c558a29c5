/*
 * Serializable support report: sender id, message text and title.
 */
namespace Ludo
{
    /// <summary>Body of Report (support).</summary>
    [System.Serializable]
    public class SubmitFeedBackData
    {
        public string userId;
        public string message;
        public string title;
    }
}
