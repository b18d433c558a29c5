/*
 * Shows and edits the player's profile. Start caches the personal details and progress data from
 * GlobalGameManager, then fills in the fields, match counts, wallet values, referral code, level
 * bar and picture. An update validates name, email and mobile, sends an UpdateProfile request
 * behind the loading screen, and on success copies the field values into the cached details. Both
 * records are then handed back to GlobalGameManager. Choosing an avatar changes the picture and
 * the cached progress data at once, but that data is passed back only on a successful update.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

namespace Ludo
{
    public class PlayerProfilleManager : MonoBehaviour
    {
        public GameObject avatarsPopUP;
        public InputField userNameFiled;
        public InputField emailidField;
        public InputField mobileNo;
        public Text winMatchesText;
        public Text loseMatches;
        public Text coinText;
        public Text referCodeText;
        public Text levelText;
        public Text winAmountText;
        public Image levelBar;
        public Image userProfileImage;

        /// <summary>
        /// Filled in Start. Edits on this screen go into these objects, which are handed to
        /// GlobalGameManager's setters after a successful update.
        /// </summary>
        PlayerPersonalDetails playerPersonalDetails;
        PlayerProgressData playerProgressDetails;

        // Use this for initialization
        void Start()
        {
            playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
            playerProgressDetails = GlobalGameManager.instance.GetPlayerProgressData();
            UpdateProfileDetails();
        }


        void UpdateProfileDetails()
        {
            userNameFiled.text = playerPersonalDetails.userName;
            emailidField.text = playerPersonalDetails.emailId;
            mobileNo.text = playerPersonalDetails.mobileNo;
            // Win and loss totals are both computed by Utility from the ludoWinMatches record.
            winMatchesText.text = "" + Utility.GetTotalWinMatches(playerProgressDetails.ludoWinMatches);
            loseMatches.text = "" + Utility.GetTotalLoseMatches(playerProgressDetails.ludoWinMatches);
            coinText.text = GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet;
            winAmountText.text = GlobalGameManager.instance.GetPlayerPersonalDetails().winWallet;
            referCodeText.text = GlobalGameManager.instance.GetPlayerPersonalDetails().referralCode;
            // GetUserLevel's result is converted to floats. Element 0 is the level, shown
            // truncated to an integer; element 1 is the bar fill, tweened over one second. For
            // example, {4, 0.25} shows 4 and fills a quarter of the bar.
            float[] currentLevelDetails = System.Array.ConvertAll(Utility.GetUserLevel(playerProgressDetails), v => (float)v);
            levelText.text = "" + ((int)currentLevelDetails[0]);
            levelBar.DOFillAmount(currentLevelDetails[1], 1.0f);
            userProfileImage.sprite = GlobalGameManager.userProfileSprite;
        }

        public void OnClickOnButton(string eventName)
        {
            // Clicks are dropped while the shared lock is held; otherwise the lock is set before
            // dispatch, and unknown names are logged as errors.
            if (MainMenuController.instance.ISButtonLock())
            {
                Debug.Log("Button is lock");
                return;
            }
            SoundManager.instance.PlaySound(Sounds.Click);
            MainMenuController.instance.ToggleButtonLock(true);
            switch (eventName)
            {
                case "back":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.PlayerProfileMenu);
                    break;
                case "updateProfile":
                    // Checks run in order: name, email, then mobile. The first failure shows a
                    // toast and returns with no request sent.
                    if (userNameFiled.text.Length <= 0)
                    {
                        NativeFunctionalityIntegration.SharedInstance.showToastMessage("Please enter valid username");
                        return;
                    }
                    if (Utility.IsValidEmailId(emailidField.text) == false)
                    {
                        NativeFunctionalityIntegration.SharedInstance.showToastMessage("Please enter valid emailId");
                        return;
                    }
                    if (Utility.IsValidMobileNo(mobileNo.text) == false)
                    {
                        NativeFunctionalityIntegration.SharedInstance.showToastMessage("Please enter valid mobile number");
                        return;
                    }
                    UpdateProfileData updateProfileData = new UpdateProfileData();
                    updateProfileData.userId = playerPersonalDetails.userId;
                    updateProfileData.name = userNameFiled.text;
                    updateProfileData.email = emailidField.text;
                    updateProfileData.mobile = mobileNo.text;
                    // The country is a fixed value, not read from any field.
                    updateProfileData.country_name = "India";
                    MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                    WebServices.instance.SendRequest(RequestType.UpdateProfile, JsonMapper.ToJson(updateProfileData), true, true, OnServerResponseFound);
                    break;
                case "closeAvatar":
                    avatarsPopUP.SetActive(false);
                    break;
                case "changePhoto":
                    avatarsPopUP.SetActive(true);
                    break;
                case "invite":
                    NativeFunctionalityIntegration.SharedInstance.ShareReferalCode(GlobalGameManager.instance.GetPlayerPersonalDetails().referralCode);
                    break;
                default: Debug.LogError("UnHandlled Event found in playerProfileManager = " + eventName); break;
            }
        }

        /// <summary>
        /// Applies the chosen avatar at once to this screen and to the global profile sprite, and
        /// records the sprite's name as profilePicture in the cached progress data. No request is
        /// sent here; that data reaches GlobalGameManager only through a successful profile update.
        /// </summary>
        public void OnClickOnAvatar(Image avatarImage)
        {
            avatarsPopUP.SetActive(false);
            userProfileImage.sprite = avatarImage.sprite;
            playerProgressDetails.profilePicture = avatarImage.sprite.name ?? "";
            GlobalGameManager.userProfileSprite = avatarImage.sprite;
        }

        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
            // With the error flag set, a non-empty errorMessage is shown; otherwise an empty
            // response is reported. If neither applies, parsing continues below.
            if (isShowErrorMessage)
            {
                if (errorMessage.Length > 0)
                {
                    MainMenuController.instance.ShowMessage(errorMessage, null, "OK");
                    return;
                }
                else if (serverResponse.Length <= 0)
                {
                    MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                    return;
                }
            }

            if (requestType == RequestType.UpdateProfile)
            {
                JsonData jsonData = JsonMapper.ToObject(serverResponse);
                // A success value of 1 writes the edited name, email and mobile into the cached
                // details and hands both records to GlobalGameManager; the progress data carries
                // any avatar chosen earlier. Any other value only shows the server's message.
                if (int.Parse(jsonData["success"].ToString()) == 1)
                {
                    MainMenuController.instance.ShowMessage(jsonData["message"].ToString(), null, "OK");
                    playerPersonalDetails.emailId = emailidField.text;
                    playerPersonalDetails.userName = userNameFiled.text;
                    playerPersonalDetails.mobileNo = mobileNo.text;
                    GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                    GlobalGameManager.instance.SetPlayerProgressData(playerProgressDetails, true);
                }
                else
                {
                    MainMenuController.instance.ShowMessage(jsonData["message"].ToString(), null, "OK");
                }
            }
            else
            {
                Debug.LogError("unhandled server response found = " + requestType);
            }
        }
    }
}
