/*
 * Drives a player profile panel made of sub-screens that the player steps through with arrow
 * buttons, and pulls each screen's data from the server when it is shown. Most requests go through
 * WebServices and come back to the single callback OnServerResponseFound, which switches on the
 * request type to fill lists, KYC status, bank fields and wallet labels. Start chooses the first
 * screen and calls UpdateData, which re-sends the login request; the login response refreshes
 * every balance label and then requests KYC details. Withdrawals and profile updates post forms
 * directly from coroutines and call UpdateData again on success. The class shares
 * playerPersonalDetails, kycStatus and currentScreenIndex between these paths.
 */
using DG.Tweening;
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerProfileManager : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null whenever this component is disabled
    /// and callers must check it before use.
    /// </summary>
    public static PlayerProfileManager instance = null;
    /// <summary>
    /// Indexed by currentScreenIndex. The code assumes fixed positions: 2 is the KYC status screen,
    /// 3 the bank details form, 5 the transaction list, 6 the game history and 9 the referral
    /// history, so the array needs at least ten entries.
    /// </summary>
    public GameObject[] subScreens;
    [Header("Account Details.....")]
    public Text userNameText;
    /// <summary>
    /// Parallel to playerPersonalDetails.gamePoints: the login handler reads gamePoints[i] for
    /// every index of this array, so gamePoints must be at least as long.
    /// </summary>
    public Text[] gamePointsText;
    public Text coinsText;
    public Text coinsText_profile;
    public Text coinTextInRedeemScreen;
    public Text winningCoinText;
    /// <summary>
    /// OnClickRedeemAmount parses this label's text as a float to cap the redeem amount, so it must
    /// hold a plain number. The login handler writes it only when the response mentions winWallet.
    /// </summary>
    public Text withdrawableText;
    public Text totalReward;
    public Text totalCoinSpentText;
    public Text refferalCodeText;
    public Text Club_name;

    public Text headerText;
    /// <summary>
    /// While this object is active in the hierarchy, arrow navigation is refused.
    /// </summary>
    public GameObject loadingScreen;
    public GameObject playerDetailsPanel;
    public InputField userNameInputField;
    public InputField emailIdInputField;
    public InputField mobileNoInputField;
    public InputField adhaarCardInputField;
    public InputField panCardInputField;
    public InputField feedBackField;
    public InputField redeemInputField;
    public InputField referalEmailAddressInputField;
    public Dropdown countrySelectionDropDown;
    public Image progressBarImage;
    private PlayerPersonalDetails playerPersonalDetails;
    /// <summary>
    /// Start sets it to -1 before the first arrow call so that the call's increment lands on the
    /// intended screen.
    /// </summary>
    public int currentScreenIndex = 0;

    [Header("Screen Objects...")]
    public GameObject referalPointObj;
    public Transform referalPointContainer;
    public GameObject gameHistoryObj;
    public Transform gameHistoryContainer;
    public GameObject transactionDataObj;
    public Transform transactionDataContainer;

    public GameObject enterPaytmNumber;


    [Header("Temporary...")]
    public List<int> dummyDataIndices;
    public GameObject adhaarFrontImageObject;
    public GameObject adhaarBackImageObject;
    public GameObject PanImageObject;
    /// <summary>
    /// Tells the gallery callback which preview and which cached texture receive the picked image:
    /// "front", "back", "face" or "profileImage".
    /// </summary>
    public string imageName = "";
    public bool isEditingAdhaar = true;
    /// <summary>
    /// Holds the values from the last successful GetKycDetails response; both withdraw coroutines
    /// read the bank account, IFSC and holder name from here.
    /// </summary>
    public KYCStatus kycStatus;

    public Image profileImage;

    /// <summary>
    /// Keeps the amount chosen in OnClickRedeemAmount until the player submits a UPI ID in
    /// OnSubmitPaytmMobile.
    /// </summary>
    float paytmRedeemAmount;

    /// <summary>
    /// Hides every sub-screen, shows the current one, and starts the server load for the three list
    /// screens (9 referral, 6 game history, 5 transactions). Each loader empties its container
    /// first, so coming back to a screen rebuilds its rows instead of adding more.
    /// </summary>
    private void ActivateOnlyOneScreen()
    {
        for (int i = 0; i < subScreens.Length; i++)
        {
            subScreens[i].SetActive(false);
        }
        subScreens[currentScreenIndex].SetActive(true);


        if (currentScreenIndex == 9)
        {
            LoadReferalHistory();
        }
        else if (currentScreenIndex == 6)
        {

            LoadGameHistory();
        }
        else if (currentScreenIndex == 5)
        {

            GetTransactionData();

        }
    }
    public void ClearEmailField()
    {
        referalEmailAddressInputField.text = "";
    }
    /// <summary>
    /// Destroy only takes effect at the end of the frame, so childCount and the child indices stay
    /// the same during this loop and every child gets destroyed.
    /// </summary>
    private void EmptyContainer(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The amount is stored only when the panel is shown; hiding it keeps the last amount.
    /// </summary>
    public void EnterPaytmNumber(bool isShow, float amount = 0)
    {
        if (isShow)
        {
            paytmRedeemAmount = amount;
        }
        enterPaytmNumber.SetActive(isShow);
    }

    /// <summary>
    /// The reply arrives in OnServerResponseFound under GetKycDetails, which rebuilds kycStatus and
    /// calls UpdateKYCUI. The login handler and the SetKycDetails confirmation both call this
    /// method, so KYC data is re-fetched after every balance refresh and after every bank submit.
    /// </summary>
    private void GetKYCStatus()
    {


        string jsonstring = "{\"userId\":\"" + GlobalGameManager.USER_ID + "\"}";

        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);

        WebServices.instance.SendRequest(RequestType.GetKycDetails, jsonstring, true, true, OnServerResponseFound);

        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);

    }

    /// <summary>
    /// Matching is exact and case-sensitive: "Pending" gives yellow, "Verified" green and
    /// "Rejected" red. Any other text, including the empty string the KYC handler uses for a
    /// missing bank status, gives white.
    /// </summary>
    private Color GetKycStatusColor(string status)
    {

        if (status == "Pending")
        {
            return Color.yellow;

        }
        else if (status == "Verified")
        {
            return Color.green;
        }
        else if (status == "Rejected")
        {
            return Color.red;
        }
        else
        {
            return Color.white;
        }
    }

    /// <summary>
    /// Unlike the other loaders, this one does not turn the loading screen on. The GetTransaction
    /// case of OnServerResponseFound turns it off once the response has been handled.
    /// </summary>
    private void GetTransactionData()
    {

        GetTransactionData data = new GetTransactionData { userId = "" + GlobalGameManager.USER_ID };

        string jsonstring = JsonMapper.ToJson(data);

        EmptyContainer(transactionDataContainer);

        WebServices.instance.SendRequest(RequestType.GetTransaction, jsonstring, true, true, OnServerResponseFound);

    }

    public void IsEditingAdhaar(bool value)
    {
        isEditingAdhaar = value;
    }

    /// <summary>
    /// Each RawImage is left unchanged when its cached texture in GlobalGameManager is null.
    /// </summary>
    private void KycImageLoadAtStart()
    {
        if (GlobalGameManager.AdhaarFront != null)
        {
            adhaarFrontImageObject.GetComponent<RawImage>().texture = GlobalGameManager.AdhaarFront;
        }
        if (GlobalGameManager.AdhaarBack != null)
        {
            adhaarBackImageObject.GetComponent<RawImage>().texture = GlobalGameManager.AdhaarBack;
        }
        if (GlobalGameManager.Pan != null)
        {
            PanImageObject.GetComponent<RawImage>().texture = GlobalGameManager.Pan;
        }
    }


    /// <summary>
    /// The loading screen turned on here is turned off in the GetGameHistory case of
    /// OnServerResponseFound, after the response is parsed.
    /// </summary>
    private void LoadGameHistory()
    {
        string jsonstring = "{\"userId\":\"" + GlobalGameManager.USER_ID + "\"}";
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
        EmptyContainer(gameHistoryContainer);

        WebServices.instance.SendRequest(RequestType.GetGameHistory, jsonstring, true, true, OnServerResponseFound);

    }

    /// <summary>
    /// The rows are rebuilt from the GetReferalHistory response, which also hides the loading
    /// screen.
    /// </summary>
    private void LoadReferalHistory()
    {

        string jsonstring = "{\"userId\":\"" + GlobalGameManager.USER_ID + "\"}";
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
        EmptyContainer(referalPointContainer);

        WebServices.instance.SendRequest(RequestType.GetReferalHistory, jsonstring, true, true, OnServerResponseFound);

    }

    /// <summary>
    /// Reads the five bank fields by child name from subScreens[3], the same names UpdateKYCUI
    /// fills. The checks run in order and the first failure shows its message and stops, so only a
    /// form that passes all five is sent as SetKycDetails.
    /// </summary>
    public void OnBankDetailsSubmit()
    {

        // The mobile number comes from the stored player details, not from the form.
        UpdateKYCData data = new UpdateKYCData { userId = "" + GlobalGameManager.USER_ID, mobile = GlobalGameManager.instance.GetPlayerPersonalDetails().mobileNo };
        Transform bankDetailsParent = subScreens[3].transform;

        data.accno = bankDetailsParent.Find("Number").GetComponent<InputField>().text;
        data.accHolderName = bankDetailsParent.Find("Name").GetComponent<InputField>().text;
        data.ifsc = bankDetailsParent.Find("IFSC").GetComponent<InputField>().text;
        data.bankName = bankDetailsParent.Find("BankName").GetComponent<InputField>().text;
        data.bankCity = bankDetailsParent.Find("City").GetComponent<InputField>().text;

        if (!Utility.IsValidAccountNo(data.accno))
        {
            MainMenuController.instance.ShowMessage("Please enter valid account number.", null, "OK");
        }
        else if (!Utility.IsValidAccountHolderName(data.accHolderName))
        {
            MainMenuController.instance.ShowMessage("Please enter valid account holder name.", null, "OK");
        }
        else if (!Utility.IsValidIFSC(data.ifsc))
        {
            MainMenuController.instance.ShowMessage("Please enter valid IFSC code.", null, "OK");
        }
        else if (!Utility.IsValidBannkName(data.bankName))
        {
            MainMenuController.instance.ShowMessage("Please enter valid bank name.", null, "OK");
        }

        else if (!Utility.IsValidbankCity(data.bankCity))
        {
            MainMenuController.instance.ShowMessage("Please enter valid bank city.", null, "OK");
        }
        else
        {
            // The SetKycDetails reply shows the server message (renamed when it reports success)
            // and then re-requests KYC status, so the bank status updates after the player taps
            // OK.
            string jsonstring = JsonMapper.ToJson(data);
            MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
            Debug.Log(GameConstants.GAME_URLS[(int)RequestType.SetKycDetails]);
            WebServices.instance.SendRequest(RequestType.SetKycDetails, jsonstring, true, true, OnServerResponseFound);

        }


    }
    public void OnClickOnAddMoney()
    {
        MainMenuController.instance.ToggleScreen(ScreenType.PAYMENT, true);
    }

    /// <summary>
    /// Moves one screen left or right and wraps at both ends. With ten screens, going right from 9
    /// gives 0 and going left from 0 gives 9. Start uses this with currentScreenIndex at -1 to open
    /// screen 0.
    /// </summary>
    public void OnClickOnArrowButtons(bool isClickOnLeftArrow)
    {
        if (loadingScreen.activeInHierarchy)
        {
            Debug.LogError("loading screen is active cannot change screen");
            return;
        }

        if (!isClickOnLeftArrow)
        {
            currentScreenIndex++;
            if (currentScreenIndex > subScreens.Length - 1)
            {
                currentScreenIndex = 0;
            }
        }
        else
        {
            currentScreenIndex--;
            if (currentScreenIndex < 0)
            {
                currentScreenIndex = subScreens.Length - 1;
            }
        }

        // After the wrap this branch is reached only when subScreens is empty: going right, -1 + 1
        // = 0 is still greater than Length - 1 = -1.
        if (currentScreenIndex < 0 || currentScreenIndex > subScreens.Length - 1)
        {
            Debug.LogError("Index out of range exception found currentScreenIndex is not valid = " + currentScreenIndex);
        }
        else
        {
            ActivateOnlyOneScreen();
        }

        // The listed screen has already been activated above. The recursive call moves one more
        // step in the same direction, so with {4} listed, going right from 3 ends on 5.
        if (dummyDataIndices.Contains(currentScreenIndex))
        {
            Debug.Log("Dummy Data found    " + currentScreenIndex);
            OnClickOnArrowButtons(isClickOnLeftArrow);
        }
        else
        {
            // Only screen 1 gets its own title; every other screen shows the account title.
            switch (currentScreenIndex)
            {
                case 1:
                    headerText.text = "Profile Details";
                    break;
                default:
                    headerText.text = "Account Details";

                    break;
            }
        }

    }

    public void OnClickOnChangePassword()
    {
        SoundManager.instance.PlayClickSound();
        // Opens the registration screen on the password update window, passing the window type as
        // its integer text.
        MainMenuController.instance.ToggleScreen(ScreenType.REGISTRATION, true, true, ((int)RegistationController.WindowType.UpdatePassword).ToString());
    }

    public void OnClickOnLogOut()
    {
        SoundManager.instance.PlayClickSound();

        // OnLogoutConfirmed runs only when the player picks "Yes"; "No" passes no action.
        MainMenuController.instance.ShowMessage("Are you sure you want to logout?", OnLogoutConfirmed, null, "Yes", "No");
    }

    public void OnClickOnProfile()
    {
        // Set before opening the gallery so that the string callback routes the picked image to
        // the profile photo branch.
        imageName = "profileImage";
        NativeFunctionalityIntegration.SharedInstance.LoadImageFromGallary(OnImageLoadedFromGallary, imageName);
    }

    /// <summary>
    /// The KYC document buttons: document is "front" or "back" (Aadhaar) or "face" (PAN).
    /// </summary>
    public void OnClickOnDocument(string document)
    {
        imageName = document;
        NativeFunctionalityIntegration.SharedInstance.LoadImageFromGallary(OnImageLoadedFromGallary, imageName);
    }

    public void OnClickOnShareReferralCode()
    {
        if (!WebServices.instance.IsInternetAvailable())
        {
            MainMenuController.instance.ShowMessage("Please make sure your internet connection is working fine", null, "OK");
            return;
        }
        if (GlobalGameManager.USER_ID < 0)
        {
            return;
        }

        // The empty check comes first so that a blank field gets its own message before format
        // validation.
        if (referalEmailAddressInputField.text.Length <= 0)
        {
            MainMenuController.instance.ShowMessage("Please fill Email field", null, "OK");
            Debug.LogError("empty email");

            return;
        }

        if (!Utility.IsValidEmailId(referalEmailAddressInputField.text))
        {
            MainMenuController.instance.ShowMessage("Please enter valid email id", null, "OK");
            Debug.LogError("invalid Email");

            return;
        }

        // A second format check after Utility.IsValidEmailId. \A and \Z anchor the pattern to the
        // whole text, and IgnoreCase accepts upper-case letters as well as the lower-case ranges.
        const string pattern = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
        bool isValid = Regex.IsMatch(referalEmailAddressInputField.text, pattern, RegexOptions.IgnoreCase);
        if (!isValid)
        {
            Debug.LogError("regex validated = " + isValid);
            MainMenuController.instance.ShowMessage("email address is not valid.", null, "OK");
            return;
        }

        string refferalCodeToBeShared = "referal code:" + playerPersonalDetails.referralCode + "\nDownload the Thunder Rummy from " + " " + GlobalGameManager.instance.GetPortalURL();
    }

    public void OnClickOnUpdateProfile()
    {
        if (!WebServices.instance.IsInternetAvailable())
        {
            MainMenuController.instance.ShowMessage("Please make sure your internet connection is working fine", null, "OK");
            return;
        }

        Debug.LogError("Yet to manage update profile");
        if (GlobalGameManager.USER_ID < 0)
        {
            return;
        }
        // All three fields must be non-empty before the format checks run.
        if (userNameInputField.text.Length <= 0 || emailIdInputField.text.Length <= 0 || mobileNoInputField.text.Length <= 0)
        {
            MainMenuController.instance.ShowMessage("Please fill all the field", null, "OK");

            return;
        }
        if (!Utility.IsValidEmailId(emailIdInputField.text))
        {
            MainMenuController.instance.ShowMessage("Please enter valid email id", null, "OK");

            return;
        }
        // Only the length is checked, so exactly ten characters of any kind pass.
        if (mobileNoInputField.text.Length != 10)
        {
            MainMenuController.instance.ShowMessage("Mobile number not valid.", null, "OK");
            return;
        }

        // The country sent is the dropdown's visible caption text, not its selected index.
        WWWForm datainfo = new WWWForm();
        datainfo.AddField("userId", "" + GlobalGameManager.USER_ID);
        datainfo.AddField("name", "" + userNameInputField.text);
        datainfo.AddField("email", "" + emailIdInputField.text);
        datainfo.AddField("mobile", "" + mobileNoInputField.text);
        datainfo.AddField("country_name", "" + countrySelectionDropDown.captionText.text);

        // The cached texture is duplicated before EncodeToPNG and sent as binary field
        // "profileImage"; without a cached image the form carries only the text fields.
        if (GlobalGameManager.playerProfileImage != null)
        {
            byte[] bytes = Utility.DuplicateTexture(GlobalGameManager.playerProfileImage).EncodeToPNG();

            if (bytes == null)
            {
                Debug.LogError("image is null ");
            }
            Debug.LogError("image byte code " + bytes);
            Debug.LogError("URL " + GameConstants.GAME_URLS[(int)RequestType.UpdateUserProfile]);
            datainfo.AddBinaryData("profileImage", bytes);

        }

        Debug.LogError("form data " + datainfo.data);
        new WWW(GameConstants.GAME_URLS[(int)RequestType.UpdateUserProfile], datainfo);

        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);

        // The coroutine posts the same form to GAME_URLS[9] and hides the loading screen when the
        // reply arrives.
        StartCoroutine(WaitForFormData_image(datainfo, RequestType.UpdateUserProfile));
    }

    /// <summary>
    /// Response shape of the withdraw endpoint; Json.NET fills success and message by name, and
    /// success == 1 means accepted.
    /// </summary>
    public class withdraw
    {
        public int success;
        public string message;

    }


    /// <summary>
    /// Posts a bank withdrawal for the account stored in kycStatus. Code before the first yield
    /// runs at once inside StartCoroutine, so the caller turns the loading screen on after this
    /// form is built but before the reply, and the line after the yield turns it off. On success it
    /// calls UpdateData so that the wallet labels reload from the login response.
    /// </summary>
    public IEnumerator send_withdraw_request_bank(string amount)
    {
        // Clears the amount field as soon as the request starts, whatever the outcome.
        redeemInputField.text = "";
        Debug.Log("transaction data api call satrt");


        WWWForm form = new WWWForm();
        form.AddField("user_id", GlobalGameManager.USER_ID);
        form.AddField("type", "bank");
        form.AddField("bank_account_no", kycStatus.bankAcNumber);
        form.AddField("bank_ifsc_code", kycStatus.bankIfsc);
        form.AddField("bank_account_name", kycStatus.bankAcName);
        // The amount is the float from OnClickRedeemAmount in its ToString form, so 100 is sent as
        // "100".
        form.AddField("amount", amount);

        UnityWebRequest requist = UnityWebRequest.Post("https://node.gameserver.example/withdraw", form);

        yield return requist.SendWebRequest();
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
        if (requist.isNetworkError || requist.isHttpError)
        {
            MainMenuController.instance.ShowMessage(requist.error, null, "OK");
            yield break;
        }

        Debug.Log("transaction responce = " + requist.downloadHandler.text);
        withdraw _data = JsonConvert.DeserializeObject<withdraw>(requist.downloadHandler.text);


        // Any success value other than 1 shows the server's own message to the player.
        if (_data.success == 1)
        {

            UpdateData();
            MainMenuController.instance.ShowMessage("WithDraw Request is send Successfully.", null, "OK");
        }
        else
        {
            MainMenuController.instance.ShowMessage(_data.message, null, "OK");
        }



    }
    public void OnClickOnVisitSite()
    {
        // Opens the portal address returned by GlobalGameManager in the external browser.
        Application.OpenURL(GlobalGameManager.instance.GetPortalURL());
    }

    public void OnClickRedeemAmount()
    {
        if (!WebServices.instance.IsInternetAvailable())
        {
            MainMenuController.instance.ShowMessage("Please make sure your internet connection is working fine", null, "OK");
            return;
        }
        if (GlobalGameManager.USER_ID < 0)
        {
            return;
        }

        if (redeemInputField.text.Length <= 0)
        {
            MainMenuController.instance.ShowMessage("Please enter redeem amount ", null, "OK");
            return;
        }
        // float.Parse throws a FormatException on text that is not a number, and nothing here
        // catches it.
        float redeemAmount = float.Parse(redeemInputField.text);
        Debug.LogError("redeemAmountInt = " + redeemAmount);
        // Caps the request at the withdrawable amount: with the label at "250", entering 300 is
        // refused and entering 100 goes on to the method choice.
        if (redeemAmount > float.Parse(withdrawableText.text))
        {
            MainMenuController.instance.ShowMessage("You do not have enough redeemable balance.", null, "OK");
        }
        else
        {

            // The two actions follow the order of the button labels: the first opens the UPI ID
            // panel with the amount, the second starts the bank withdrawal and shows the loading
            // screen.
            MainMenuController.instance.ShowMessage("Please choose your withdraw method.", () =>
            {
                EnterPaytmNumber(true, redeemAmount);
            }, () =>
            {
                Debug.LogError("bankdetails account no = " + kycStatus.bankAcNumber);
                StartCoroutine(send_withdraw_request_bank(redeemAmount.ToString()));
                MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
            }, "UPI Transfer", "Bank Transfer");
        }
    }

    public void OnClickSubmitFeddBack()
    {
        if (!WebServices.instance.IsInternetAvailable())
        {
            MainMenuController.instance.ShowMessage("Please make sure your internet connection is working fine", null, "OK");
            return;
        }
        // A negative USER_ID returns silently, with no message, here as in the other handlers.
        if (GlobalGameManager.USER_ID < 0)
        {
            return;
        }
        if (feedBackField.text.Length <= 0)
        {
            MainMenuController.instance.ShowMessage("Please fill  the field", null, "OK");

            return;
        }
    }

    /// <summary>
    /// kyc selects which document's fields are checked: "adhaar" or "pan". Any other value passes
    /// without checks.
    /// </summary>
    public void OnClickUpdateKYC(string kyc)
    {
        if (!WebServices.instance.IsInternetAvailable())
        {
            MainMenuController.instance.ShowMessage("Please make sure your internet connection is working fine", null, "OK");
            return;
        }
        if (GlobalGameManager.USER_ID < 0)
        {
            return;
        }

        if (kyc == "adhaar")
        {
            if (adhaarCardInputField.text.Length <= 0)
            {
                MainMenuController.instance.ShowMessage("Please fill Adhaar Number", null, "OK");

                return;
            }
            // Only the length is checked, so any twelve characters pass.
            if (adhaarCardInputField.text.Length != 12)
            {
                MainMenuController.instance.ShowMessage("Adhaar number is not valid.", null, "OK");

                return;
            }

            // The image must be cached in GlobalGameManager and its preview object active; either
            // one missing blocks the check.
            if ((GlobalGameManager.AdhaarFront == null || !adhaarFrontImageObject.activeSelf))
            {
                MainMenuController.instance.ShowMessage("Please select Adhaar card front image", null, "OK");
                return;
            }
            if ((!adhaarBackImageObject.activeSelf || GlobalGameManager.AdhaarBack == null))
            {
                MainMenuController.instance.ShowMessage("Please select Adhaar card back image", null, "OK");
                return;
            }
        }
        else if (kyc == "pan")
        {
            if (panCardInputField.text.Length <= 0)
            {
                MainMenuController.instance.ShowMessage("Please fill the Pan Number", null, "OK");

                return;
            }
            if (panCardInputField.text.Length != 10)
            {
                MainMenuController.instance.ShowMessage("pan number is not valid.", null, "OK");

                return;
            }
            // Requires five letters, four digits and one letter, for example "ABCDE1234F". The
            // length check above already rejected any other length.
            Match match = Regex.Match(panCardInputField.text, @"^[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}$");
            if (!match.Success)
            {
                MainMenuController.instance.ShowMessage("pan  number is not valid.", null, "OK");
                return;

            }
            Debug.LogError("success");


            if ((GlobalGameManager.Pan == null || !PanImageObject.activeSelf))
            {
                MainMenuController.instance.ShowMessage("Please select Pan card image", null, "OK");
            }
        }
    }

    private void OnDisable()
    {

        // Cleared on disable so other scripts don't reach a hidden panel through the static field.
        PlayerProfileManager.instance = null;
    }

    private void OnEnable()
    {
        PlayerProfileManager.instance = this;
    }

    /// <summary>
    /// Shows the picked sprite's texture in the profile photo and caches it in GlobalGameManager,
    /// which WaitForFormData_image and OnClickOnProfileUpdate read later.
    /// </summary>
    private void OnImageLoadedFromGallary(Sprite image)
    {
        Texture2D myTexture2D = image.texture;
        profileImage.transform.Find("Mask/Photo").GetComponent<RawImage>().texture = myTexture2D;
        GlobalGameManager.playerProfileImage = myTexture2D;
    }
    /// <summary>
    /// imageName decides which preview and which GlobalGameManager texture field receive the image.
    /// "face" fills the PAN slot, "profileImage" updates both photo views, and any other name is
    /// only logged.
    /// </summary>
    public void OnImageLoadedFromGallary(string imagePath)
    {
        Debug.LogError("0");
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(System.IO.File.ReadAllBytes(imagePath));
        Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        Debug.LogError("1");
        switch (imageName)
        {
            case "front":
                Debug.LogError("2");
                adhaarFrontImageObject.GetComponent<RawImage>().texture = image.texture;
                GlobalGameManager.AdhaarFront = image.texture;
                adhaarFrontImageObject.SetActive(true);
                Debug.LogError("3");
                break;
            case "back":
                Debug.LogError("2");
                adhaarBackImageObject.GetComponent<RawImage>().texture = image.texture;
                GlobalGameManager.AdhaarBack = image.texture;
                adhaarBackImageObject.SetActive(true);
                Debug.LogError("3");

                break;
            case "face":
                Debug.LogError("4");
                PanImageObject.GetComponent<RawImage>().texture = image.texture;
                GlobalGameManager.Pan = image.texture;
                PanImageObject.SetActive(true);
                Debug.LogError("5");

                break;
            case "profileImage":
                Debug.LogError("6");
                profileImage.transform.Find("Mask/Photo").GetComponent<RawImage>().texture = image.texture;
                playerDetailsPanel.transform.Find("PlayerProfile/Mask/Photo").GetComponent<RawImage>().texture = image.texture;
                GlobalGameManager.playerProfileImage = image.texture;
                Debug.LogError("7");

                break;
            default:
                Debug.LogError("Un hnadled image name   --->  " + imageName);

                break;
        }
    }

    /// <summary>
    /// Global logout state is cleared first so that UpdateAllText shows logged-out values before
    /// the sign-in window opens.
    /// </summary>
    public void OnLogoutConfirmed()
    {
        GlobalGameManager.instance.LogOut();
        MainMenuController.instance.UpdateAllText();
        MainMenuController.instance.ToggleScreen(ScreenType.REGISTRATION, true, false, ((int)RegistationController.WindowType.SignIn).ToString());
    }

    /// <summary>
    /// Applies the cached profile texture to both photo views and hides the loading spinner. Start
    /// calls this when a texture is already cached.
    /// </summary>
    public void OnProfileDownloaded()
    {
        Debug.Log("Applying Profile photo");
        profileImage.transform.Find("Mask/Photo").GetComponent<RawImage>().texture = GlobalGameManager.playerProfileImage;
        playerDetailsPanel.transform.Find("PlayerProfile/Mask/Photo").GetComponent<RawImage>().texture = GlobalGameManager.playerProfileImage;
        profileImage.transform.Find("Loading").gameObject.SetActive(false);
    }

    /// <summary>
    /// At a progress of 0.8 or more the bar tweens to progress + 0.1, so 0.9 fills it completely.
    /// Below that it adds 0.1 to the current fill on each call while the fill is at most 0.8, so
    /// early calls step the bar up whatever the real progress is. Each tween lasts 0.1 s, so
    /// fillAmount may be read mid-tween.
    /// </summary>
    public void OnProgressBarUpdated(float progress, RequestType requestType)
    {
        if (progressBarImage != null)
        {
            if (progress >= 0.8f)
            {
                progressBarImage.DOFillAmount(progress + 0.1f, 0.1f);
            }
            else if (progressBarImage.fillAmount <= 0.8f)
            {
                progressBarImage.DOFillAmount(progressBarImage.fillAmount + 0.1f, 0.1f);
            }
        }
    }

    /// <summary>
    /// Merges all inner lists into one, orders it newest first by created, and adds one row per
    /// item. The row type is chosen in this order: a value in Iswin means a game result, else a
    /// value in fromUserId means a spin, signup or referral credit, else type "Deposit", else a
    /// withdrawal.
    /// </summary>
    private void SpawnHistoryData_(List<List<transaction>> _data)
    {
        Debug.Log("transaction lenth  =  " + _data.Count);
        List<transaction> allData = new List<transaction>();
        foreach (var list in _data)
        {
            if (list.Count > 0)
            {
                allData.AddRange(list);
            }
        }
        // OrderByDescending keeps the merged order for equal timestamps, and items with a default
        // created value sort last.
        allData = allData.OrderByDescending(x => x.created).ToList();
        Debug.Log("all data count  = " + allData.Count);

        for (int i = 0; i < allData.Count; i++)
        {
            transaction item = allData[i];
            item.winWallet = item.betvalue + item.coins;
            GameObject gm = Instantiate(transactionDataObj, transactionDataContainer);
            string type = "";
            string status = "";
            string amount = "";
            string orderId = "";

            if (item.Iswin.HasValue)
            {
                Debug.Log("Win datat = " + JsonConvert.SerializeObject(item));
                if (item.Iswin == 1)
                {
                    type = item.gameType;
                    amount = item.winnigAmount;
                    status = "Win";
                    // The displayed order id is built from the table id, "01", the row index and a
                    // random two-digit number from 10 to 98. Table 57, row 3 and random 42 give
                    // "5701342", so the same game shows a different id on each load.
                    orderId = item.tableId.ToString() + "01" + i + UnityEngine.Random.Range(10, 99).ToString();
                }
                else
                {
                    type = item.gameType;
                    amount = item.winnigAmount;
                    status = "Loss";
                    orderId = item.tableId.ToString() + "01" + i + UnityEngine.Random.Range(10, 99).ToString();
                }
            }
            else if (item.fromUserId.HasValue)
            {
                // Spin-wheel credits write to other children ("Amount", "Header_", "Header_small",
                // "Date") and use a green "+" amount. A zero amount destroys the row, but Destroy
                // takes effect only at the end of the frame, so the shared field writes below
                // still run on it.
                if (item.referalAmountBy == "SpinWheel")
                {
                    if (item.referalAmount != 0)
                    {
                        gm.transform.Find("Amount").GetComponent<Text>().text = "+" + item.referalAmount.ToString();
                        gm.transform.Find("Amount").GetComponent<Text>().color = Color.green;
                        gm.transform.Find("Header_").GetComponent<Text>().text = "Received from ";
                        gm.transform.Find("Header_small").GetComponent<Text>().text = "Spin Wheel";
                        gm.transform.Find("status").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("win");
                        if (item.created != default(DateTime))
                        {
                            gm.transform.Find("Date").GetComponent<Text>().text = item.created.ToString("MM/dd/yyyy HH:mm");
                        }
                        else
                        {
                            gm.transform.Find("Date").GetComponent<Text>().text = "";
                        }
                    }
                    else
                    {
                        Destroy(gm);
                    }
                }
                else if (item.referalAmountBy == "Signup")
                {
                    amount = item.referalAmount.ToString();
                    type = "Welcome bonus";
                    status = "Success";
                    // The id drops the first four characters of the player's mobile number: row 2
                    // with "9876543210" gives "Order2A0543210". Remove throws if the number is
                    // shorter than four characters.
                    orderId = "Order" + i + "A0" + GlobalGameManager.instance.GetPlayerPersonalDetails().mobileNo.Remove(0, 4);
                }
                else
                {
                    amount = item.referalAmount.ToString();
                    type = "Referal bonus";
                    status = "Success";
                    orderId = "Order" + i + "A0" + GlobalGameManager.instance.GetPlayerPersonalDetails().mobileNo.Remove(0, 4);
                }
            }
            else if (item.type == "Deposit")
            {
                // Pending and failed deposits leave all four strings empty, so their row is still
                // added with blank type, amount, order and status.
                if (item.status != "Pending" && item.status != "Failed")
                {
                    amount = item.amount.ToString();
                    type = "Deposit";
                    status = item.status;
                    orderId = item.orderId;
                }
            }
            else
            {
                amount = item.amount.ToString();
                type = "Withdrawal";
                status = item.status;
                orderId = item.orderId;
            }

            Debug.LogError("Adding Data = " + (i + 1) + "  type= " + type + "  amount = " + amount + "   orderid= " + orderId + "   stutus = " + status);
            gm.transform.Find("srno").GetComponent<Text>().text = (i + 1) + "";
            gm.transform.Find("type").GetComponent<Text>().text = type;
            gm.transform.Find("amount").GetComponent<Text>().text = amount;
            gm.transform.Find("orderId").GetComponent<Text>().text = orderId;
            gm.transform.Find("status").GetComponent<Text>().text = status;
            DateTime d = item.created;
            Debug.Log(d);
            // The time uses DateTime.ToString with no format, so it follows the device's current
            // culture.
            gm.transform.Find("time").GetComponent<Text>().text = d.ToString();
        }
    }

    /// <summary>
    /// Json.NET target for GetTransaction; data is a list of lists that SpawnHistoryData_ merges
    /// into one.
    /// </summary>
    private class Transaction_data
    {
        public int success { get; set; }
        public List<List<transaction>> data;
        public string message { get; set; }
        public bool status { get; set; }
    }

    /// <summary>
    /// Nullable ints stay null when a field is missing, and SpawnHistoryData_ uses HasValue on
    /// Iswin and fromUserId to pick the row type. created is not nullable, so it is DateTime's
    /// default when missing.
    /// </summary>
    public class transaction
    {
        public int? fromUserId { get; set; }
        public int? toUserId { get; set; }
        public int? userId { get; set; }
        public int? referalAmount { get; set; }
        public int? winWallet;
        public string orderId;
        public string gameType;
        public int? tableId { get; set; }
        public int? coins { get; set; }
        public int? betvalue { get; set; }
        public int? user_detail_id { get; set; }
        public int? amount { get; set; }
        public string referalAmountBy { get; set; }
        public string type { get; set; }
        public int? Iswin { get; set; }
        public string paymentType { get; set; }
        public string status { get; set; }
        public DateTime created { get; set; }
        public List<subuser> subusers { get; set; }
        public string winnigAmount;
    }

    public class subuser
    {
        public string tableId;
        public string userId;
        public string isWin;
        public string profile_img;
        public string user_name;
    }

    /// <summary>
    /// Single callback for every WebServices request made here. An error message or an empty body
    /// hides the loading screen, shows a message and returns to the main menu before any parsing;
    /// otherwise the request type picks the handler.
    /// </summary>
    public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
    {

        if (isShowErrorMessage && errorMessage.Length > 0)
        {
            MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
            MainMenuController.instance.ShowMessage(errorMessage, null, "OK");
            MainMenuController.instance.ToggleScreen(ScreenType.MAIN_MENU, true);


            return;
        }

        if (serverResponse.Length <= 0)
        {
            MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
            MainMenuController.instance.ShowMessage("Server is not responding please try again later.", null, "OK");
            MainMenuController.instance.ToggleScreen(ScreenType.MAIN_MENU, true);

            return;
        }

        switch (requestType)
        {
            case RequestType.SetKycDetails:
                MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING);
                // LitJson's indexer throws when the reply has no "message" key.
                string message = JsonMapper.ToObject(serverResponse)["message"].ToString();

                // Only this success text is replaced with a friendlier one; every other message is
                // shown as the server sent it. Closing the dialog re-fetches KYC status so the
                // bank status reflects the submission.
                if (message.Contains("kyc added succesfully"))
                {
                    message = "Bank details submitted successfully";
                }
                MainMenuController.instance.ShowMessage(message, () =>
                 {
                     GetKYCStatus();
                 }, "OK");
                break;


            case RequestType.GetKycDetails:


                JsonData _responce = JsonMapper.ToObject(serverResponse);
                MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
                // Comparing the text with Contains("1") accepts both a numeric 1 and the string
                // "1".
                if (_responce["success"].ToString().Contains("1"))
                {

                    kycStatus = new KYCStatus();
                    kycStatus.adharNumber = _responce["data"]["adharCard_no"].ToString();
                    kycStatus.adharStatus = _responce["data"]["is_aadharVerified"].ToString();
                    kycStatus.panNumber = _responce["data"]["panCard_no"].ToString();
                    kycStatus.panStatus = _responce["data"]["is_panVerified"].ToString();

                    JsonData accno = _responce["data"]["accno"];
                    JsonData acc_holderName = _responce["data"]["acc_holderName"];
                    JsonData ifsc = _responce["data"]["ifsc"];
                    JsonData bank_name = _responce["data"]["bank_name"];
                    JsonData bank_city = _responce["data"]["bank_city"];
                    JsonData is_bankVerified = _responce["data"]["is_bankVerified"];
                    JsonData kyc_status = _responce["data"]["kyc_status"];

                    // Each bank field becomes an empty string when its JsonData is null, so
                    // UpdateKYCUI and the withdraw forms never get a null string from these
                    // fields.
                    kycStatus.bankAcNumber = accno == null ? "" : accno.ToString();
                    kycStatus.bankAcName = acc_holderName == null ? "" : acc_holderName.ToString();
                    kycStatus.bankIfsc = ifsc == null ? "" : ifsc.ToString();
                    kycStatus.bankName = bank_name == null ? "" : bank_name.ToString();
                    kycStatus.bankCity = bank_city == null ? "" : bank_city.ToString();
                    kycStatus.isBankVerified = is_bankVerified == null ? "" : is_bankVerified.ToString();
                    kycStatus.isKycVerified = kyc_status == null ? "" : kyc_status.ToString();

                    UpdateKYCUI();
                }
                break;


            case RequestType.GetReferalHistory:

                JsonData _referalHistoryData = JsonMapper.ToObject(serverResponse);
                MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
                if (!_referalHistoryData["success"].ToString().Contains("1"))
                {
                    MainMenuController.instance.ShowMessage(_referalHistoryData["message"].ToString(), null, "OK");
                }
                else
                {
                    // One row per entry in "result", numbered from 1. The date is shown as day,
                    // month and year joined by colons with no zero padding.
                    for (int i = 0; i < _referalHistoryData["result"].Count; i++)
                    {
                        GameObject gm = Instantiate(referalPointObj, referalPointContainer);
                        gm.transform.Find("sr").GetComponent<Text>().text = (i + 1) + "";
                        gm.transform.Find("username").GetComponent<Text>().text = _referalHistoryData["result"][i]["referralUser"].ToString();
                        gm.transform.Find("rewardPoint").GetComponent<Text>().text = _referalHistoryData["result"][i]["singupAmt"].ToString();
                        DateTime d = DateTime.Parse(_referalHistoryData["result"][i]["date"].ToString());
                        Debug.Log(d);
                        gm.transform.Find("date").GetComponent<Text>().text = (d.Day) + ":" + (d.Month) + ":" + (d.Year);
                    }
                }

                break;

            case RequestType.GetGameHistory:
                JsonData _gameHistoryData = JsonMapper.ToObject(serverResponse);
                MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);

                if (!_gameHistoryData["success"].ToString().Contains("1"))
                {
                    MainMenuController.instance.ShowMessage(_gameHistoryData["message"].ToString(), null, "OK");
                }
                else
                {
                    for (int i = 0; i < _gameHistoryData["result"].Count; i++)
                    {
                        GameObject gm = Instantiate(gameHistoryObj, gameHistoryContainer);
                        gm.transform.Find("sr").GetComponent<Text>().text = (i + 1) + "";
                        gm.transform.Find("tableid").GetComponent<Text>().text = _gameHistoryData["result"][i]["tableId"].ToString();
                        gm.transform.Find("gametype").GetComponent<Text>().text = _gameHistoryData["result"][i]["gameType"].ToString();
                        gm.transform.Find("betvalue").GetComponent<Text>().text = _gameHistoryData["result"][i]["betValue"].ToString();
                        // The sign is "+" only when isWin is exactly "Win", otherwise "-". Win
                        // with 50 shows "Win\n(+50)"; Loss with 20 shows "Loss\n(-20)".
                        gm.transform.Find("winloss").GetComponent<Text>().text = _gameHistoryData["result"][i]["isWin"].ToString() + "\n(" + (_gameHistoryData["result"][i]["isWin"].ToString() == "Win" ? "+" : "-") + _gameHistoryData["result"][i]["winOrLossAmount"].ToString() + ")";

                        DateTime d = DateTime.Parse(_gameHistoryData["result"][i]["dateAndTime"].ToString());
                        Debug.Log(d);
                        gm.transform.Find("date").GetComponent<Text>().text = (d.Day) + ":" + (d.Month) + ":" + (d.Year);
                    }
                }
                break;

            case RequestType.WithdrawAmount:

                MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING);
                JsonData redeemData = JsonMapper.ToObject(serverResponse);
                string responceMessage = redeemData["msg"].ToString();
                // The player sees the server's "msg" on failure. On success the confirmation and
                // the balance refresh happen only when the message contains the expected success
                // text.
                if (!redeemData["status"].Equals(true))
                {
                    MainMenuController.instance.ShowMessage(responceMessage, null, "OK");
                }
                else
                {
                    if (responceMessage.Contains("Withdraw amount successfully"))
                    {
                        MainMenuController.instance.ShowMessage("Withdraw request submitted successfully.", () =>
                        {
                            UpdateData();

                        }, "OK");
                    }
                }
                break;
            case RequestType.GetTransaction:

                // Parsed with Json.NET into typed classes, unlike the other handlers, which read
                // LitJson JsonData.
                Transaction_data transactionData = JsonConvert.DeserializeObject<Transaction_data>(serverResponse);

                if (transactionData.success == 1)
                {
                    if (transactionData.data.Count > 0)
                    {
                        foreach (var _data in transactionData.data)
                        {
                            // Each inner list is reversed before merging; because
                            // SpawnHistoryData_ sorts by created, this affects only items with
                            // equal timestamps.
                            _data.Reverse();
                        }

                        SpawnHistoryData_(transactionData.data);
                    }
                    else
                    {
                        MainMenuController.instance.ShowMessage("No record found", null, "OK");
                    }
                }
                else
                {
                    MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                }

                // The loading screen is hidden after every branch, including the failure messages.
                MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);

                break;


            // After the referral amount update, sends a login built like the one in UpdateData, so
            // the balances reload through the Login case.
            case RequestType.UpdateReferredAmount:
                JsonMapper.ToObject(serverResponse);

                LoginData loginData = new LoginData();

                LoginType loginType = GlobalGameManager.instance.GetLoginType();
                // Phone logins send the mobile number and password; any other login type sends
                // socialId in both fields.
                loginData.email = (loginType == LoginType.Phone) ? playerPersonalDetails.mobileNo : playerPersonalDetails.socialId;
                loginData.password = (loginType == LoginType.Phone) ? playerPersonalDetails.password : playerPersonalDetails.socialId;
                loginData.LoginType = (loginType == LoginType.Phone) ? "phone" : "Facebook";
                loginData.deviceId = GlobalGameManager.instance.GetDeviceId();

                string jsonString = JsonMapper.ToJson(loginData);

                WebServices.instance.SendRequest(RequestType.Login, jsonString, true, true, OnServerResponseFound, OnProgressBarUpdated);
                break;

            case RequestType.Login:
                if (serverResponse.Length > 0)
                {
                    JsonData mData = JsonMapper.ToObject(serverResponse);
                    if (mData["status"].Equals(true))
                    {
                        playerPersonalDetails.userName = mData["result"]["userName"].ToString();
                        playerPersonalDetails.emailId = mData["result"]["emailId"].ToString();
                        playerPersonalDetails.mobileNo = mData["result"]["mobile"].ToString();
                        playerPersonalDetails.countryName = mData["result"]["countryName"].ToString();
                        playerPersonalDetails.socialId = mData["result"]["socialId"].ToString();
                        // The image URL is taken from a non-empty userProfile field, else from the social id.
                        if (mData["result"]["userProfile"] != null && mData["result"]["userProfile"].ToString().Length > 0)
                        {
                            playerPersonalDetails.userProfileImageUrl = mData["result"]["userProfile"].ToString();
                        }
                        else if (mData["result"]["socialId"] != null && mData["result"]["socialId"].ToString().Length > 0)
                        {
                            playerPersonalDetails.userProfileImageUrl = GlobalGameManager.instance.GetFacebookImageURL(mData["result"]["socialId"].ToString());
                        }

                        if (mData["result"]["referalCode"] != null && mData["result"]["referalCode"].ToString().Length > 0)
                        {
                            playerPersonalDetails.referralCode = mData["result"]["referalCode"].ToString();
                        }

                        if (mData["result"]["mainWallet"] != null && mData["result"]["mainWallet"].ToString().Length > 0)
                        {
                            // gamePoints slots set from mainWallet: [1] and [3] keep it, while [0]
                            // and [5] are overwritten further down with the combined total and the
                            // winnings.
                            playerPersonalDetails.gamePoints[(int)GamePoints.MainWallet] = Utility.DeleteDecimals(mData["result"]["mainWallet"].ToString());
                        }
                        else
                        {
                            playerPersonalDetails.gamePoints[(int)GamePoints.MainWallet] = "000";
                        }


                        if (mData["result"]["mainWallet"] != null && mData["result"]["mainWallet"].ToString().Length > 0)
                        {
                            playerPersonalDetails.gamePoints[(int)GamePoints.TotalCoins] = Utility.DeleteDecimals(mData["result"]["mainWallet"].ToString());
                        }
                        else
                        {
                            playerPersonalDetails.gamePoints[(int)GamePoints.TotalCoins] = "000";
                        }



                        playerPersonalDetails.clubid = mData["result"]["club_id"].ToString();


                        // Requires GlobalGameManager.club_list to hold an entry whose id matches
                        // club_id, because name is read straight from the Find result.
                        Club_name.text = GlobalGameManager.club_list.Find(x => x.id == playerPersonalDetails.clubid).name;




                        // Both winnings labels change only when the raw response text mentions
                        // winWallet; otherwise they keep their previous values.
                        if (serverResponse.Contains("winWallet"))
                        {
                            if (mData["result"]["winWallet"] != null && mData["result"]["winWallet"].ToString().Length > 0)
                            {
                                winningCoinText.text = withdrawableText.text = mData["result"]["winWallet"].ToString();
                            }
                            else
                            {
                                winningCoinText.text = withdrawableText.text = "0";
                            }
                        }


                        if (mData["result"]["mainWallet"] != null && mData["result"]["mainWallet"].ToString().Length > 0)
                        {
                            playerPersonalDetails.gamePoints[(int)GamePoints.DepositWallet] = Utility.DeleteDecimals(mData["result"]["mainWallet"].ToString());
                        }
                        else
                        {
                            playerPersonalDetails.gamePoints[(int)GamePoints.DepositWallet] = "0";
                        }


                        if (mData["result"]["mainWallet"] != null && mData["result"]["mainWallet"].ToString().Length > 0)
                        {
                            playerPersonalDetails.gamePoints[(int)GamePoints.WinWallet] = Utility.DeleteDecimals(mData["result"]["mainWallet"].ToString());
                        }
                        else
                        {
                            playerPersonalDetails.gamePoints[(int)GamePoints.WinWallet] = "0";
                        }

                        if (mData["result"]["mainWallet"] != null && mData["result"]["mainWallet"].ToString().Length > 0)
                        {
                            playerPersonalDetails.mainWallet = Utility.DeleteDecimals(mData["result"]["mainWallet"].ToString());
                        }
                        else
                        {
                            playerPersonalDetails.mainWallet = "0";
                        }

                        if (mData["result"]["winWallet"] != null && mData["result"]["winWallet"].ToString().Length > 0)
                        {
                            playerPersonalDetails.winWallet = Utility.DeleteDecimals(mData["result"]["winWallet"].ToString());
                        }
                        else
                        {
                            playerPersonalDetails.winWallet = "0";
                        }

                        // Slot 0 becomes main plus winnings: main "120" and win "30" give "150".
                        // Slot 5 holds the winnings alone, and totalCoinSpentText shows it below.
                        playerPersonalDetails.gamePoints[(int)GamePoints.TotalCoins] = (float.Parse(playerPersonalDetails.mainWallet) + float.Parse(playerPersonalDetails.winWallet)).ToString();
                        playerPersonalDetails.gamePoints[(int)GamePoints.WinWallet] = playerPersonalDetails.winWallet;





                        // Every gamePointsText label is formatted through
                        // Utility.ConvertAmountText; index 0 also fills the three coin labels with
                        // the combined total.
                        for (int i = 0; i < gamePointsText.Length; i++)
                        {
                            if (i == 0)
                            {

                                coinsText.text = Utility.ConvertAmountText(playerPersonalDetails.gamePoints[i] ?? "");
                                coinsText_profile.text = Utility.ConvertAmountText(playerPersonalDetails.gamePoints[(int)GamePoints.TotalCoins] ?? "");
                                coinTextInRedeemScreen.text = Utility.ConvertAmountText(playerPersonalDetails.gamePoints[i] ?? "");
                            }
                            gamePointsText[i].text = Utility.ConvertAmountText(playerPersonalDetails.gamePoints[i] ?? "");


                        }


                        // Shows the raw mainWallet text, without DeleteDecimals or amount
                        // formatting.
                        totalReward.text = mData["result"]["mainWallet"].ToString();
                        refferalCodeText.text = playerPersonalDetails.referralCode;

                        userNameInputField.text = userNameText.text = playerPersonalDetails.userName;
                        emailIdInputField.text = playerPersonalDetails.emailId;
                        mobileNoInputField.text = playerPersonalDetails.mobileNo;
                        countrySelectionDropDown.captionText.text = playerPersonalDetails.countryName;

                        totalCoinSpentText.text = playerPersonalDetails.gamePoints[(int)GamePoints.WinWallet];

                        // The updated details are stored globally before UpdateAllText so the main
                        // menu reads the new values. The profile image download and the KYC
                        // request then start.
                        GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                        MainMenuController.instance.UpdateAllText();

                        Debug.LogError("user profile image url  = " + playerPersonalDetails.userProfileImageUrl);

                        WebServices.instance.DownloadImage(playerPersonalDetails.userProfileImageUrl, "userProfile", MainMenuController.instance.OnUserProfileDownloaded);
                        GetKYCStatus();

                    }
                    else if (serverResponse.Contains("User is blocked by admin"))
                    {
                        // Offers to open the portal to contact support; "Cancel" runs an empty
                        // action.
                        MainMenuController.instance.ShowMessage("Your record is obstructed by administrator please reach us to unblock your account.", () => Application.OpenURL(GlobalGameManager.instance.GetPortalURL()), () => { }, "Contact Us", "Cancel");

                    }
                }

                break;
            default:
                Debug.LogError("Unexpected Request type found = " + requestType + "  expecting login ... ");
                break;
        }

        // Runs after every handled response, but not after the early returns for errors or empty
        // replies.
        Debug.Log("Enter in PlayerProfileManager data = " + GlobalGameManager.instance.GetPlayerPersonalDetails().userName);

    }

    /// <summary>
    /// Same request as the bank withdrawal with type "upi" and the given upi_id. It leaves
    /// redeemInputField alone because OnSubmitPaytmMobile clears it.
    /// </summary>
    public IEnumerator send_withdraw_request_Payupi(string amount, string upiid)
    {

        Debug.Log("transaction data api call satrt");


        WWWForm form = new WWWForm();


        form.AddField("user_id", GlobalGameManager.USER_ID);
        form.AddField("type", "upi");
        form.AddField("bank_account_no", kycStatus.bankAcNumber);
        form.AddField("bank_ifsc_code", kycStatus.bankIfsc);
        form.AddField("bank_account_name", kycStatus.bankAcName);
        form.AddField("upi_id", upiid);
        form.AddField("amount", amount);

        UnityWebRequest requist = UnityWebRequest.Post("https://node.gameserver.example/withdraw", form);

        yield return requist.SendWebRequest();
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
        if (requist.isNetworkError || requist.isHttpError)
        {
            MainMenuController.instance.ShowMessage(requist.error, null, "OK");
            yield break;
        }

        Debug.Log("transaction responce = " + requist.downloadHandler.text);
        withdraw _data = JsonConvert.DeserializeObject<withdraw>(requist.downloadHandler.text);


        if (_data.success == 1)
        {
            UpdateData();
            MainMenuController.instance.ShowMessage("WithDraw Request is send Successfully.", null, "OK");
        }
        else
        {
            MainMenuController.instance.ShowMessage(_data.message, null, "OK");
        }



    }

    public void OnSubmitPaytmMobile(InputField field)
    {
        // The only check is that the text contains "@", so "name@bank" passes.
        if (!field.text.Contains("@"))
        {
            MainMenuController.instance.ShowMessage("Please enter valid UPI ID", null, "OK");
            return;
        }
        // The coroutine runs up to its first yield inside StartCoroutine, so the loading screen is
        // shown after the request is sent and hidden by the coroutine when the reply arrives.
        StartCoroutine(send_withdraw_request_Payupi(paytmRedeemAmount.ToString(), field.text));

        redeemInputField.text = "";
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
        EnterPaytmNumber(false);
    }

    /// <summary>
    /// Each preset target is one below the screen that opens, because OnClickOnArrowButtons(false)
    /// increments before it activates. kyc sets 1 and opens screen 2, which UpdateKYCUI fills;
    /// withdraw opens 4 and transaction opens 7. Without a preset, -1 opens screen 0.
    /// </summary>
    private void Start()
    {

        playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
        currentScreenIndex = -1;
        if (MainMenuController.instance.profile_screen_type == profile_screens_enums.support)
        {
            MainMenuController.instance.isSupportProfile = false;
            currentScreenIndex = 9;
        }
        else if (MainMenuController.instance.profile_screen_type == profile_screens_enums.withdraw)
        {
            MainMenuController.instance.isSupportProfile = false;
            currentScreenIndex = 3;
        }
        else if (MainMenuController.instance.profile_screen_type == profile_screens_enums.transaction)
        {
            MainMenuController.instance.isSupportProfile = false;
            currentScreenIndex = 6;
        }
        else if (MainMenuController.instance.profile_screen_type == profile_screens_enums.kyc)
        {
            MainMenuController.instance.isSupportProfile = false;
            currentScreenIndex = 1;
        }
        OnClickOnArrowButtons(false);


        // UpdateData's login reply fills the wallet and profile fields and then requests KYC
        // details.
        UpdateData();
        if (GlobalGameManager.playerProfileImage != null)
        {

            OnProfileDownloaded();
        }
    }

    /// <summary>
    /// Rebuilds the login payload from the stored player details and sends it again, so the Login
    /// case reloads every balance. The progress bar is reset first so OnProgressBarUpdated fills it
    /// from zero.
    /// </summary>
    private void UpdateData()
    {
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
        playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
        LoginData loginData = new LoginData();

        LoginType loginType = GlobalGameManager.instance.GetLoginType();
        loginData.email = (loginType == LoginType.Phone) ? playerPersonalDetails.mobileNo : playerPersonalDetails.socialId;
        loginData.password = (loginType == LoginType.Phone) ? playerPersonalDetails.password : playerPersonalDetails.socialId;
        loginData.LoginType = (loginType == LoginType.Phone) ? "phone" : "Facebook";
        loginData.deviceId = GlobalGameManager.instance.GetDeviceId();

        if (progressBarImage != null)
        {
            progressBarImage.fillAmount = 0;
        }

        string jsonString = JsonMapper.ToJson(loginData);

        WebServices.instance.SendRequest(RequestType.Login, jsonString, true, true, OnServerResponseFound, OnProgressBarUpdated);
    }

    /// <summary>
    /// Writes numbers, status texts and status colours to the KYC screen (subScreens[2]) and
    /// pre-fills the bank form (subScreens[3]) from kycStatus. The submit button reads "Update"
    /// only when the bank status is exactly "Verified".
    /// </summary>
    private void UpdateKYCUI()
    {
        Transform kyc = subScreens[2].transform;
        kyc.Find("Adhar/Text").GetComponent<Text>().text = kycStatus.adharNumber;
        kyc.Find("Pan/Text").GetComponent<Text>().text = kycStatus.panNumber;

        kyc.Find("Adhar/Status").GetComponent<Text>().text = kycStatus.adharStatus;
        kyc.Find("Pan/Status").GetComponent<Text>().text = kycStatus.panStatus;

        kyc.Find("Adhar/Status").GetComponent<Text>().color = GetKycStatusColor(kycStatus.adharStatus);
        kyc.Find("Pan/Status").GetComponent<Text>().color = GetKycStatusColor(kycStatus.panStatus);

        kyc.Find("BankDetails/Text").GetComponent<Text>().text = kycStatus.bankAcNumber;
        kyc.Find("BankDetails/Status").GetComponent<Text>().text = kycStatus.isBankVerified;
        kyc.Find("BankDetails/Status").GetComponent<Text>().color = GetKycStatusColor(kycStatus.isBankVerified);


        Transform bankDetails = subScreens[3].transform;
        bankDetails.Find("Number").GetComponent<InputField>().text = kycStatus.bankAcNumber;
        bankDetails.Find("Name").GetComponent<InputField>().text = kycStatus.bankAcName;
        bankDetails.Find("IFSC").GetComponent<InputField>().text = kycStatus.bankIfsc;
        bankDetails.Find("BankName").GetComponent<InputField>().text = kycStatus.bankName;
        bankDetails.Find("City").GetComponent<InputField>().text = kycStatus.bankCity;
        bankDetails.Find("Submit/Text").GetComponent<Text>().text = (kycStatus.isBankVerified == "Verified") ? "Update" : "Submit";

    }

    private void UpdateUserReferrAmount()
    {
        Debug.Log("Updating Referal Amount");
        string jsonString = "{\"userId\":\"" + GlobalGameManager.USER_ID + "\"}";
        WebServices.instance.SendRequest(RequestType.UpdateReferredAmount, jsonString, true, true, OnServerResponseFound);
    }

    private IEnumerator WaitForFormData(WWW www, RequestType request)
    {
        int counter = 0;
        int timeoutCounter = 120;
        if (progressBarImage != null)
        {
            progressBarImage.fillAmount = 0;
        }
        while (www.progress < 1 && counter < timeoutCounter)
        {
            OnProgressBarUpdated(www.progress, request);
            yield return new WaitForSeconds(0.1f);
            counter++;
        }


        yield return new WaitUntil(() => www.isDone);
        OnProgressBarUpdated(www.progress, request);

        Debug.Log("update profile response found = " + www.text);
        JsonData result = JsonMapper.ToObject(www.text);
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
        MainMenuController.instance.ShowMessage(result["message"].ToString(), null, "OK");

        // On the success text the form values are copied into the stored details, and the photo
        // shown in the profile view becomes the cached profile image. The as cast gives null when
        // that texture is not a Texture2D.
        if (result["message"].ToString().Contains("Profile updated successfully"))
        {
            playerPersonalDetails.userName = userNameInputField.text;
            playerPersonalDetails.emailId = emailIdInputField.text;
            playerPersonalDetails.mobileNo = mobileNoInputField.text;
            playerPersonalDetails.countryName = countrySelectionDropDown.captionText.text;

            GlobalGameManager.playerProfileImage = profileImage.transform.Find("Mask/Photo").GetComponent<RawImage>().texture as Texture2D;


            GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
            MainMenuController.instance.UpdateUserProfile();
            MainMenuController.instance.UpdateAllText();
        }
        else
        {
            Debug.LogError("Cannot update profile");
        }
    }

    /// <summary>
    /// Posts the profile form to GAME_URLS[9] and waits for the full reply, without progress
    /// updates. It resets the bar, hides the loading screen and shows the server message (or the request's error).
    /// </summary>
    private IEnumerator WaitForFormData_image(WWWForm www_form, RequestType request)
    {
        UnityWebRequest www = UnityWebRequest.Post(GameConstants.GAME_URLS[(int)RequestType.UpdateUserProfile], www_form);

        yield return www.SendWebRequest();
        if (progressBarImage != null)
        {
            progressBarImage.fillAmount = 0;
        }
        if (www.isNetworkError || www.isHttpError)
        {
            MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
            MainMenuController.instance.ShowMessage(www.error, null, "OK");
            yield break;
        }


        Debug.Log("update profile response found = " + www.downloadHandler.text);
        JsonData result = JsonMapper.ToObject(www.downloadHandler.text);
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, false);
        MainMenuController.instance.ShowMessage(result["message"].ToString(), null, "OK");

        // A reply is treated as a success only when its message contains this text; anything else
        // leaves the stored details unchanged.
        if (result["message"].ToString().Contains("Profile updated successfully"))
        {
            playerPersonalDetails.userName = userNameInputField.text;
            playerPersonalDetails.emailId = emailIdInputField.text;
            playerPersonalDetails.mobileNo = mobileNoInputField.text;
            playerPersonalDetails.countryName = countrySelectionDropDown.captionText.text;

            GlobalGameManager.playerProfileImage = profileImage.transform.Find("Mask/Photo").GetComponent<RawImage>().texture as Texture2D;


            GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
            MainMenuController.instance.UpdateUserProfile();
            MainMenuController.instance.UpdateAllText();
        }
        else
        {
            Debug.LogError("Cannot update profile");
        }
    }
}
