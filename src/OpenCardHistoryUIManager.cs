/*
 * Controls a panel of discarded cards. Start requests the data through SocketController.
 * OnServerResponseFound clears the rows and builds one row per player, named after the player and
 * filled with a card image for each discarded card. ClosePanel asks InGameUiManager to remove the
 * panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class OpenCardHistoryUIManager : MonoBehaviour
{
    public static OpenCardHistoryUIManager instance;
    public Transform container;
    public GameObject playerHistoryPrefab, cardPrefab;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        SocketController.instance.SendDiscardedCardDataRequest();
    }

    public void OnServerResponseFound(string serverResponse)
    {
        // Destroy is deferred to the end of the frame, so children are not removed during this
        // index loop and every row gets destroyed.
        for (int i = 0; i < container.childCount; i++)
        {
            Destroy(container.GetChild(i).gameObject);
        }

        JsonData data = JsonMapper.ToObject(serverResponse);
        // The reply is a JSON array whose first element lists the players. Each player has
        // userName and a disCards array of cardTitle and cardType entries.
        for (int i = 0; i < data[0].Count; i++)
        {
            Transform playerHistory = Instantiate(playerHistoryPrefab, container).transform;
            playerHistory.Find("Name").GetComponent<Text>().text = data[0][i]["userName"].ToString();
            for (int j = 0; j < data[0][i]["disCards"].Count; j++)
            {
                // The title and type strings are turned into a number and an icon, which
                // CardsManager combines into a sprite.
                CardData cardData = new CardData
                {
                    cardNumber = CardsManager.GetCardNumber(data[0][i]["disCards"][j]["cardTitle"].ToString()),
                    cardIcon = CardsManager.GetCardIcon(data[0][i]["disCards"][j]["cardType"].ToString())
                };
                // Each card image goes under the row's "Cards" child; a row prefab without
                // children named "Name" and "Cards" makes Find return null.
                Instantiate(cardPrefab, playerHistory.Find("Cards")).GetComponent<Image>().sprite = CardsManager.GetCardSprite(cardData);
            }
        }
    }

    public void ClosePanel()
    {
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.OpenCardHistory);
    }
}
