/*
 * Handles Facebook sign-in and the friends list. FacebookLogin asks for read permissions, and
 * FetchFBProfile then reads id, name and email from the Graph API. SendUserData posts these with
 * the device id to the server; on success it copies the returned profile into DataManager, swaps
 * the login window for the home screen and requests the friends list over the socket.
 * GetFriendsPlayingThisGame builds one list item per friend and marks the online ones using the
 * text last passed to SetActiveUsers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using Facebook.Unity;

namespace tp
{

    public class FacebookScript : MonoBehaviour
    {
        public static FacebookScript Instance;
        internal string userName;
        internal string email;
        internal string profilePic;
        internal string facebookId;
        public GameObject login_win, home_screen_win;

        public GameObject DialogProfilePic;

        public Image profileImageFb;
        public GameObject Friend, ListContainer;
        private PrivateTabel _privateTable;

        void Awake()
        {
            // The last instance to wake becomes the global one that other scripts reach.
            Instance = this;
        }
        #region Login / Logout
        public void FacebookLogin()
        {
            FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, result =>
            {
                // The callback result is not inspected; login state alone decides between fetching
                // the profile and showing the error message.
                if (FB.IsLoggedIn)
                {
                    FetchFBProfile();
                }
                else
                {
                    Login_Screen_Management.instance.ShowErrorMessage();
                }
            });
        }

        public void FacebookLogout()
        {
            FB.LogOut();
        }

        void FetchFBProfile()
        {
            FB.API("/me?fields=id,name,email", HttpMethod.GET, result =>
            {
                // The result dictionary is indexed directly, so all three keys must be present in
                // the response before SendUserData is started.
                facebookId = result.ResultDictionary["id"].ToString();
                userName = result.ResultDictionary["name"].ToString();
                email = result.ResultDictionary["email"].ToString();
                profilePic = GlobalGameManager.instance.GetFacebookImageURL(facebookId);
                StartCoroutine(SendUserData());
            });
        }
        #endregion

        #region Share
        public void FacebookShare()
        {
        }
        #endregion
        #region InviteFriends
        public void FacebookGameRequest()
        {
        }
        /// <summary>
        /// Holds raw text from SetActiveUsers that CreateFriend searches for friend ids; it is "0"
        /// until that method is called.
        /// </summary>
        private string activeUsers = "0";

        public void FacebookInvite()
        {
        
        }
        public void SetActiveUsers(string data)
        {
            activeUsers = data;
        }
        public void GetFriendsPlayingThisGame()
        {
            FB.API("/me/friends", HttpMethod.GET, result =>
            {
                // Expects the response's data entry to be a list of dictionaries, each with name
                // and id.
                foreach (Dictionary<string, object> friend in (List<object>)result.ResultDictionary["data"])
                {
                    CreateFriend(friend["name"].ToString(), friend["id"].ToString());
                }
            });
        }
        private void CreateFriend(string name, string id)
        {

            GameObject listItem = Instantiate(Friend);
            listItem.transform.SetParent(ListContainer.transform);
            // A substring test on the stored text: the item turns green if the id appears anywhere
            // in it, grey otherwise.
            if (activeUsers.Contains(id))
            {
                listItem.transform.Find("OnlineStatus").Find("Green").GetComponentInChildren<Image>().color = new Color(0, 1, 0, 1);
            }
            else
            {
                listItem.transform.Find("OnlineStatus").Find("Green").GetComponentInChildren<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
            listItem.transform.Find("ProfileName").GetComponentInChildren<Text>().text = name;
            // The lambda captures this call's id, so each item's Invite button invites its own
            // friend through PrivateTabel's shared instance.
            listItem.transform.Find("Invite").GetComponentInChildren<Button>().onClick.AddListener(() => PrivateTabel.Instance.OnInvitePress(id));
            listItem.transform.Find("Invite").Find("Id").GetComponentInChildren<Text>().text = id;
        }
        #endregion
        #region Profile
        IEnumerator SendUserData()
        {
            WWWForm form = new WWWForm();
            form.AddField("name", userName);
            form.AddField("email", email);
            form.AddField("facebookId", facebookId);
            form.AddField("profilePic", profilePic);
            form.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);

            print("forrm data :::::::::::" + form);
            print("Name :::::::::::" + userName);
            print("eamil :::::::::::" + email);
            print("facebookId :::::::::::" + facebookId);
            print("profilePic :::::::::::" + profilePic);
            UnityWebRequest www = UnityWebRequest.Post(TestSocketIO.myIp + "/api/auth/facebook", form);
            yield return www.SendWebRequest();
            // Only transport errors end here, with the request's error text; any response that
            // arrives is handled below, even if its body reports failure.
            if (www.error != null)
            {
                Debug.Log("Erro: " + www.error);
                Login_Screen_Management.instance.ShowErrorMessage(www.error);
            }
            else
            {
                Debug.Log("All OK" + form);

                // The body is parsed as RegisterData, and its success flag, not the HTTP result,
                // decides the outcome.
                RegisterData _data = JsonUtility.FromJson<RegisterData>(www.downloadHandler.text);

                // Set before success is checked, so it is stored even when the server rejects the
                // account.
                PlayerPrefs.SetInt("isFblogin", 1);
                if (_data.success)
                {
                    PlayerPrefs.SetInt("isLogin", 1);

                    // Copies the server's profile into DataManager, whose amount DealerChange
                    // later checks and lowers; the avatar is reset to 0 rather than taken from the
                    // response.
                    DataManager.Instance.registerData = _data;
                    DataManager.Instance.token = DataManager.Instance.registerData.token;
                    DataManager.Instance.userName = DataManager.Instance.registerData.data.name;
                    DataManager.Instance.userId = DataManager.Instance.registerData.data._id;
                    DataManager.Instance.avtarId = 0;
                    DataManager.Instance.totalGamesPlayed = DataManager.Instance.registerData.data.totalGamesPlayed;
                    DataManager.Instance.won = DataManager.Instance.registerData.data.won;
                    DataManager.Instance.loss = DataManager.Instance.registerData.data.loss;
                    DataManager.Instance.music = DataManager.Instance.registerData.data.music;
                    DataManager.Instance.sound = DataManager.Instance.registerData.data.sound;
                    DataManager.Instance.vibration = DataManager.Instance.registerData.data.vibration;
                    DataManager.Instance.amount = DataManager.Instance.registerData.data.amount;
                    login_win.SetActive(false);
                    home_screen_win.SetActive(true);
                    JSONObject jsonvals = new JSONObject();
                    // The token just stored is sent with a Bearer prefix to request the friends
                    // list over the socket.
                    jsonvals.AddField("token", "Bearer " + DataManager.Instance.token);

                    TestSocketIO.Instance.SendData("addFriendsList", jsonvals, "");
                    HomeScreenManager.instance.setHomeScreenValues();
                }
                else
                {
                    // A failed registration shows the server's error text and leaves the login
                    // window open.
                    Login_Screen_Management.instance.ShowErrorMessage(_data.error);
                    print("Register Error:::::::::::::::");
                }
            }
            print("Foem data:::::::::::" + form);
        }
        #endregion
    }
}
