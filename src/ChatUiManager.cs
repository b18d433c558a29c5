/*
 * Runs the chat screen. Awake sets the singleton and OnDestroy clears it, and ChatManager tests
 * that field to decide whether to update the screen or raise the pending badge. Start draws the
 * whole history and clears the badge. Sending passes the text to ChatManager and then closes the
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ChatUiManager : MonoBehaviour
{
    public static ChatUiManager instance;
    public GameObject chatPrefab;
    public Transform container;
    public InputField inputField;

    private void Awake()
    {
        instance = this;
    }

    public void OnClickOnMessage()
    {
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.Chat);
    }

    public void OnClickOnSend()
    {       
        // Empty input is only logged. Input made only of spaces still passes.
        if (inputField.text.Length <= 0)
        {
            Debug.LogError("Please enter any message to send");
            return;
        }

        ChatManager.SendMessageToServer(inputField.text);
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.Chat);
    }

    private void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        UpdateData(ChatManager.GetChatHistory());
        ChatManager.ResetPendingMessageCounter();
    }

    /// <summary>
    /// Rebuilds the list from scratch: every existing row is destroyed, then one prefab row is
    /// created per entry. Object.Destroy is deferred until the end of the frame, so the child
    /// indices stay valid during the loop. Each prefab must have Me/Text, Me/Time, Other/Text and
    /// Other/Time. Both halves are filled, then for other players' messages "Other" is shown and
    /// "Me" hidden; own messages keep the prefab's default visibility.
    /// </summary>
    public void UpdateData(List<ChatData> chatData)
    {
        
        int childCount = container.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Object.Destroy(container.GetChild(i).gameObject);
        }
        for (int i = 0; i < chatData.Count; i++)
        {
            Debug.Log("Chat data  " + i + "    title =   " + chatData[i].title + "  message " + chatData[i].message);
            GameObject chatPref = Instantiate(chatPrefab, container);
            Text myMsg = chatPref.transform.Find("Me/Text").GetComponent<Text>();
            Text myTitle = chatPref.transform.Find("Me/Time").GetComponent<Text>();
            Text otherMsg = chatPref.transform.Find("Other/Text").GetComponent<Text>();
            Text otherTitle = chatPref.transform.Find("Other/Time").GetComponent<Text>();
            myMsg.text = chatData[i].message;
            myTitle.text = chatData[i].title;
            otherMsg.text = chatData[i].message;
            otherTitle.text = chatData[i].title;
            if (chatData[i].senderId != GlobalGameManager.USER_ID)
            {
                chatPref.transform.Find("Other").gameObject.SetActive(true);
                chatPref.transform.Find("Me").gameObject.SetActive(false);
            }
        }
    }
}
