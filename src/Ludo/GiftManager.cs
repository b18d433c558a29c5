/*
 * Runs the gift screen. After checking and setting the shared button lock, a gift icon tap sends
 * the icon's sprite name as a "c" socket message to the userId of
 * InGameManager.targetPlayerForGift. A "back" tap only closes the screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
public class GiftManager : MonoBehaviour
{
    public void OnClickOnButton(string eventName)
    {
        if (InGameUiManager.instance.ISButtonLock())
        {
            Debug.Log("Button is lock");
            return;
        }

        SoundManager.instance.PlaySound(Sounds.Click);

        InGameUiManager.instance.ToggleButtonLock(true);
        if (eventName == "back")
        {
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.Gift);
        }
        else
        {
            Debug.LogError("UnHandlled Event found in GiftManager = " + eventName);
        }
    }

    public void OnClickOnGiftIcon(Image giftIcon)
    {
        if (InGameUiManager.instance.ISButtonLock())
        {
            Debug.Log("Button is lock");
            return;
        }

        SoundManager.instance.PlaySound(Sounds.Click);
        InGameUiManager.instance.ToggleButtonLock(true);
        
        if (giftIcon != null && giftIcon.sprite != null)
        {
            // With no target player, the error is logged and nothing is sent.
            if (InGameManager.targetPlayerForGift != null)
            {
                SocketController.instance.SendMessage(InGameManager.targetPlayerForGift.GetPlayerData().userId,"c",giftIcon.sprite.name);
            }
            else
            {
                Debug.LogError("Null reference exception found unable to send gift because targetPloayer in InGameManager is null");
            }
        }
        else
        {
            Debug.LogError("Null reference exception found unable to send gift because gift icon Image or its sprite is null is null");
        }
       
        // The screen closes whether or not the gift was sent.
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.Gift);
    }
}
}
