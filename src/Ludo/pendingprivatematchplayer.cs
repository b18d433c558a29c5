/*
 * Builds the list of open private tables from SocketController's pendingprivatematchplayers and
 * lets the player ask to join one. Start and Filter_list both pass a list to SpawnHistoryData_. It
 * clears leadreBoardContainer, spawns a row for each entry in each table's players1, wires each
 * row's button to send_request_btn, and then replaces the loading screen with PlayWithFriends.
 * send_request_btn packs the row's table and the local player's details into a
 * sendjoinRequest_data and hands it to SocketController.Send_joinRequiest_to_join. The
 * serializable classes at the end hold the table, player and request data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using UnityEngine.EventSystems;

namespace Ludo
{
    public class pendingprivatematchplayer : MonoBehaviour
    {
        public GameObject playerPrefab, Message_box;
        public Transform leadreBoardContainer;
        // Start is called before the first frame update
        void Start()
        {
            Debug.Log("socket controller " + SocketController.instance);
            Debug.Log("socket controller data = " + SocketController.instance.pendingprivatematchplayers);
            SpawnHistoryData_(SocketController.instance.pendingprivatematchplayers);
        }

        void SpawnHistoryData_(List<pending_private_room_data> tables)
        {
            // Destroy only takes effect at the end of the frame, so walking the container's
            // children while destroying them skips none of them. The old rows stay in the
            // hierarchy for the rest of this frame.
            foreach (Transform child in leadreBoardContainer)
            {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < tables.Count; i++)
            {
                // A table gets one row per entry in players1, so a table with two listed players
                // appears twice, and a table with an empty players1 shows nothing.
                for (int j = 0; j < tables[i].players1.Count; j++)
                {
                    var player = tables[i].players1[j];
                    var row = Instantiate(playerPrefab, leadreBoardContainer);
                    row.transform.Find("no").GetComponent<Text>().text = player.userName.ToString();

                    row.transform.Find("bootamt").GetComponent<Text>().text = tables[i].matchValue.ToString();

                    // The shown prize is the total pot minus the admin commission percentage. With
                    // matchValue 10, matchPlayers 4 and adminCommision 10, the pot is 40 and the
                    // cut is 40*10/100 = 4, so the row shows 36.
                    row.transform.Find("winamt").GetComponent<Text>().text = (tables[i].matchValue * tables[i].matchPlayers - ((tables[i].matchValue * tables[i].matchPlayers) * tables[i].adminCommision) / 100).ToString();
                    row.transform.Find("players").GetComponent<Text>().text = tables[i].matchPlayers.ToString();
                    // The table id is copied into a local because the lambda would otherwise
                    // capture the shared loop variable i and read its final value when clicked.
                    // player is declared inside the loop, so each row's closure keeps its own
                    // player.
                    var tableId = tables[i].tableId;

                    // The last argument, passed as reciver_socket_id, is the listed player's
                    // socketId, where the server delivers the request.
                    row.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => send_request_btn(tableId, SocketController.instance.socket_id, GlobalGameManager.instance.GetPlayerPersonalDetails().userId, GlobalGameManager.instance.GetPlayerPersonalDetails().userName, player.socketId));
                }

            }

            // Runs after every rebuild, including the ones started by Filter_list.
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.LoadingScreen);
            InGameUiManager.instance.ShowScreen(InGameScreens.PlayWithFriends);
        }
        /// <summary>
        /// called when user click on play button 
        /// </summary>
        /// <param name="tableIdTOJoin">When user is joing a private game</param>
        /// <param name="sender_socket_id">sender Socket Id</param>
        /// <param name="senderUserId">sender user id = user id</param>
        /// <param name="sender_username">user name</param>
        /// <param name="reciver_socket_id">player socket is reciver socket id</param>
        public void send_request_btn(float tableIdTOJoin, string sender_socket_id, string senderUserId, string sender_username, string reciver_socket_id)
        {
            // The clicked button's label acts as a one-shot guard. The first click changes "Play"
            // to "Connecting" and sends the request. Any later click on that row, whose label no
            // longer contains "Play", opens Message_box instead.
            if (EventSystem.current.currentSelectedGameObject.transform.Find("Text").GetComponent<Text>().text.Contains("Play"))
            {
                EventSystem.current.currentSelectedGameObject.transform.Find("Text").GetComponent<Text>().text = "Connecting";
                Debug.Log("send request button click = " + tableIdTOJoin + "   " + senderUserId + "   " + sender_socket_id + "   " + sender_username + "   " + reciver_socket_id);
                // Convert.ToInt32 rounds the float table id and parses the string user id; a
                // non-numeric senderUserId throws a FormatException here.
                SocketController.instance.Send_joinRequiest_to_join(new sendjoinRequest_data
                {
                    tableIdTOJoin = Convert.ToInt32(tableIdTOJoin),
                    senderSocketId = sender_socket_id,
                    receiverSocketId = reciver_socket_id,
                    senderUserName = sender_username,
                    senderUserId = Convert.ToInt32(senderUserId)
                });
            }
            else
            {
                Message_box.SetActive(true);
            }
        }

        /// <summary>
        /// Each option starts again from the full pendingprivatematchplayers list, so filters and
        /// sorts do not combine. For example, choosing "lth" after "2p" shows every table again,
        /// ordered by ascending matchValue. An unknown type leaves the shown list unchanged.
        /// </summary>
        public void Filter_list(string type)
        {
            if (type == "2p")
            {
                SpawnHistoryData_(SocketController.instance.pendingprivatematchplayers.Where(x => x.matchPlayers == 2).ToList());
            }
            else if (type == "4p")
            {
                SpawnHistoryData_(SocketController.instance.pendingprivatematchplayers.Where(x => x.matchPlayers == 4).ToList());
            }
            else if (type == "lth")
            {
                SpawnHistoryData_(SocketController.instance.pendingprivatematchplayers.OrderBy(x => x.matchValue).ToList());
            }
            else if (type == "htl")
            {
                SpawnHistoryData_(SocketController.instance.pendingprivatematchplayers.OrderByDescending(x => x.matchValue).ToList());
            }
        }

        public void OnClickOnButton(string eventName)
        {
            if (SoundManager.instance != null)
            {
                SoundManager.instance.PlaySound(Sounds.Click);
            }
            // Only "back" does anything beyond the click sound. The filter and sort names are
            // listed so they do not reach the error log, while the actual filtering runs through
            // Filter_list.
            switch (eventName)
            {
                case "back":
                    InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                    break;

                case "lth":
                    break;
                case "htl":
                    break;
                case "2p":
                    break;
                case "4p":
                    break;



                default:
                    Debug.LogError("UnHandlled Event found in MainHandller = " + eventName);
                    break;
            }
        }
    }
    /// <summary>
    /// Table entry as received from the server. All numeric fields are floats, and only players1
    /// feeds the rows built above.
    /// </summary>
    [Serializable]
    public class pending_private_room_data
    {
        public float tableId, roomId, matchPlayers, adminCommision, matchValue;
        public List<pending_player_data> players1;
        public List<pending_player_data> players;
    }
    [Serializable]
    public class pending_player_data
    {
        public string userName, image;
        public float userId;
        public string socketId;
    }
    /// <summary>
    /// Join request payload; its int fields are filled by Convert.ToInt32 in send_request_btn.
    /// </summary>
    public class sendjoinRequest_data
    {
        public int tableIdTOJoin;
        public int senderUserId;
        public string senderUserName;
        public string senderSocketId;
        public string receiverSocketId;
    }
    public class onapporuve_success
    {
        public string tableId;
    }
}
