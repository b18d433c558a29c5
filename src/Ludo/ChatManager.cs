/*
 * Runs the in-game chat screen. Each button handler first checks the shared button lock in
 * InGameUiManager, then plays a click and sets the lock. Typed text from inputField, or the label
 * of a tapped template, is sent through SocketController as an "m" message tagged with the local
 * player's userId, and then the chat screen closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
public class ChatManager : MonoBehaviour
{
    public InputField inputField;
    
    public void OnClickOnButton(string eventName)
    {
        if (InGameUiManager.instance.ISButtonLock())
        {
            Debug.Log("Button is lock");
            return;
        }

        SoundManager.instance.PlaySound(Sounds.Click);
        InGameUiManager.instance.ToggleButtonLock(true);

        switch (eventName)
        {
            case "back": InGameUiManager.instance.DestroyOldScreen(InGameScreens.Chat); break;
            case "send":
                // An empty field shows a prompt and leaves the chat screen open; nothing is sent.
                if (inputField.text.Length <= 0)
                {
                    InGameUiManager.instance.ShowMessage("Please enter any message to send");
                    return;
                }
                
                SocketController.instance.SendMessage(GlobalGameManager.instance.GetPlayerPersonalDetails().userId,"m",inputField.text);
                InGameUiManager.instance.DestroyOldScreen(InGameScreens.Chat);
                break;
            default: Debug.LogError("UnHandlled Event found in ChatManager = " + eventName); break;
        }
    }

    public void OnClickOnChatTemplate(Text templateText)
    {
        if (InGameUiManager.instance.ISButtonLock())
        {
            Debug.Log("Button is lock");
            return;
        }

        SoundManager.instance.PlaySound(Sounds.Click);
        InGameUiManager.instance.ToggleButtonLock(true);

        if (templateText != null)
        {
            SocketController.instance.SendMessage(GlobalGameManager.instance.GetPlayerPersonalDetails().userId,"m",templateText.text);
        }
        else
        {
            Debug.LogError("Null reference exception found message template text is null");
        }
        
        // Closes the screen even when the template text was null, so the tap always ends the chat
        // screen.
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.Chat);
    }
}
}
