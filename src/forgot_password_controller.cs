/*
 * Runs the forgot-password flow. open_enterotp_screen hides the mobile-entry objects and shows the
 * OTP screen. varify_otp sends mobile_no and the typed OTP through WebServices, and
 * OnServerResponseFound stores the returned userId and opens the change-password screen.
 * change_password_click checks the new password and starts a coroutine that posts it with
 * UnityWebRequest. Both server steps count as success only when the response's "message" contains
 * "successfully". mobile_no must be set before verification, and userid is filled by that step for
 * the later password change.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class forgot_password_controller : MonoBehaviour
{

    public GameObject enter_otp_screen;
    public GameObject change_password_screen;
    public GameObject[] forgot_password_object_enter_mobile;
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened controller.
    /// </summary>
    public static forgot_password_controller instance;

    /// <summary>
    /// Sent as the mobile field of the OTP request, so it must hold the number before varify_otp
    /// runs.
    /// </summary>
    internal string mobile_no;
    public InputField Otp_input;

    public InputField new_password;
    public InputField confirm_password;
    /// <summary>
    /// Set from the OTP verification response and posted as user_id when changing the password.
    /// </summary>
    public string userid;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {

    }

    public void open_enterotp_screen()
    {
        enter_otp_screen.SetActive(true);
        foreach (var item in forgot_password_object_enter_mobile)
        {
            item.SetActive(false);
        }
    }

    public void open_change_password_screen()
    {
        enter_otp_screen.SetActive(false);
        foreach (var item in forgot_password_object_enter_mobile)
        {
            item.SetActive(false);

        }
        change_password_screen.SetActive(true);
    }

    #region Call change_password
    public void change_password_click()
    {
        // Checks run in order: empty, then Utility.IsValidPassword, then matching confirmation.
        // The first failure shows one message and returns without sending anything.
        if (new_password.text.Length <= 0)
        {
            MainMenuController.instance.ShowMessage("Please enter Password", null);
            return;
        }
        else if (!Utility.IsValidPassword(new_password.text))
        {
            MainMenuController.instance.ShowMessage("Password must contains at least 6 characters.", null);
            return;
        }
        else if (new_password.text != confirm_password.text)
        {
            MainMenuController.instance.ShowMessage("Password not match", null);
            return;
        }
        else
        {
            StartCoroutine(send_change_password_request());
        }
    }

    public IEnumerator send_change_password_request()
    {
        // The loading screen covers the request and is removed once a response or error arrives.
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
        WWWForm form = new WWWForm();
        form.AddField("user_id", userid);
        form.AddField("newPassword", new_password.text);
        form.AddField("confirmPassword", confirm_password.text);

        UnityWebRequest www = UnityWebRequest.Post("https://node.cardgame.example/changePasswordv1", form);
        // Suspends the coroutine until the request finishes.
        yield return www.SendWebRequest();

        MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING);
        if (www.isNetworkError || www.isHttpError)
        {
            MainMenuController.instance.ShowMessage(www.error, null);
            yield break;
        }

        // The body is read as JSON and its "message" field decides the result through a
        // case-sensitive substring test.
        string message = JsonMapper.ToObject(www.downloadHandler.text)["message"].ToString();
        if (!message.Contains("successfully"))
        {
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING);
            MainMenuController.instance.ShowMessage(message, null);
        }
        else
        {
            // The callback given to ShowMessage closes the forgot-password popup through
            // RegistationController.
            MainMenuController.instance.ShowMessage(message, () => {
                RegistationController.instance.HandleEvents(RegistrationButtonEvents.ClOSE_POPUP, RegistrationScreens.FORGOT_PASSWORD);
            });

        }
    }
    #endregion

    #region Call_OTP
    public void varify_otp()
    {
        if (Otp_input.text.Length <= 0)
        {
            MainMenuController.instance.ShowMessage("Please enter OTP", null);
            return;
        }
        // The payload pairs the stored mobile number with the typed OTP and is serialized with
        // JsonMapper.
        OTPVerification data = new OTPVerification();
        data.mobile = mobile_no;
        data.otp = Otp_input.text;

        string requestJson = JsonMapper.ToJson(data);

        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
        // The reply arrives later in OnServerResponseFound with the same RequestType.
        WebServices.instance.SendRequest(RequestType.OTP_Verification, requestJson, true, true, OnServerResponseFound);
    }

    public void OnServerResponseFound(RequestType requestCode, string serverResponse, bool isShowErrorMessage, string errorMessage)
    {
        Debug.Log("Enter in method OnServerResponseFound serverResponse = " + serverResponse + " requestCode = " + requestCode);
        // A non-empty errorMessage takes priority over any response body. The loading screen is
        // destroyed on this path and on every later exit for OTP verification.
        if (!string.IsNullOrEmpty(errorMessage))
        {
            if (isShowErrorMessage)
            {
                if (string.IsNullOrEmpty(errorMessage))
                    errorMessage = "Server response not found.";
                MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
                MainMenuController.instance.ShowMessage(errorMessage);
            }
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING);
            return;
        }
        if (string.IsNullOrEmpty(serverResponse))
        {
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING);
            MainMenuController.instance.ShowMessage("Server response not found.");
            return;
        }

        // Only OTP_Verification replies are handled here. Any other request code passes through
        // without changing the UI.
        if (requestCode == RequestType.OTP_Verification)
        {
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING);
            string message = JsonMapper.ToObject(serverResponse)["message"].ToString();
            if (!message.Contains("successfully"))
            {
                MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING);
                MainMenuController.instance.ShowMessage(message, null);
            }
            else
            {
                // The userId is read from the same response and kept for
                // send_change_password_request before the change-password screen opens.
                userid = (JsonMapper.ToObject(serverResponse)["userId"].ToString());
                open_change_password_screen();
            }
        }


    }
    #endregion
    void Update()
    {

    }
}
