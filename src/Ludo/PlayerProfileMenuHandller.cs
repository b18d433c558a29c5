/*
 * Runs the profile menu. It routes named button events to profile sub-screens, logs out after
 * confirmation, and handles the change-password popup from validation through the server request
 * to its reply. A password change validates the three fields, shows the loading screen and sends a
 * ChangePassword request. The reply arrives in OnServerResponseFound, which removes the loading
 * screen and reports the outcome. The static instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace Ludo
{
    public class PlayerProfileMenuHandller : MonoBehaviour
    {

        public static PlayerProfileMenuHandller instance = null;
        public GameObject changePasswordPopUp;
        public InputField oldPassowordField;
        public InputField newPassordField;
        public InputField confirmPasswordField;

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            instance = null;
        }
        // Use this for initialization
        void Start()
        {
            // The password popup starts hidden each time this menu starts.
            ToggleChangePassowordPopUp(false);
        }




        public void OnClickOnButton(string eventName)
        {
            // Clicks are dropped while MainMenuController's shared lock is held; otherwise the
            // lock is set before dispatch, and unknown names are logged as errors.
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
                    OnClickOnBackKey();
                    break;
                case "profile":
                    Debug.Log("showing profile");
                    MainMenuController.instance.ShowScreen(MainMenuScreens.Profile);
                    break;
                case "referRecord":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.RefferRecord);
                    break;
                case "transactions":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.TransactionHistory);
                    break;
                case "kyc":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.KYC);
                    break;
                case "support":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.Support);
                    break;
                case "changePassword":
                    // Only accounts with the NORMAL login type can open the password popup; other
                    // login types get a message instead.
                    if (GlobalGameManager.instance.GetPlayerPersonalDetails().loginType == LoginType.NORMAL)
                    {
                        ToggleChangePassowordPopUp(true);

                    }
                    else
                    {
                        MainMenuController.instance.ShowMessage("You have login with social platform you cannot change your password", null, "OK");
                    }
                    break;
                case "submitChangePassword":
                    ChangePasswordData changePasswordData = new ChangePasswordData();
                    changePasswordData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                    changePasswordData.oldPassword = oldPassowordField.text;
                    changePasswordData.newPassword = newPassordField.text;
                    changePasswordData.confirmPassword = confirmPasswordField.text;
                    // Checks run in order: old password, new password, then new against confirm.
                    // The first failure shows a toast and returns before the loading screen
                    // appears or any request is sent.
                    if (Utility.IsValidPassword(changePasswordData.oldPassword) == false)
                    {
                        NativeFunctionalityIntegration.SharedInstance.showToastMessage("Old password must contains atleast 3 characters");
                        return;
                    }
                    if (Utility.IsValidPassword(changePasswordData.newPassword) == false)
                    {
                        NativeFunctionalityIntegration.SharedInstance.showToastMessage("New password must contains atleast 3 characters");
                        return;
                    }
                    if (changePasswordData.newPassword != changePasswordData.confirmPassword)
                    {
                        NativeFunctionalityIntegration.SharedInstance.showToastMessage("Old and new password does not matched.");
                        return;
                    }
                    // This loading screen is removed in OnServerResponseFound when the reply
                    // arrives.
                    MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                    WebServices.instance.SendRequest(RequestType.ChangePassword, JsonMapper.ToJson(changePasswordData), true, true, OnServerResponseFound);
                    break;
                case "changePasswordBack":
                    OnClickOnBackKey();
                    break;
                case "logout":
                    // Asks for confirmation; Yes logs out and returns to the main menu, while No
                    // runs an empty callback.
                    MainMenuController.instance.ShowMessage("Are you sure you want to logout?", () => {
                        GlobalGameManager.instance.LogOut();
                        MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                    },() => {
                    }, "Yes", "No");

                    break;


                default: Debug.LogError("UnHandlled Event found in PlayerProfileMenuHandller = " + eventName); break;
            }
        }

        void ToggleChangePassowordPopUp(bool isShow)
        {
            changePasswordPopUp.SetActive(isShow);
        }


        /// <summary>
        /// Callback for the ChangePassword request; any other request type is only logged.
        /// </summary>
        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
            // With the error flag set, a non-empty errorMessage is shown; otherwise an empty
            // response is reported. If neither applies, the response is still parsed below.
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

         
            if (requestType == RequestType.ChangePassword)
            {
                JsonData jsonData = JsonMapper.ToObject(serverResponse);
                // The reply must carry a success field that parses as an integer, plus a message.
                // A value of 1 shows the message, stores the password and closes the popup; any
                // other value shows the message and leaves the popup open.
                if (int.Parse(jsonData["success"].ToString()) == 1)
                {
                    MainMenuController.instance.ShowMessage(jsonData["message"].ToString(), null, "OK");
                    // The stored password is taken from the field as it reads when the reply
                    // arrives.
                    GlobalGameManager.instance.GetPlayerPersonalDetails().password = newPassordField.text;
                    ToggleChangePassowordPopUp(false);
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

        /// <summary>
        /// Back first closes an open password popup and stays on this menu; only a later back
        /// returns to the main menu. Both "back" and "changePasswordBack" come here.
        /// </summary>
        public void OnClickOnBackKey()
        {
            if (changePasswordPopUp.activeInHierarchy)
            {
                ToggleChangePassowordPopUp(false);
                return;
            }
            MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
        }
    }
}
