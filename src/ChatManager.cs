/*
 * Keeps the chat history in a static list shared with ChatUiManager. OnChatDataFound parses a
 * server message: emoji messages go to InGameManager, titles containing "drop" from other players
 * become a table notification, and other messages from other players are stored. A stored message
 * goes to the open chat screen, or else raises the pending badge count. SendMessageToServer
 * prefixes the user's name, adds a time title, stores the message locally and sends it through
 * SocketController. OnDestroy empties the history and the counter.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
public class ChatManager : MonoBehaviour
{
    [SerializeField]
    public static List<ChatData> chatHistoryData = new List<ChatData>();
    /// <summary>
    /// Counts messages that arrived while no chat screen was open. ResetPendingMessageCounter
    /// clears it, and ChatUiManager calls that in Start.
    /// </summary>
    static int pendingMessageCount=0;

    private void OnDestroy()
    {
        chatHistoryData.Clear();
        pendingMessageCount = 0;
    }

    public static List<ChatData> GetChatHistory()
    {
        return chatHistoryData;
    }

    /// <summary>
    /// Expects a JSON array and reads only its first element. int.Parse throws if "from" is not an
    /// integer.
    /// </summary>
    public static void OnChatDataFound(string serverResponse)
    {
        JsonData responseData = JsonMapper.ToObject(serverResponse);
        ChatData receivedMessage = new ChatData
        {
            senderId = int.Parse(responseData[0]["from"].ToString()),
            message = responseData[0]["desc"].ToString(),
            title = responseData[0]["title"].ToString()
        };

        // An emoji message needs a present, non-null and non-empty "emojiIndex". It then needs
        // "to" as an integer and is never stored in the history.
        if (responseData[0].ContainsKey("emojiIndex") && responseData[0]["emojiIndex"] != null && responseData[0]["emojiIndex"].ToString() != "")
        {
            SendEmoji(responseData[0]["from"].ToString(), responseData[0]["to"].ToString(), responseData[0]["emojiIndex"].ToString(),false);
        }
        else
        {
            // The user's own messages are skipped here; SendMessageToServer already stores them
            // when they are sent.
            if (receivedMessage.senderId != GlobalGameManager.USER_ID)
            {
                // This is a case-sensitive substring test on the title.
                if (receivedMessage.title.Contains("drop"))
                {
                    Player playerObject = InGameManager.instance.GetPlayerObject(receivedMessage.senderId);
                    if(playerObject == null)
                    {
                        Debug.LogError("Null reference exception found player object is null in chatManager");
                        return;
                    }
                    InGameUiManager.instance.ShowTableNotificationMessage(playerObject.GetPlayerData().userName + " has Droped");
                    return;
                }

                chatHistoryData.Add(receivedMessage);
                if (ChatUiManager.instance != null)
                {
                    ChatUiManager.instance.UpdateData(chatHistoryData);
                }
                else
                {
                    pendingMessageCount++;
                    InGameUiManager.instance.ToggleMessageNotification(true, pendingMessageCount);
                }
            }
        }
    }

    public static void ResetPendingMessageCounter()
    {
        pendingMessageCount = 0;
        InGameUiManager.instance.ToggleMessageNotification(false,0);
    }

    static void SendEmoji(string from, string to, string emojiIndex, bool isAll = false)
    {
        InGameManager.instance.SendEmoji(int.Parse(from),int.Parse(to),emojiIndex,isAll);
    }

    public static void SendMessageToServer(string messageToSend)
    {
        // The time title has no zero padding, so 9 h 5 m 7 s becomes "9:5:7".
        messageToSend = InGameManager.instance.GetMyPlayerObject().GetPlayerData().userName + " : " +messageToSend;
        ChatData message = new ChatData
        {
            senderId = GlobalGameManager.USER_ID,
            message = messageToSend,
            title = System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute + ":" + System.DateTime.Now.Second
        };

        // The message is stored before it is sent, so it shows locally whatever the socket does.
        chatHistoryData.Add(message);
        SocketController.instance.SendChatMessage(1,message.title,messageToSend);
        if (ChatUiManager.instance != null)
        {
            ChatUiManager.instance.UpdateData(chatHistoryData);
        }
    }
}
