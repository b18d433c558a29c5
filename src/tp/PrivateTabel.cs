/*
 * Handles the private-table flow. PrivateRoom_Buttons sends socket requests through TestSocketIO
 * to create, join, leave or start a room. The server's replies arrive at OnPrivateRoomCreate and
 * OnPrivateTableJoin, which hide the loading panel, store the room code and roomId, and fill the
 * seat slots. The code is kept in a private field and PlayerPrefs so invites and shares can
 * include it. JSONObject string values keep their quotes in ToString, so each one is trimmed of
 * double quotes before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public class PrivateTabel : MonoBehaviour
    {
        public GameObject Create_Room_win, Enter_room_win;

        public Text roomCode_txt,roompricetxt;
        public InputField roomCode_Input;
        public GameObject[] playerSprites;
        public Text[] playerName;
        public static PrivateTabel Instance;
        public GameObject ErrorMsgBox;
        public GameObject sharenow;
        public GameObject playbtn;
        public Button inviteButton;
        public Text errorTxt;

        string code = null;
        private void Awake()
        {
            // Clears myuid when the object wakes, so an id from an earlier session is not present
            // before a room is created.
            PlayerPrefs.SetString("myuid","");
            Instance = this;
        }
        public void OnPrivateRoomCreate(JSONObject data)
        {
            HomeScreenManager.instance.loadingpanel.SetActive(false);
            var roomCode = data.GetField("code");
            // Strips the surrounding quotes; for example "\"ABC\"" becomes ABC.
            code = roomCode.ToString().Trim(new char[] { '\"' });
            roomCode_txt.text = code;
            print(code);
            PlayerPrefs.SetString("code",code);

            // Re-parses liveRooms and its users from text. users is an object keyed by user id.
            var liveRooms = new JSONObject(data.GetField("liveRooms").ToString());
            var users = new JSONObject(liveRooms.GetField("users").ToString());
            // Takes the first key of users as this player's id. An empty users object makes
            // keys[0] throw.
            string userId = users.keys[0].ToString().Trim(new char[] { '\"' });
            PlayerPrefs.SetString("myuid", userId);
            var roomId = users.GetField(userId).GetField("roomId").ToString().Trim(new char[] { '\"' });
            print(roomId);
            DataManager.Instance.roomId = roomId;
            Debug.Log("Everything Working Fine");


            // After creating a room, the share button shows and the play button stays hidden.
            Create_Room_win.SetActive(true);
            sharenow.SetActive(true);
            playbtn.SetActive(false);
        }

        /// <summary>
        /// id is sent as facebookId. The room price is parsed from its label, and float.Parse
        /// throws a FormatException if that text is not numeric.
        /// </summary>
        public void OnInvitePress(string id)
        {
            JSONObject invite = new JSONObject();
            invite.AddField("name", DataManager.Instance.userName);
            invite.AddField("roomId", code);
            invite.AddField("roomPrice",float.Parse(roompricetxt.text));
            invite.AddField("facebookId", id);
            TestSocketIO.Instance.SendData("invitePrivateTable", invite,"");
        }

        public void OnPrivateTableJoin(JSONObject data)
        {
            HomeScreenManager.instance.loadingpanel.SetActive(false);
            // The reply's users field holds the room object, which has the code and a nested users
            // map.
            var liveRoom = new JSONObject(data.GetField("users").ToString());
            var roomCode = liveRoom.GetField("code");
            roomCode_txt.text = roomCode.ToString().Trim(new char[] { '\"' });
            var dotUserId = data.GetField("userId");
            var hostId = dotUserId.ToString().Trim(new char[] { '\"' });
            var users = new JSONObject(liveRoom.GetField("users").ToString());
            Create_Room_win.SetActive(true);
            // Only the host, whose id comes in the reply's userId field, gets the play button.
            playbtn.SetActive(hostId == DataManager.Instance.userId);
            bool meSeated = false;
            // Clears every slot first, so players no longer in the room disappear from the table.
            for (int i = 0; i < playerName.Length; i++)
            {
                playerSprites[i].GetComponent<Image>().sprite = null;
                playerName[i].GetComponent<Text>().text = "";
            }
            // The local player always takes slot 0. Others before the local player in key order
            // shift one slot right (i+1); those after keep slot i, since the local player's own
            // index is taken over by slot 0. For keys [A, me, B]: A goes to 1, me to 0, B to 2.
            // The user count must not exceed the slot count.
            for (int i = 0; i < users.keys.Count; i++)
            {
                string userId = users.keys[i].ToString().Trim(new char[] { '\"' });
                if (hostId != DataManager.Instance.userId)
                {
                    sharenow.SetActive(false);
                    playbtn.SetActive(false);
                }
                string name = users.GetField(userId).GetField("name").ToString().Trim(new char[] { '\"' }); ;
                var avtarIdText = users.GetField(userId).GetField("avtarId").ToString().Trim(new char[] { '\"' });
                // Convert.ToInt32 throws on non-numeric text. Avatar ids are 1-based, so id 1 maps
                // to avtarSprite[0].
                var avtarId = Convert.ToInt32(avtarIdText);
                var rId = users.GetField(userId).GetField("roomId").ToString().Trim(new char[] { '\"' });
                // Overwritten for every user, so it ends holding the last user's roomId.
                DataManager.Instance.roomId = rId;

                if (userId == DataManager.Instance.userId)
                {
                    meSeated = true;
                    playerSprites[0].GetComponent<Image>().sprite = HomeScreenManager.instance.avtarSprite[avtarId - 1];
                    playerName[0].GetComponent<Text>().text = name;
                }
                else if (meSeated)
                {
                    playerSprites[i].GetComponent<Image>().sprite = HomeScreenManager.instance.avtarSprite[avtarId - 1];
                    playerName[i].GetComponent<Text>().text = name;
                }
                else
                {
                    playerSprites[i + 1].GetComponent<Image>().sprite = HomeScreenManager.instance.avtarSprite[avtarId - 1];
                    playerName[i + 1].GetComponent<Text>().text = name;
                }
                Enter_room_win.SetActive(false);
            }
        }

        /// <summary>
        /// i picks the action. 1 creates a room, 2 leaves, 3 and 4 open and close the enter-code
        /// window, and 5 starts the game. 6 shares and 7 joins by code, both handled after the
        /// switch.
        /// </summary>
        public void PrivateRoom_Buttons(int i)
        {
            switch (i)
            {
                case 1:
                    print("hii1");
                    // Creation is allowed only if the entry fee at the current bet index is at
                    // most the balance. For example, a fee of 500 with an amount of 499 shows "Not
                    // Enough Coin".
                    if (HomeScreenManager.instance.entryFee[BetCoin.Instance.betIndex] <= DataManager.Instance.amount)
                    {
                        print("hii");
                        HomeScreenManager.instance.loadingpanel.SetActive(true);
                        JSONObject createRoom = new JSONObject();
                        createRoom.AddField("token", "Bearer " + DataManager.Instance.token);
                        createRoom.AddField("roomPrice", float.Parse(roompricetxt.text));
                        TestSocketIO.Instance.SendData("inviteFriend", createRoom,"");
                    }
                    else
                    {
                        print("hii3");
                        // Hides the home screen's error window before showing this panel's own
                        // error box, so only one is visible.
                        HomeScreenManager.instance.error_win.SetActive(false);
                        errorTxt.text = "Not Enough Coin";
                        ErrorMsgBox.SetActive(true);
                    }
                    break;

                case 2:
                    // The window closes at once, without waiting for any reply to leaveRoom.
                    Create_Room_win.SetActive(false);
                    JSONObject leave = new JSONObject();
                    leave.AddField("userId", DataManager.Instance.userId);
                    leave.AddField("roomId", DataManager.Instance.roomId);
                    TestSocketIO.Instance.SendData("leaveRoom", leave,"1234");
                    break;

                case 3:
                    Enter_room_win.SetActive(true);
                    break;

                case 4:
                    Enter_room_win.SetActive(false);
                    break;

                case 5:
                    HomeScreenManager.instance.loadingpanel.SetActive(true);
                    JSONObject play = new JSONObject();
                    play.AddField("token", DataManager.Instance.token );
                    play.AddField("roomId",DataManager.Instance.roomId );
                    TestSocketIO.Instance.SendData("playPrivateTable", play,"");
                    break;
            }
            if (i == 6)
            {

                ShareText();
            }
            if (i == 7)
            {
                // Only emptiness is checked here. Whether the code matches a room is left to the
                // server's reply.
                if(roomCode_Input.text!="")
                {
                    HomeScreenManager.instance.loadingpanel.SetActive(true);
                    JSONObject join = new JSONObject();
                    join.AddField("token", "Bearer " + DataManager.Instance.token);
                    join.AddField("code", roomCode_Input.text);
                    TestSocketIO.Instance.SendData("joinFriend", join,"");
                }
                else
                {
                    errorTxt.text = "Please Enter Valid Room Code";
                    ErrorMsgBox.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Also hides the loading panel, so a failed request does not leave it covering the screen.
        /// </summary>
        public void showErr(string message)
        {
            HomeScreenManager.instance.loadingpanel.SetActive(false);
            errorTxt.text = message ;
            ErrorMsgBox.SetActive(true);
        }
        void ShareText()
        {
            StartCoroutine(ShareTextInAnroid());
        }
        public IEnumerator ShareTextInAnroid()
        {
            string subject = "I challenge you to beat my high score in Teen Patti";
            string body = "I challenge you to beat my high score in Teen Patti. \n Room Code= " +roomCode_txt.text+ "\n\nhttp://download.example/game.apk";
            // In the editor the Android Java calls are unavailable, so nothing is shared, but the
            // coroutine still yields once.
            if (!Application.isEditor)
            {
                //create the Intent object
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                 AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

                //call setAction setting the send action up
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

                //set the type
                intentObject.Call<AndroidJavaObject>("setType", "text/plain");

                //add data to the intent, ie, the body and subject
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);


                //get the current activity
                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

                //start the activity by sending the intent data
                AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your high score");
                currentActivity.Call("startActivity", jChooser);
            }

           yield return null;
        }
    }
}
