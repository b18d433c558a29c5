using LitJson;
using System.Collections.Generic;
using UnityEngine;
public class ChatManager : MonoBehaviour
{
    [SerializeField]
    public static List<ChatData> chatHistoryData = new List<ChatData>();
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

    public static void OnChatDataFound(string serverResponse)
    {
        JsonData ServerResponse = JsonMapper.ToObject(serverResponse);
        ChatData ReceivedMessage = new ChatData
        {
            senderId = int.Parse(ServerResponse[0]["from"].ToString()),
            message = ServerResponse[0]["desc"].ToString(),
            title = ServerResponse[0]["title"].ToString()
        };

        if (ServerResponse[0].ContainsKey("emojiIndex") && ServerResponse[0]["emojiIndex"] != null && ServerResponse[0]["emojiIndex"].ToString() != "")
        {
            SendEmoji(ServerResponse[0]["from"].ToString(), ServerResponse[0]["to"].ToString(), ServerResponse[0]["emojiIndex"].ToString(),false);
        }
        else
        {
            if (ReceivedMessage.senderId != GlobalGameManager.USER_ID)
            {
                if (ReceivedMessage.title.Contains("drop"))
                {
                    Player playerObject = InGameManager.instance.GetPlayerObject(ReceivedMessage.senderId);
                    if(playerObject == null)
                    {
                        Debug.LogError("Null reference exception found player object is null in chatManager");
                        return;
                    }
                    InGameUiManager.instance.ShowTableNotificationMessage(playerObject.GetPlayerData().userName + " has Droped");
                    return;
                }

                chatHistoryData.Add(ReceivedMessage);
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
        messageToSend = InGameManager.instance.GetMyPlayerObject().GetPlayerData().userName + " : " +messageToSend;
        ChatData message = new ChatData
        {
            senderId = GlobalGameManager.USER_ID,
            message = messageToSend,
            title = System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute + ":" + System.DateTime.Now.Second
        };

        chatHistoryData.Add(message);
        SocketController.instance.SendChatMessage(1,message.title,messageToSend);
        if (ChatUiManager.instance != null)
        {
            ChatUiManager.instance.UpdateData(chatHistoryData);
        }
    }
}
