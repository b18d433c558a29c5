/*
 * Builds an emoji picker when the component starts and sends the chosen emoji's sprite name as a
 * chat message. It adds one button per sprite in InGameManager.emojiSprites to the normal
 * container, and one button for each of the first six sprites to the popular container with a
 * different background. A click closes the panel, then sends the name to each receiver id, over
 * the socket when online or through InGameManager's offline chat otherwise. The receivers depend
 * on the isForAll toggle, which OnClickOnButton flips and GetReceiverIds reads at click time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EmojiScript_teenpatti : MonoBehaviour
{
    [SerializeField]
    Sprite normalBg;
    [SerializeField]
    Sprite popularBg;
    [SerializeField]
    Transform normalContainer;
    [SerializeField]
    Transform popularContainer;
    [SerializeField]
    GameObject emojiObj;
    [SerializeField]
    GameObject checkMark;
    [SerializeField]
    Text coinsText;

    /// <summary>
    /// Read only when a button is clicked, so toggling it while the panel is open changes where
    /// later clicks go; SetIsForAll keeps checkMark matching it.
    /// </summary>
    bool isForAll;

    void InitScreen()
    {
        // Each build starts in single-receiver mode with the checkmark hidden.
        SetIsForAll(false);
        var emojiSprites = InGameManager.instance.emojiSprites;
        // Shows the first entry of the player's gamePoints as the coin balance.
        coinsText.text = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];

        for (int i = 0; i < emojiSprites.Length; i++)
        {
            // A copy local to the loop, so each click handler captures its own name rather than
            // the shared loop index.
            string emojiName = emojiSprites[i].name;
            var emojiElement = Instantiate(emojiObj, normalContainer);
            emojiElement.transform.Find("Emoji").GetComponent<Image>().sprite = emojiSprites[i];
            emojiElement.GetComponent<Image>().sprite = normalBg;
            emojiElement.GetComponent<Button>().onClick.AddListener(()=> 
            {
                OnSelectEmoji(emojiName);
                // Receivers are worked out on each click, not when the button is built, so the
                // current toggle state applies.
                foreach (int receiverId in GetReceiverIds())
                {
                    if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
                    {
                        SocketController.instance.SendChatMessage(receiverId, "", "", emojiName);
                    }
                    else
                    {
                        InGameManager.instance.SendOfflineChat(receiverId, "", "", emojiName);
                    }
                }
            });
        }

        // Uses the first six sprites of the same array and needs at least six of them, otherwise
        // emojiSprites[i] throws IndexOutOfRangeException.
        for (int i = 0; i < 6; i++)
        {
            string emojiName = emojiSprites[i].name;
            var emojiElement = Instantiate(emojiObj, popularContainer);
            emojiElement.transform.Find("Emoji").GetComponent<Image>().sprite = emojiSprites[i];
            emojiElement.GetComponent<Image>().sprite = popularBg;
            emojiElement.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnSelectEmoji(emojiName);
                foreach (int receiverId in GetReceiverIds())
                {
                    if (GlobalGameManager.instance.GetGameMode() != GameMode.OFFLINE)
                    {
                        SocketController.instance.SendChatMessage(receiverId, "", "", emojiName);
                    }
                    else
                    {
                        InGameManager.instance.SendOfflineChat(receiverId, "", "", emojiName);
                    }
                }
            });
        }
    }

    public void OnClickOnButton(string eventName)
    {
        if (eventName == "close")
        {
            InGameUiManager.instance.ToggleScreen(InGameScreens.Emoji, false);
        }
        else if (eventName == "forAll")
        {
            // Flips the mode. For example, off becomes on and the checkmark shows, so the next
            // emoji goes to every other player.
            SetIsForAll(!isForAll);
        }
        else
        {
            Debug.LogError("Unhandled event : " + eventName);
        }
    }

    void OnSelectEmoji(string emojiName)
    {
        Debug.Log("Emoji Selected :::  "+emojiName);
        InGameUiManager.instance.ToggleScreen(InGameScreens.Emoji, false);
    }

    int[] GetReceiverIds()
    {
        if (!isForAll)
        {
            // Single-receiver mode sends only to the id stored in InGameManager.emojiRecieverID.
            return new[] { InGameManager.instance.emojiRecieverID };
        }
        // Takes every player in the match except the local user. For example, user ids 3, 7 and 9
        // with USER_ID 7 give {3, 9}.
        return InGameManager.instance.GetMatchDetals().players.Select(p => p.GetPlayerData().userId).Where(id => id != GlobalGameManager.USER_ID).ToArray();
    }

    void SetIsForAll(bool value)
    {
        isForAll = value;
        checkMark.SetActive(isForAll);
    }

    // Start is called before the first frame update
    void Start()
    {
        InitScreen();
    }
}
