/*
 * Builds the result table with one row per player from a JSON array nested inside an outer array:
 * name, result label, points, total, amount and card images. Online, ShowWinnersDetails receives
 * server responses. Offline, Start builds the same JSON shape from InGameManager's players and
 * starts a one-second countdown that feeds OnNextMatchCountDownFound.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ResultScreenManager : MonoBehaviour
{
    public static ResultScreenManager SharedInstance;
    public Text headingText, timerText;
    public Transform container;
    public GameObject resultRowPrefab, cardPrefab;
    string lastServerResponse = "";
    /// <summary>
    /// Starts at RESULT_SCREEN_TIMER_LIMIT and is read and decremented only by the offline
    /// countdown.
    /// </summary>
    int remainingTime = GameConstants.RESULT_SCREEN_TIMER_LIMIT;

    private void Awake()
    {
        SharedInstance = this;
    }

    private void Start()
    {
        if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE)
        {
            ShowOfflineResults();
            InvokeRepeating("UpdateOfflineCountDown", 0f, 1f);
        }
    }

    void ShowOfflineResults()
    {
        InGameManager game = InGameManager.instance;
        List<Player> players = game.GetMatchDetals().players;
        // The local player's points come from the submitted cards; every other player's points
        // come from the best calculated hand.
        int[] points = players.Select(p => p == game.GetMyPlayerObject() ? game.GetSubmitedCardsPoint() : p.GetBestCardCalculatedPoint()).ToArray();
        // The player whose turn is current is taken as the one who made the show.
        int shower = players.FindIndex(p => p.GetPlayerData().userId == game.GetCurrentTurn());
        // A show worth zero or less wins. Otherwise the other player with the lowest points wins,
        // with the earlier index winning ties, and the shower is marked wrongShow. For example,
        // points 20, 5, 30 with shower 0 make player 1 the winner.
        int winner = points[shower] <= 0 ? shower : Enumerable.Range(0, players.Count).Where(i => i != shower).OrderBy(i => points[i]).First();
        // Wrapped in an outer array so the rows sit at data[0], the shape ShowWinnersDetails
        // reads; the winner's game and total points are shown as 0.
        ShowWinnersDetails(JsonMapper.ToJson(new[] { players.Select((p, i) => new
        {
            name = p.GetPlayerData().userName,
            isWinner = i == winner,
            cardGroup = new { result = i == shower && i != winner ? "wrongShow" : "" },
            gamePoints = i == winner ? 0 : points[i],
            totalPoints = i == winner ? 0 : points[i],
            winningAmount = 0,
            cards = p.GetCards().Select(c => c.GetCardData().serverCardObject).ToArray()
        }).ToArray() }));
    }

    /// <summary>
    /// Ticks once a second from the limit down. On the tick where remainingTime is 0, the repeat is
    /// cancelled but "[0]" is still sent.
    /// </summary>
    void UpdateOfflineCountDown()
    {
        if (remainingTime <= 0)
        {
            CancelInvoke("UpdateOfflineCountDown");
        }
        // The value is wrapped in brackets as a JSON array and decremented after it is sent.
        InGameManager.instance.OnNextMatchCountDownFound("[" + remainingTime-- + "]", true);
    }

    public void OnClickOnRematch()
    {
        InGameManager.instance.isClickedOnRematched = true;
    }

    public void ShowTime(string timeToShow, bool isGameOver, int remainingTime)
    {
        headingText.text = isGameOver ? "Game Over" : "Result";
        // The timer text is blank once no time remains.
        timerText.text = remainingTime > 0 ? timeToShow : "";
    }

    public void ShowWinnersDetails(string serverResponse)
    {
        // An identical response is ignored, so repeated broadcasts do not rebuild the rows.
        if (serverResponse == lastServerResponse)
        {
            return;
        }
        lastServerResponse = serverResponse;

        // Destroy is deferred to the end of the frame, so looping on childCount still reaches
        // every old row.
        for (int i = 0; i < container.childCount; i++)
        {
            Destroy(container.GetChild(i).gameObject);
        }

        JsonData data = JsonMapper.ToObject(serverResponse);
        for (int i = 0; i < data[0].Count; i++)
        {
            Transform row = Instantiate(resultRowPrefab, container).transform;
            row.Find("Name").GetComponent<Text>().text = data[0][i]["name"].ToString();
            row.Find("Result").GetComponent<Text>().text = GetResultText(data[0][i]);
            row.Find("Points").GetComponent<Text>().text = data[0][i]["gamePoints"].ToString();
            row.Find("Total").GetComponent<Text>().text = data[0][i]["totalPoints"].ToString();
            row.Find("Amount").GetComponent<Text>().text = data[0][i]["winningAmount"].ToString();
            for (int j = 0; j < data[0][i]["cards"].Count; j++)
            {
                // Each card is rebuilt from its title and type strings only, which is enough to
                // look up its sprite.
                CardData cardData = new CardData
                {
                    cardNumber = CardsManager.GetCardNumber(data[0][i]["cards"][j]["cardTitle"].ToString()),
                    cardIcon = CardsManager.GetCardIcon(data[0][i]["cards"][j]["cardType"].ToString())
                };
                Instantiate(cardPrefab, row.Find("Cards")).GetComponent<Image>().sprite = CardsManager.GetCardSprite(cardData);
            }
        }
    }

    /// <summary>
    /// isWinner must be JSON true. cardGroup is read only when it is an object, and any result
    /// other than drop or wrongShow shows as Lost.
    /// </summary>
    string GetResultText(JsonData playerResult)
    {
        if (playerResult["isWinner"].Equals(true))
        {
            return "Winner";
        }
        if (playerResult["cardGroup"].IsObject)
        {
            if (playerResult["cardGroup"]["result"].ToString() == "drop")
            {
                return "Drop";
            }
            if (playerResult["cardGroup"]["result"].ToString() == "wrongShow")
            {
                return "Wrong Show";
            }
        }
        return "Lost";
    }
}
