using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The REGISTRATION screen: signing in with mobile number and password, updating the password of
/// the signed-in player, and the forgot-password popup, whose code this screen has sent before
/// forgot_password_controller verifies it and sets the new password.
/// </summary>
public class RegistationController : MonoBehaviour
{
    public enum WindowType
    {
        SignIn,
        UpdatePassword,
        ForgotPassword
    }

    public static RegistationController instance;
    public GameObject[] windows;
    public InputField mobileNoInputField;
    public InputField passwordInputField;
    public InputField oldPasswordInputField;
    public InputField newPasswordInputField;
    public InputField confirmPasswordInputField;
    public InputField forgotPasswordMobileInputField;

    private void Awake()
    {
        instance = this;
    }

    public void ShowWindow(WindowType windowType)
    {
        for (int i = 0; i < windows.Length; i++)
        {
            windows[i].SetActive(i == (int)windowType);
        }
    }

    public void HandleEvents(RegistrationButtonEvents buttonEvent, RegistrationScreens screen)
    {
        if (buttonEvent == RegistrationButtonEvents.ClOSE_POPUP)
        {
            ShowWindow(WindowType.SignIn);
        }
    }

    public void OnClickOnForgotPassword()
    {
        ShowWindow(WindowType.ForgotPassword);
    }

    public void OnClickOnSignIn()
    {
        if (mobileNoInputField.text.Length != 10)
        {
            MainMenuController.instance.ShowMessage("Mobile number not valid.");
            return;
        }
        if (!Utility.IsValidPassword(passwordInputField.text))
        {
            MainMenuController.instance.ShowMessage("Password must contains at least 6 characters.");
            return;
        }
        LoginData loginData = new LoginData();
        loginData.email = mobileNoInputField.text;
        loginData.password = passwordInputField.text;
        loginData.LoginType = "phone";
        loginData.deviceId = GlobalGameManager.instance.GetDeviceId();
        SendRequest(RequestType.Login, JsonMapper.ToJson(loginData));
    }

    public void OnClickOnUpdatePassword()
    {
        ChangePasswordData changePasswordData = new ChangePasswordData();
        changePasswordData.userId = GlobalGameManager.USER_ID + "";
        changePasswordData.oldPassword = oldPasswordInputField.text;
        changePasswordData.newPassword = newPasswordInputField.text;
        changePasswordData.confirmPassword = confirmPasswordInputField.text;
        if (!Utility.IsValidPassword(changePasswordData.newPassword))
        {
            MainMenuController.instance.ShowMessage("Password must contains at least 6 characters.");
        }
        else if (changePasswordData.newPassword != changePasswordData.confirmPassword)
        {
            MainMenuController.instance.ShowMessage("Password not match");
        }
        else
        {
            SendRequest(RequestType.ChangePassword, JsonMapper.ToJson(changePasswordData));
        }
    }

    public void OnClickOnSendOtp()
    {
        if (forgotPasswordMobileInputField.text.Length != 10)
        {
            MainMenuController.instance.ShowMessage("Mobile number not valid.");
            return;
        }
        SendRequest(RequestType.ForgotPassword, "{\"mobile\":\"" + forgotPasswordMobileInputField.text + "\"}");
    }

    public void OnClickOnClose()
    {
        MainMenuController.instance.ToggleScreen(ScreenType.MAIN_MENU, true, true);
    }

    void SendRequest(RequestType requestType, string requestData)
    {
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING);
        WebServices.instance.SendRequest(requestType, requestData, true, true, OnServerResponseFound);
    }

    public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
    {
        MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING);
        if (errorMessage.Length > 0 || serverResponse.Length == 0)
        {
            MainMenuController.instance.ShowMessage("Server response not found.");
            return;
        }
        JsonData data = JsonMapper.ToObject(serverResponse);
        if (!data["status"].Equals(true))
        {
            MainMenuController.instance.ShowMessage(data["message"].ToString());
            return;
        }
        PlayerPersonalDetails playerDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
        switch (requestType)
        {
            case RequestType.Login:
                GlobalGameManager.instance.SetUserId(data["result"]["userId"].ToString());
                GlobalGameManager.instance.SetLoginType(LoginType.Phone);
                playerDetails.mobileNo = mobileNoInputField.text;
                playerDetails.password = passwordInputField.text;
                playerDetails.userName = data["result"]["userName"].ToString();
                playerDetails.emailId = data["result"]["emailId"].ToString();
                playerDetails.referralCode = data["result"]["referalCode"].ToString();
                // The main menu's own login handler fills the wallets and its labels.
                MainMenuController.instance.OnServerResponseFound(requestType, serverResponse, isShowErrorMessage, errorMessage);
                OnClickOnClose();
                break;
            case RequestType.ChangePassword:
                playerDetails.password = newPasswordInputField.text;
                GlobalGameManager.instance.SetPlayerPersonalDetails(playerDetails);
                MainMenuController.instance.ShowMessage(data["message"].ToString(), OnClickOnClose);
                break;
            case RequestType.ForgotPassword:
                forgot_password_controller.instance.mobile_no = forgotPasswordMobileInputField.text;
                forgot_password_controller.instance.open_enterotp_screen();
                break;
        }
    }
}
