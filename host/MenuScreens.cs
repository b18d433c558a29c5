// The card game's menu screens (ScreenType prefabs of MainMenuController) and the scripts on them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GamesHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// The account screens: REGISTRATION's windows (sign in, update password, forgot password),
        /// PLAYER_PROFILE with its ten sub-screens, FORTUNE_WHEEL, and the coupon on PAYMENT.
        /// </summary>
        static void MenuScreens(MainMenuController controller)
        {
            // Finds or creates the object at the path, makes sure it has a T, and returns that
            // component.
            T Ui<T>(GameObject parent, string path) where T : Component
            {
                return SceneBuilder.Child(parent, path, typeof(T)).GetComponent<T>();
            }
            // A row template kept as a prefab outside the scene, with one Text child for each name
            // given.
            GameObject Row(string name, params string[] texts)
            {
                GameObject row = SceneBuilder.Prefab(name);
                foreach (string text in texts) Ui<Text>(row, text);
                return row;
            }
            // The caption is the dropdown's "Label" Text child. Options are added in the order
            // given; with none, the list stays empty and the page code has to fill it.
            Dropdown Choice(GameObject parent, string path, params string[] options)
            {
                Dropdown dropdown = Ui<Dropdown>(parent, path);
                dropdown.captionText = Ui<Text>(dropdown.gameObject, "Label");
                dropdown.AddOptions(options.ToList());
                return dropdown;
            }
            // REGISTRATION already carries RegistationController, read with GetComponent and not
            // added. Its windows array must hold at least two entries.
            GameObject[] screens = controller.screens;
            controller.gameObject.AddComponent<SoundManager>();

            GameObject registration = screens[(int)ScreenType.REGISTRATION];
            RegistationController windows = registration.GetComponent<RegistationController>();
            // The existing sign-in and update windows are kept, and a new ForgotPassword child is
            // appended as the third window.
            GameObject signIn = windows.windows[0], update = windows.windows[1], forgot = SceneBuilder.Child(registration, "ForgotPassword");
            // The array is replaced with exactly these three, dropping any further windows it had.
            windows.windows = new[] { signIn, update, forgot };
            windows.mobileNoInputField = Ui<InputField>(signIn, "Mobile");
            windows.passwordInputField = Ui<InputField>(signIn, "Password");
            windows.oldPasswordInputField = Ui<InputField>(update, "OldPassword");
            windows.newPasswordInputField = Ui<InputField>(update, "NewPassword");
            windows.confirmPasswordInputField = Ui<InputField>(update, "ConfirmPassword");
            windows.forgotPasswordMobileInputField = Ui<InputField>(forgot, "Mobile");
            forgot_password_controller forgotPassword = forgot.AddComponent<forgot_password_controller>();
            // The forgot-password step's mobile object is the same InputField object that the
            // registration controller holds.
            forgotPassword.forgot_password_object_enter_mobile = new[] { windows.forgotPasswordMobileInputField.gameObject };
            forgotPassword.enter_otp_screen = SceneBuilder.Child(forgot, "EnterOtp");
            forgotPassword.Otp_input = Ui<InputField>(forgotPassword.enter_otp_screen, "Otp");
            forgotPassword.change_password_screen = SceneBuilder.Child(forgot, "ChangePassword");
            forgotPassword.new_password = Ui<InputField>(forgotPassword.change_password_screen, "NewPassword");
            forgotPassword.confirm_password = Ui<InputField>(forgotPassword.change_password_screen, "ConfirmPassword");
            // Only the sign-in window starts visible. The update and forgot windows, and the
            // forgot flow's OTP and change-password steps, all start hidden.
            foreach (GameObject hidden in new[] { update, forgot, forgotPassword.enter_otp_screen, forgotPassword.change_password_screen }) hidden.SetActive(false);

            GameObject profile = screens[(int)ScreenType.PLAYER_PROFILE];
            PlayerProfileManager manager = profile.AddComponent<PlayerProfileManager>();
            string[] subScreens = { "Account", "Profile", "Kyc", "BankDetails", "Withdraw", "Transactions", "GameHistory", "Documents", "Support", "ReferralHistory" };
            // sub[i] follows the order of subScreens. The indexes below rely on it: 0 Account, 1
            // Profile, 2 Kyc, 3 BankDetails, 4 Withdraw, 5 Transactions, 6 GameHistory, 7
            // Documents, 8 Support, 9 ReferralHistory.
            GameObject[] sub = manager.subScreens = subScreens.Select(name => SceneBuilder.Child(profile, "Screens/" + name)).ToArray();
            manager.headerText = Ui<Text>(profile, "Header");
            manager.coinsText = Ui<Text>(profile, "Coins");
            manager.loadingScreen = SceneBuilder.Child(profile, "Loading");
            manager.loadingScreen.SetActive(false);
            manager.profileImage = Ui<Image>(profile, "ProfileImage");
            // These children are only created, not assigned to a field; the profile image keeps
            // its photo under a mask, plus a loading object.
            Ui<RawImage>(manager.profileImage.gameObject, "Mask/Photo");
            SceneBuilder.Child(manager.profileImage.gameObject, "Loading");
            manager.userNameText = Ui<Text>(sub[0], "UserName");
            manager.coinsText_profile = Ui<Text>(sub[0], "Coins");
            manager.winningCoinText = Ui<Text>(sub[0], "Winnings");
            manager.totalReward = Ui<Text>(sub[0], "TotalReward");
            manager.totalCoinSpentText = Ui<Text>(sub[0], "CoinsSpent");
            manager.refferalCodeText = Ui<Text>(sub[0], "ReferralCode");
            manager.Club_name = Ui<Text>(sub[0], "Club");
            // One Text under Points/ for each GamePoints name, in GetNames order.
            manager.gamePointsText = System.Enum.GetNames(typeof(GamePoints)).Select(name => Ui<Text>(sub[0], "Points/" + name)).ToArray();
            GameObject details = manager.playerDetailsPanel = SceneBuilder.Child(sub[1], "Details");
            Ui<RawImage>(details, "PlayerProfile/Mask/Photo");
            manager.userNameInputField = Ui<InputField>(details, "Name");
            manager.emailIdInputField = Ui<InputField>(details, "Email");
            manager.mobileNoInputField = Ui<InputField>(details, "Mobile");
            manager.countrySelectionDropDown = Choice(details, "Country", "India", "Nepal", "Sri Lanka");
            // The sprites are every Sprite found in the Resources "Avatars" folder.
            Ui<avatar_controller>(sub[1], "Avatars").avatar_sprites = Resources.LoadAll<Sprite>("Avatars");
            DateManager dateOfBirth = Ui<DateManager>(sub[1], "DateOfBirth");
            // The Day, Month and Year dropdowns get no options here.
            dateOfBirth.dateField = Choice(dateOfBirth.gameObject, "Day");
            dateOfBirth.monthField = Choice(dateOfBirth.gameObject, "Month");
            dateOfBirth.yearField = Choice(dateOfBirth.gameObject, "Year");
            // OnValueChange is added as a persistent listener, the kind the inspector stores, on
            // Month and Year only. Changing Day does not call it.
            foreach (Dropdown field in new[] { dateOfBirth.monthField, dateOfBirth.yearField }) UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(field.onValueChanged, dateOfBirth.OnValueChange);
            // BirthDate gets both an InputField and CreateValidDOb. Its Text child, made by Ui,
            // becomes the validator's output.
            SceneBuilder.Child(sub[1], "BirthDate", typeof(InputField), typeof(CreateValidDOb)).GetComponent<CreateValidDOb>().outputText = Ui<Text>(sub[1], "BirthDate/Text");
            // Each Kyc row gets Text and Status children, which no field here references.
            foreach (string row in new[] { "Adhar", "Pan", "BankDetails" })
            {
                Ui<Text>(sub[2], row + "/Text");
                Ui<Text>(sub[2], row + "/Status");
            }
            foreach (string field in new[] { "Number", "Name", "IFSC", "BankName", "City" }) Ui<InputField>(sub[3], field);
            Ui<Text>(sub[3], "Submit/Text");
            manager.withdrawableText = Ui<Text>(sub[4], "Withdrawable");
            manager.coinTextInRedeemScreen = Ui<Text>(sub[4], "Coins");
            manager.redeemInputField = Ui<InputField>(sub[4], "Amount");
            // The UPI field's object is what the manager holds as enterPaytmNumber, and it starts
            // hidden.
            manager.enterPaytmNumber = Ui<InputField>(sub[4], "UpiId").gameObject;
            manager.enterPaytmNumber.SetActive(false);
            manager.transactionDataContainer = SceneBuilder.Child(sub[5], "Rows").transform;
            // Transaction rows have ten Text children. The status Text also gets an Icon Image
            // under it at the next line.
            manager.transactionDataObj = Row("TransactionRow", "srno", "type", "amount", "orderId", "status", "time", "Amount", "Header_", "Header_small", "Date");
            Ui<Image>(manager.transactionDataObj, "status/Icon");
            manager.gameHistoryContainer = SceneBuilder.Child(sub[6], "Rows").transform;
            manager.gameHistoryObj = Row("GameHistoryRow", "sr", "tableid", "gametype", "betvalue", "winloss", "date");
            manager.adhaarCardInputField = Ui<InputField>(sub[7], "AdhaarNumber");
            manager.panCardInputField = Ui<InputField>(sub[7], "PanNumber");
            manager.adhaarFrontImageObject = Ui<RawImage>(sub[7], "AdhaarFront").gameObject;
            manager.adhaarBackImageObject = Ui<RawImage>(sub[7], "AdhaarBack").gameObject;
            manager.PanImageObject = Ui<RawImage>(sub[7], "Pan").gameObject;
            foreach (GameObject preview in new[] { manager.adhaarFrontImageObject, manager.adhaarBackImageObject, manager.PanImageObject }) preview.SetActive(false);
            manager.feedBackField = Ui<InputField>(sub[8], "Feedback");
            manager.referalEmailAddressInputField = Ui<InputField>(sub[8], "ReferralEmail");
            manager.referalPointContainer = SceneBuilder.Child(sub[9], "Rows").transform;
            manager.referalPointObj = Row("ReferralRow", "sr", "username", "rewardPoint", "date");

            GameObject wheelScreen = screens[(int)ScreenType.FORTUNE_WHEEL];
            FortuneWheelScript wheel = wheelScreen.AddComponent<FortuneWheelScript>();
            wheel.wheel = SceneBuilder.Child(wheelScreen, "Wheel").transform;
            // Fifteen slots, Slot0 to Slot14, each with a Text child, under the Wheel object the
            // script turns.
            for (int i = 0; i < 15; i++) Ui<Text>(wheel.wheel.gameObject, "Slot" + i + "/Text");
            wheel.remainingTimeText = Ui<Text>(wheelScreen, "RemainingTime");

            GameObject payment = screens[(int)ScreenType.PAYMENT];
            payment.AddComponent<CouponScript>().couponField = Ui<InputField>(payment, "CouponCode");
        }

        /// <summary>The card game's part of the menu: TABLE_SELECTION lists the rooms (one button a room, the
        /// server's list holding the rooms against the computer too), and the check for a table left running.</summary>
        static void TableSelectionScreen(MainMenuController controller)
        {
            // Each room is a clone of roomPrefab: an Image and Button with a Text child.
            var tables = controller.screens[(int)ScreenType.TABLE_SELECTION].AddComponent<TableSelectionScript>();
            tables.roomPrefab = SceneBuilder.Prefab("Room", typeof(Image), typeof(Button));
            SceneBuilder.Child(tables.roomPrefab, "Text", typeof(Text));
            // This goes on the menu object itself, not on a screen, so it exists as soon as the
            // menu does.
            SceneBuilder.Child(controller.gameObject, "CheckPreviousGameStatus", typeof(CheckPreviousGameStatus));
        }
    }
}
