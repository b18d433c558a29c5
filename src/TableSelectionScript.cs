/*
 * Builds the room list. On Start it posts an empty JSON object asking for rummy rooms, and each
 * entry in the reply's result array becomes one button. Pressing a button stores that room and
 * loads the in-game scene.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class TableSelectionScript : MonoBehaviour
{
    public Transform container;
    public GameObject roomPrefab;

    void Start()
    {
        WebServices.instance.SendRequest(RequestType.GetRummyRooms, "{}", true, true, OnServerResponseFound);
    }

    public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
    {
        // A network or HTTP error, or an empty body, leaves the list empty and adds no buttons.
        if (errorMessage.Length > 0 || serverResponse.Length <= 0)
        {
            Debug.LogError("Rooms not found.");
            return;
        }

        JsonData data = JsonMapper.ToObject(serverResponse);
        for (int i = 0; i < data["result"].Count; i++)
        {
            // Each element is written back to JSON text so that JsonUtility can fill a RoomData
            // from it.
            AddRoom(JsonUtility.FromJson<RoomData>(data["result"][i].ToJson()));
        }
    }

    void AddRoom(RoomData room)
    {
        GameObject roomButton = Instantiate(roomPrefab, container);
        roomButton.name = room.roomId;
        roomButton.transform.Find("Text").GetComponent<Text>().text = room.gameType + "  " + room.playersCount + " players  " + room.values;
        // The lambda captures this call's room, so each button keeps its own room.
        roomButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.instance.PlayClickSound();
            GlobalGameManager.instance.SetRoomData(room);
            GlobalGameManager.instance.LoadScene(GameScenes.InGame);
        });
    }
}
