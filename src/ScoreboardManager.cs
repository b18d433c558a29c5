/*
 * Asks the socket for the last round results on Start. Init clears the old rows and builds one row
 * per player from data[0], showing name, round points and total.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardManager : MonoBehaviour
{
    public static ScoreboardManager instance;
    public Transform scoreContainer;
    public GameObject scoreRowPrefab;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        SocketController.instance.RequestForLastRoundResult();
    }

    public void Init(string serverResponse)
    {
        // Old rows are removed before the new ones are added.
        for (int i = 0; i < scoreContainer.childCount; i++)
        {
            Destroy(scoreContainer.GetChild(i).gameObject);
        }

        JsonData data = JsonMapper.ToObject(serverResponse);
        for (int i = 0; i < data[0].Count; i++)
        {
            Transform row = Instantiate(scoreRowPrefab, scoreContainer).transform;
            string roundPoints = "";
            for (int j = 0; j < data[0][i]["roundPoints"].Count; j++)
            {
                // Round points are joined with " | ", so [10, 0, 25] gives "10 | 0 | 25".
                roundPoints += (j > 0 ? " | " : "") + data[0][i]["roundPoints"][j];
            }
            row.Find("Name").GetComponent<Text>().text = data[0][i]["userName"].ToString();
            row.Find("Rounds").GetComponent<Text>().text = roundPoints;
            row.Find("Total").GetComponent<Text>().text = data[0][i]["totalPoints"].ToString();
        }
    }
}
