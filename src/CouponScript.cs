/*
 * Runs the coupon screen. OnClaimCoupon checks the code length, builds ClaimCouponData, shows the
 * loading screen and sends a ClaimCoupon request through WebServices. OnServerResponseFound hides
 * the loading screen and shows either the error or the server's message. On a successful claim,
 * the message's callback goes back to the main menu and fetches the user records again.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
public class CouponScript : MonoBehaviour
{
    public InputField couponField;

    public void OnClaimCoupon()
    {
        // Codes of four characters or fewer are refused. For example, "ABCD" is refused and
        // "ABCDE" is sent.
        if (couponField.text.Length <= 4)
        {
            MainMenuController.instance.ShowMessage("Please enter valid coupon code.");
            return;
        }
        ClaimCouponData claimCouponData = new ClaimCouponData();
        claimCouponData.userId = GlobalGameManager.USER_ID + "";
        claimCouponData.couponCode = couponField.text;
        // The field is cleared before the request, so a failed claim means typing the code again.
        couponField.text = "";
        string requestJson = JsonMapper.ToJson(claimCouponData);
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true, true);
        WebServices.instance.SendRequest(RequestType.ClaimCoupon, requestJson, true, true, OnServerResponseFound);
    }

    public void OnClickOnClose()
    {
        MainMenuController.instance.ToggleScreen(ScreenType.MAIN_MENU, true, true);
    }

    public void OnServerResponseFound(RequestType requestCode, string serverResponse, bool isShowErrorMessage, string errorMessage)
    {
        Debug.Log("Enter in method OnServerResponseFound serverResponse = " + serverResponse + " requestCode = " + requestCode);
        // Any non-empty errorMessage takes this path, even when a response body is present. The
        // loading screen is closed either way.
        if (!string.IsNullOrEmpty(errorMessage))
        {
            if (isShowErrorMessage)
            {
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = "Server response not found.";
                }

                MainMenuController.instance.ShowMessage(errorMessage);
            }
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING, false, false);
        }
        else
        {
            // An empty body with no error is still reported to the user.
            if (string.IsNullOrEmpty(serverResponse))
            {
                MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING, false, false);
                MainMenuController.instance.ShowMessage("Server response not found.");
                return;
            }
            switch (requestCode)
            {
                case RequestType.ClaimCoupon:
                    {
                        MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING, false, false);
                        var value = JsonMapper.ToObject(serverResponse);
                        // Only a status equal to true counts as success; anything else shows the
                        // server message with no callback.
                        if (value["status"].Equals(true))
                        {
                            // Closing and fetching records happen in the callback passed to
                            // ShowMessage, not right away.
                            MainMenuController.instance.ShowMessage(value["message"].ToString(), () =>
                            {
                                OnClickOnClose();
                                MainMenuController.instance.FetchUserRecords();
                            });
                        }
                        else
                        {
                            MainMenuController.instance.ShowMessage(value["message"].ToString());
                        }
                    }
                    break;
                default:
                    Debug.LogError("Unhandled Server response " + requestCode);
                    break;
            }
        }
    }
}
