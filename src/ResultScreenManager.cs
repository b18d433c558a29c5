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

    private void Awake()
    {
        SharedInstance = this;
    }

    public void OnClickOnRematch()
    {
        InGameManager.instance.isClickedOnRematched = true;
    }

    public void ShowTime(string timeToShow, bool isGameOver, int remainingTime)
    {
        headingText.text = isGameOver ? "Game Over" : "Result";
        timerText.text = remainingTime > 0 ? timeToShow : "";
    }

    public void ShowWinnersDetails(string serverResponse)
    {
        if (serverResponse == lastServerResponse)
        {
            return;
        }
        lastServerResponse = serverResponse;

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
                CardData cardData = new CardData
                {
                    cardNumber = CardsManager.GetCardNumber(data[0][i]["cards"][j]["cardTitle"].ToString()),
                    cardIcon = CardsManager.GetCardIcon(data[0][i]["cards"][j]["cardType"].ToString())
                };
                Instantiate(cardPrefab, row.Find("Cards")).GetComponent<Image>().sprite = CardsManager.GetCardSprite(cardData);
            }
        }
    }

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
