/*
 * Shows the signed-in player's stats from DataManager each time the profile opens and lets the
 * player pick an avatar or change the password. Picking an avatar updates the images and
 * DataManager at once. A PUT request then sends the current settings and, on success, copies the
 * server's reply back into DataManager. Changing the password validates three fields, collecting
 * every message into err, then sends a PUT with the bearer token. err must be cleared through
 * closeErrorPanel before a later attempt can pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public class ProfileUpdate : MonoBehaviour
    { 
        public Text username, totalAmount,lostAmount,winAmount;

        public Text totalgame;
        public Text wingame;
        public Text lostgame;

        public InputField oldpass_txt, newpass_txt, confirm_txt;
        public GameObject avtarPanel,changepassPanel,EditPanel;
        public Image profileImg;
        public Sprite[] profileSprites;

        public static ProfileUpdate instance;
        public GameObject ErrorMsg;
        public Text errorMsg;

        public GameObject HistoryPanel;

        /// <summary>
        /// 1 shows the history panel; any other value hides it.
        /// </summary>
        public void HistorybtnClick(int i)
        {
            if(i==1)
            {

                HistoryPanel.SetActive(true);
            }
            else
            {

                HistoryPanel.SetActive(false);
            }
        }
        /// <summary>
        /// Runs on every enable, so the stats refresh after DataManager changes, and the view
        /// always reopens on the avatar tab.
        /// </summary>
        private void OnEnable()
        {
            ProfileSetData();
            avtarPanel.SetActive(true);
            changepassPanel.SetActive(false);
        }
        private void Awake()
        {
            instance = this;
            avtarPanel.SetActive(true);
            changepassPanel.SetActive(false);
        }
        public void ProfileSetData()
        {
            // Formatted with two decimals; for example, 1234.5 shows as "1234.50".
            totalAmount.text = DataManager.Instance.amount.ToString("0.00");
            // These labels show the loss and won counts, the same values as lostgame and wingame.
            lostAmount.text =DataManager.Instance.loss.ToString();
            winAmount.text = DataManager.Instance.won.ToString();

            totalgame.text = DataManager.Instance.totalGamesPlayed.ToString();
            wingame.text = DataManager.Instance.won.ToString();
            lostgame.text = DataManager.Instance.loss.ToString();
            username.text = DataManager.Instance.userName.ToString();
           
            // Avatar ids are 1-based, and values below 1 clamp to the first sprite: 0 gives index
            // 0, 3 gives index 2. An id above the sprite count throws IndexOutOfRangeException.
            profileImg.sprite=profileSprites[Mathf.Max(DataManager.Instance.avtarId, 1) - 1];
        }

        public void EditPanelChange(int i)
        {
            switch (i)
            {
                case 1:
                    EditPanel.SetActive(true);
                    break;

                case 2:
                    EditPanel.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Persists across calls. After a failed validation it stays non-empty, so every later
        /// UpdateData shows the error panel again until closeErrorPanel resets it.
        /// </summary>
        public string err = "";
        public void UpdateData()
        {
            // The first message is added without a newline and later ones with a leading newline,
            // so the panel text never starts with a blank line.
            if(oldpass_txt.text=="")
            {
                if(err!="")
                {
                    err += "\nEnter your old password";
                }
                else
                    err += "Enter your old password";
            }
            else
            {
                // Shorter than 6 characters is rejected; exactly 6 passes. The same rule is
                // applied to the new and confirm fields.
                if(oldpass_txt.text.Length<6)
                {
                    if (err != "")
                    {
                        err += "\nOld password must be 6 character";
                    }
                    else
                        err += "Old password must be 6 character";
                }
            }
            if (newpass_txt.text == "")
            {
                if (err != "")
                {
                    err += "\nEnter your New password";
                }
                else
                    err += "Enter your New password";
            }
            else
            {
                if (newpass_txt.text.Length < 6)
                {
                    if (err != "")
                    {
                        err += "\nNew password must be 6 character";
                    }
                    else
                        err += "New password must be 6 character";
                }
            }
            if (confirm_txt.text == "")
            {
                if (err != "")
                {
                    err += "\nEnter your confirm password";
                }
                else
                    err += "Enter your confirm password";
            }
            else
            {
                if (confirm_txt.text.Length < 6)
                {
                    if (err != "")
                    {
                        err += "\nConfirm password must be 6 character";
                    }
                    else
                        err += "Confirm password must be 6 character";
                }
                
            }
            // Compared even when a field is empty, so an empty confirm with a filled new password
            // adds both messages.
            if(newpass_txt.text!=confirm_txt.text)
            {
                if (err != "")
                {
                    err += "\nPassword and Confirm password must be same";
                }
                else
                    err += "Password and Confirm password must be same";
            }
            // Only the passing path starts the request, and err is already empty there.
            if (err == "")
            {
                StartCoroutine(OnchangePassword());
            }
            else
            {
                ErrorMsg.SetActive(true);
                errorMsg.text = err;
            }
        }
        public void closeErrorPanel()
        {
            err = "";
            errorMsg.text = "";
            ErrorMsg.SetActive(false);
        }
        public IEnumerator OnchangePassword()
        {
            WWWForm form = new WWWForm();
            form.AddField("currentPassword", oldpass_txt.text);
            form.AddField("newPassword", newpass_txt.text);
            // Post builds a URL-encoded form body. Switching the method to PUT below keeps that
            // body, and the bearer header carries the token.
            using (var w = UnityEngine.Networking.UnityWebRequest.Post( TestSocketIO.myIp + "/api/auth/updatepassword", form))
            {
                w.SetRequestHeader("Authorization", "Bearer "+DataManager.Instance.token);
                w.method = "PUT";
                yield return w.SendWebRequest();
                // error covers network failures and HTTP error statuses. On success, only the edit
                // panel is hidden and the body logged; DataManager is not touched.
                if (w.error != null)
                {
                    Debug.Log("Erro1111111: " + w.error);
                    ErrorMsg.SetActive(true);
                    errorMsg.text = w.error;
                }
                else
                {
                    EditPanel.SetActive(false);
                    Debug.Log("Text: " + w.downloadHandler.text);
                }
            }
        }
        /// <summary>
        /// Sends the name, music, sound, vibration and avtarId currently in DataManager, so callers
        /// set avtarId before starting it.
        /// </summary>
        public IEnumerator OnAvtarChange()
        {
            print("Avatr change:::::::::");
            WWWForm form = new WWWForm();
            form.AddField("name", DataManager.Instance.userName);
            form.AddField("music",DataManager.Instance.music);
            form.AddField("sound", DataManager.Instance.sound);
            form.AddField("avtarId", DataManager.Instance.avtarId);
            form.AddField("vibration", DataManager.Instance.vibration);
            using (var w = UnityEngine.Networking.UnityWebRequest.Post( TestSocketIO.myIp + "/api/auth/updatedetails", form))
            {
                w.SetRequestHeader("Authorization", "Bearer " + DataManager.Instance.token);
                w.method = "PUT";
                print("999999999999999" + w.uri + "   " + form.data + ":::::::::::::" + w.error);
                yield return w.SendWebRequest();
                print("Request Send:::::::::::::");
                if (w.error != null)
                {
                    Debug.Log("Erro1111111: " + w.error);
                }
                else
                {
                    Debug.Log("All OK" + form);
                    Debug.Log("Text: " + w.downloadHandler.text);
                    RegisterData responseData = JsonUtility.FromJson<RegisterData>(w.downloadHandler.text);
                    // Copies back everything except token and userId, which keep their current
                    // values.
                    if (responseData.success)
                    {
                        DataManager.Instance.registerData = responseData;
                        DataManager.Instance.userName = DataManager.Instance.registerData.data.name;
                        DataManager.Instance.avtarId = DataManager.Instance.registerData.data.avtarId;
                        DataManager.Instance.totalGamesPlayed = DataManager.Instance.registerData.data.totalGamesPlayed;
                        DataManager.Instance.won = DataManager.Instance.registerData.data.won;
                        DataManager.Instance.loss = DataManager.Instance.registerData.data.loss;
                        DataManager.Instance.music = DataManager.Instance.registerData.data.music;
                        DataManager.Instance.sound = DataManager.Instance.registerData.data.sound;
                        DataManager.Instance.vibration = DataManager.Instance.registerData.data.vibration;
                        DataManager.Instance.amount = DataManager.Instance.registerData.data.amount;
                    }
                    else
                    {
                        print("Register Error:::::::::::::::");
                    }
                         
                }
            }
        }
        /// <summary>
        /// i is a 1-based avatar id; i=2 selects profileSprites[1]. Both images change before the
        /// request, so they show the new avatar even if the request fails.
        /// </summary>
        public void ChnageAvtarButtons(int i)
        {
            profileImg.sprite = profileSprites[i-1];
            HomeScreenManager.instance.profileImg.sprite = profileSprites[i - 1];
            DataManager.Instance.avtarId = i;
            EditPanel.SetActive(false);
            StartCoroutine(OnAvtarChange());
        }
        /// <summary>
        /// 1 shows the avatar tab and 2 the password tab. Any other value changes nothing.
        /// </summary>
        public void ChangePanel(int i)
        {
            switch(i)
            {
                case 1:
                    avtarPanel.SetActive(true);
                    changepassPanel.SetActive(false);
                    break;
                case 2:
                    avtarPanel.SetActive(false);
                    changepassPanel.SetActive(true);
                    break;
            }
        }
    }
}
