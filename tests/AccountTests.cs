/*
 * Checks the hub's account features end to end by driving the menu scenes with text commands and
 * reading back what the screens and GlobalGameManager show. A test starts a hub session, sends
 * call, type, click and key commands through Do, and waits between steps with Run or RunUntil.
 * Results and errors mostly arrive in the Layer3 message dialog, which is read through Shown and
 * WaitForMessage and closed with Ok. SignIn and OpenProfile are the shared route to a signed-in
 * profile screen, and Offline wraps commands whose requests must fail for lack of a network.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>The hub's account, profile and wallet jobs, each from the menu screens; every test signs in its own seeded account.</summary>
    public class AccountTests : Engine
    {
        /// <summary>
        /// Paths are joined by plain concatenation: Registration is
        /// MainMenu(Clone)/Layer1/REGISTRATION, and Screens ends in a slash so a screen path such
        /// as Account/Coins is appended as it is.
        /// </summary>
        const string Menu = "MainMenu(Clone)", Registration = Menu + "/Layer1/REGISTRATION", Profile = Menu + "/Layer1/PLAYER_PROFILE";
        const string Message = Menu + "/Layer3/MESSAGE", Screens = Profile + "/Screens/";
        /// <summary>
        /// Set by SignIn or by a test that calls Start itself; Do goes through it, so one of those
        /// has to run first.
        /// </summary>
        GamesHost.Session session;

        /// <summary>
        /// Executes the commands in order; Assert.True carries the command text as its message, so
        /// a refused command stops the test and names itself.
        /// </summary>
        void Do(params string[] commands)
        {
            foreach (string command in commands) Assert.True(session.Execute(command), command);
        }

        static string Shown(string path)
        {
            GameObject go = GameObject.Find(path);
            // A missing object gives null, which the tests use to mean a dialog or screen is
            // absent; otherwise an InputField's text wins over a Text component on the same
            // object.
            return go == null ? null : go.GetComponent<InputField>()?.text ?? go.GetComponent<Text>().text;
        }

        void WaitForMessage(string text)
        {
            // Exact match only: while the dialog is missing, Shown returns null, which never
            // equals the awaited text, so the wait goes on.
            RunUntil(() => Shown(Message + "/messageText") == text);
        }

        void Ok(string button = "okButton")
        {
            // The button is a child of the message dialog; okButton is the default, and tests pass
            // yesButton or noButton for two-choice dialogs.
            Do("click " + Message + "/" + button);
            Run(0.1f);
        }

        /// <summary>Runs the commands with the device offline: requests sent meanwhile fail as connection errors.</summary>
        void Offline(params string[] commands)
        {
            // The finally block restores reachability even when a command or the wait fails, so
            // later commands and tests run online; only after that does Ok close the
            // connection-error dialog.
            try
            {
                Application.internetReachability = NetworkReachability.NotReachable;
                Do(commands);
                WaitForMessage("Cannot connect to destination host");
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            Ok();
        }

        /// <summary>
        /// Starts a new hub session, signs in through the REGISTRATION form, then waits until the
        /// form is gone and GlobalGameManager.club_list is set, which the tests treat as signed in.
        /// </summary>
        void SignIn(string mobile, string password)
        {
            session = Start("hub");
            Run(0.1f);
            // A call command gives a scene path, then Component.Method and its arguments as
            // separate words; a type command gives an input's path, then the text.
            Do("call " + Menu + " MainMenuController.ToggleScreen REGISTRATION true false 0",
                "type " + Registration + "/SignIn/Mobile " + mobile,
                "type " + Registration + "/SignIn/Password " + password,
                "call " + Registration + " RegistationController.OnClickOnSignIn");
            RunUntil(() => GameObject.Find(Registration) == null && GlobalGameManager.club_list != null);
        }

        /// <summary>
        /// Opens PLAYER_PROFILE, waits for Account/Coins to show text, then steps right arrowsRight
        /// times; in these tests 1 reaches Profile, 2 Kyc, 4 Withdraw and 5 Transactions.
        /// </summary>
        void OpenProfile(int arrowsRight = 0)
        {
            Do("call " + Menu + " MainMenuController.ToggleScreen PLAYER_PROFILE");
            RunUntil(() => Shown(Screens + "Account/Coins") != "");
            for (int i = 0; i < arrowsRight; i++) Do("call " + Profile + " PlayerProfileManager.OnClickOnArrowButtons false");
        }

        [Fact]
        public void LogOutConfirmedReturnsToSignIn()
        {
            SignIn("9876500001", "secret1");
            OpenProfile();
            Do("call " + Profile + " PlayerProfileManager.OnClickOnLogOut");
            // Log-out asks for confirmation, so yesButton rather than the default okButton goes
            // ahead.
            Ok("yesButton");

            Assert.NotNull(GameObject.Find(Registration + "/SignIn"));
            Assert.Equal(0, GlobalGameManager.USER_ID);
            Assert.Equal("Guest", Shown(Menu + "/userNameText"));
        }

        /// <summary>
        /// Checks the profile against the seeded account, then checks that coins won or lost at two
        /// game tables come back to the menu and the profile.
        /// </summary>
        [Fact]
        public void ProfileShowsAccountAndWalletsFromReLogin()
        {
            SignIn("9876500008", "secret8");
            OpenProfile();

            Assert.Equal("Tara", Shown(Screens + "Account/UserName"));
            Assert.Equal("400", Shown(Screens + "Account/Coins"));
            Assert.Equal("100", Shown(Screens + "Account/Winnings"));
            Assert.Equal("TARA108", Shown(Screens + "Account/ReferralCode"));
            Assert.Equal("Royal Club", Shown(Screens + "Account/Club"));
            Assert.Equal("400", Shown(Menu + "/coinsText"));

            // A betting table plays from the account's coins and writes its results there.
            Do("call " + Menu + "/Layer1/MAIN_MENU/SevenUpDown game7updown.open7updown");
            // The table counts as ready once its bet timer text is active; the instance check
            // keeps the wait going until the table exists.
            RunUntil(() => gamemanager_7updown.instance && gamemanager_7updown.instance.PlaceBet_time_txt.gameObject.activeSelf);
            gamemanager_7updown table = gamemanager_7updown.instance;
            Assert.Equal("400", table.coins_user.text);
            Do("click SevenUpDown/Up");
            // Waiting for the timer to hide and then show again spans one betting round after the
            // Up bet, so the coin text read next includes that round's result.
            RunUntil(() => !table.PlaceBet_time_txt.gameObject.activeSelf);
            RunUntil(() => table.PlaceBet_time_txt.gameObject.activeSelf);
            string coins = table.coins_user.text;
            Do("click SevenUpDown/Exit");
            RunUntil(() => GameObject.Find(Menu + "/Layer1/MAIN_MENU") != null);
            // Leaving must carry the table's coin total back to the menu and, on reopening, to the
            // profile.
            Assert.Equal(coins, Shown(Menu + "/coinsText"));
            OpenProfile();
            Assert.Equal(coins, Shown(Screens + "Account/Coins"));

            // So does Teen Patti's table: a round the player packs at once costs the boot of 1.
            Do("call GlobalGameManager GlobalGameManager.LoadTeenpatti",
                "type TeenPatti/login_win/login_activity/email_login_txt asha@example.com",
                "type TeenPatti/login_win/login_activity/password_login_txt asha1234",
                "call TeenPatti Login_Screen_Management.signIn_Btn_Click");
            RunUntil(() => GameObject.Find("TeenPatti/home_screen_win") != null);
            Do("call TeenPatti/home_screen_win HomeScreenManager.OnGameSelect 0");
            RunUntil(() => GameObject.Find("TeenPatti/home_screen_win/BetPanel/Context/Header_bet(Clone)/play_now_btn") != null);
            Do("click TeenPatti/home_screen_win/BetPanel/Context/Header_bet(Clone)/play_now_btn");
            RunUntil(() => GameObject.Find("Table/Screen/ActionPanel") != null);
            Do("click Table/Screen/ActionPanel/Pack");
            RunUntil(() => Shown("Table/Screen/resultTxt") != "");
            tp.HomeScreenManager.instance.ExitGame();
            RunUntil(() => GameObject.Find(Menu + "/Layer1/MAIN_MENU") != null);
            OpenProfile();
            // Worked case: if the first table left 380 coins, the profile must now read 379.
            Assert.Equal("" + (int.Parse(coins) - 1), Shown(Screens + "Account/Coins"));
        }

        [Fact]
        public void EditedProfileIsCheckedThenStoredOnTheServer()
        {
            SignIn("9876500006", "secret6");
            OpenProfile(1);
            Do("type " + Screens + "Profile/Details/Mobile 98765", "call " + Profile + " PlayerProfileManager.OnClickOnUpdateProfile");
            // Read with no wait, so the five-digit mobile must be refused by the call itself.
            Assert.Equal("Mobile number not valid.", Shown(Message + "/messageText"));
            Ok();

            Do("type " + Screens + "Profile/Details/Name Neha Singh", "type " + Screens + "Profile/Details/Mobile 9876500066",
                "call " + Profile + " PlayerProfileManager.OnClickOnUpdateProfile");
            // Unlike the refusal, the success message is awaited, because it does not arrive
            // during the call.
            WaitForMessage("Profile updated successfully");
            Ok();
            // Going back to MAIN_MENU and reopening makes Account/UserName show the name as loaded
            // again, not just the text typed into the field.
            Do("call " + Menu + " MainMenuController.ToggleScreen MAIN_MENU true true");
            Run(0.1f);
            OpenProfile();
            Assert.Equal("Neha Singh", Shown(Screens + "Account/UserName"));
        }

        [Fact]
        public void PasswordChangeNeedsTheOldPassword()
        {
            SignIn("9876500003", "secret3");
            OpenProfile();
            Do("call " + Profile + " PlayerProfileManager.OnClickOnChangePassword",
                "type " + Registration + "/UpdatePassword/OldPassword wrong1",
                "type " + Registration + "/UpdatePassword/NewPassword meera33",
                "type " + Registration + "/UpdatePassword/ConfirmPassword meera33",
                "call " + Registration + " RegistationController.OnClickOnUpdatePassword");
            WaitForMessage("Old password is incorrect");
            Ok();
            // Only OldPassword is retyped; the new and confirm fields keep the values typed for
            // the first attempt.
            Do("type " + Registration + "/UpdatePassword/OldPassword secret3", "call " + Registration + " RegistationController.OnClickOnUpdatePassword");
            WaitForMessage("Password changed successfully");
            Ok();

            OpenProfile();
            Assert.Equal("meera33", GlobalGameManager.instance.GetPlayerPersonalDetails().password);
            Assert.Equal("100", Shown(Screens + "Account/Coins"));
        }

        [Fact]
        public void AvatarOrGalleryPictureBecomesTheProfilePhoto()
        {
            SignIn("9876500001", "secret1");
            OpenProfile(1);
            avatar_controller avatars = GameObject.Find(Screens + "Profile/Avatars").GetComponent<avatar_controller>();
            Do("call " + Screens + "Profile/Avatars avatar_controller.click_avatar_image 3");
            // The avatar panel hides itself once the pick is done, which ends the wait.
            RunUntil(() => !avatars.gameObject.activeSelf);
            // Assert.Same requires the very texture object of avatar 3, not an equal copy.
            Assert.Same(avatars.avatar_sprites[3].texture, GlobalGameManager.playerProfileImage);

            string picture = Path.Combine(Application.persistentDataPath, "picked.png");
            File.WriteAllBytes(picture, new Texture2D(3, 5).EncodeToPNG());
            // The picture reaches the gallery pick through GAMES_GALLERY_IMAGE, which is set only
            // around OnClickOnProfile; the finally block clears it even when the call fails.
            Environment.SetEnvironmentVariable("GAMES_GALLERY_IMAGE", picture);
            try
            {
                Do("call " + Profile + " PlayerProfileManager.OnClickOnProfile");
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAMES_GALLERY_IMAGE", null);
            }
            Texture photo = GameObject.Find(Profile + "/ProfileImage/Mask/Photo").GetComponent<RawImage>().texture;
            // A 3 by 5 image has unequal sides, so a texture other than the picked file, or one
            // with width and height swapped, fails this check.
            Assert.Equal((3, 5), (photo.width, photo.height));
            Assert.Same(photo, GlobalGameManager.playerProfileImage);
        }

        [Fact]
        public void ForgottenPasswordIsResetWithTheTextedCode()
        {
            session = Start("hub");
            Run(0.1f);
            string forgot = Registration + "/ForgotPassword";
            Do("call " + Menu + " MainMenuController.ToggleScreen REGISTRATION true false 0",
                "call " + Registration + " RegistationController.OnClickOnForgotPassword",
                "type " + forgot + "/Mobile 9876500004",
                "call " + Registration + " RegistationController.OnClickOnSendOtp");
            RunUntil(() => GameObject.Find(forgot + "/EnterOtp") != null);

            // The texted code is fetched over HTTP from the SMS inbox address that HostMap.Rewrite
            // returns, and the digits after "OTP is" are taken; with no such text the code is
            // empty.
            string inbox = new HttpClient().GetStringAsync(HostMap.Rewrite("https://node.gameserver.example/sms/9876500004")).Result;
            string code = Regex.Match(inbox, @"OTP is (\d+)").Groups[1].Value;
            Do("type " + forgot + "/EnterOtp/Otp " + code, "call " + forgot + " forgot_password_controller.varify_otp");
            RunUntil(() => GameObject.Find(forgot + "/ChangePassword") != null);
            Do("type " + forgot + "/ChangePassword/NewPassword kiran44", "type " + forgot + "/ChangePassword/ConfirmPassword kiran44");
            // The first change runs offline and must fail with the connection error; the same
            // click is then repeated online, so a failed request must leave the reset able to
            // finish.
            Offline("call " + forgot + " forgot_password_controller.change_password_click");
            Do("call " + forgot + " forgot_password_controller.change_password_click");
            WaitForMessage("Password changed successfully");
            Ok();

            Do("type " + Registration + "/SignIn/Mobile 9876500004", "type " + Registration + "/SignIn/Password kiran44",
                "call " + Registration + " RegistationController.OnClickOnSignIn");
            RunUntil(() => GlobalGameManager.USER_ID == 104);
        }

        [Fact]
        public void CouponCreditsTheWalletOnce()
        {
            SignIn("9876500005", "secret5");
            Do("call " + Menu + " MainMenuController.HandleUiEvents ADD_CASH",
                "type " + Menu + "/Layer1/PAYMENT/CouponCode WELCOME50", "call " + Menu + "/Layer1/PAYMENT CouponScript.OnClaimCoupon");
            WaitForMessage("Coupon claimed successfully, 50 coins added to your wallet");
            Ok();
            // Worked numbers: a wallet of 200 gains the coupon's 50, so the menu must read 250.
            RunUntil(() => Shown(Menu + "/coinsText") == "250");

            Do("call " + Menu + " MainMenuController.HandleUiEvents ADD_CASH",
                "type " + Menu + "/Layer1/PAYMENT/CouponCode WELCOME50", "call " + Menu + "/Layer1/PAYMENT CouponScript.OnClaimCoupon");
            WaitForMessage("Coupon already claimed");
        }

        [Fact]
        public void WheelSpinCreditsThePrizeThenWaitsADay()
        {
            SignIn("9876500007", "secret7");
            string wheel = Menu + "/Layer1/FORTUNE_WHEEL";
            Do("call " + Menu + " MainMenuController.ToggleScreen FORTUNE_WHEEL");
            RunUntil(() => Shown(wheel + "/RemainingTime") == "Spin is Available");
            Do("call " + wheel + " FortuneWheelScript.OnClickOnButton spin");
            Run(5.1f);
            RunUntil(() => Shown(Message + "/messageText") != null);
            // The prize is parsed from the dialog text: "Congratulations! 25 coins" gives 25, so
            // the menu must then read 100 + 25 = 125.
            int prize = int.Parse(Regex.Match(Shown(Message + "/messageText"), @"Congratulations! (\d+) coins").Groups[1].Value);
            Ok();
            RunUntil(() => Shown(Menu + "/coinsText") == (100 + prize).ToString());

            Do("call " + Menu + " MainMenuController.ToggleScreen FORTUNE_WHEEL");
            // A second visit must show the wait, beginning at 23 hours; ?? "" keeps StartsWith off
            // null while the text is missing.
            RunUntil(() => (Shown(wheel + "/RemainingTime") ?? "").StartsWith("Please come back after 23:"));
            Do("key A");
            Run(3f);
            Assert.StartsWith("Please come back after 23:", Shown(wheel + "/RemainingTime"));
        }

        [Fact]
        public void BankDetailsAreCheckedSubmittedAndShownInKycStatus()
        {
            SignIn("9876500001", "secret1");
            OpenProfile(2);
            // Kyc, two arrows in, already shows the seeded account's bank and Adhar statuses as
            // Verified.
            RunUntil(() => Shown(Screens + "Kyc/BankDetails/Status") == "Verified");
            Assert.Equal("Verified", Shown(Screens + "Kyc/Adhar/Status"));

            Do("call " + Profile + " PlayerProfileManager.OnClickOnArrowButtons false",
                "type " + Screens + "BankDetails/IFSC SB1", "call " + Profile + " PlayerProfileManager.OnBankDetailsSubmit");
            // Read at once: the short IFSC is refused by the call itself.
            Assert.Equal("Please enter valid IFSC code.", Shown(Message + "/messageText"));
            Ok();
            Do("type " + Screens + "BankDetails/IFSC SBIN0009999", "type " + Screens + "BankDetails/Number 555566667777",
                "call " + Profile + " PlayerProfileManager.OnBankDetailsSubmit");
            WaitForMessage("Bank details submitted successfully");
            Ok();
            // Passing true steps back from BankDetails to Kyc, where the new submission shows as
            // Pending with the typed account number.
            Do("call " + Profile + " PlayerProfileManager.OnClickOnArrowButtons true");
            RunUntil(() => Shown(Screens + "Kyc/BankDetails/Status") == "Pending");
            Assert.Equal("555566667777", Shown(Screens + "Kyc/BankDetails/Text"));

            for (int i = 0; i < 5; i++) Do("call " + Profile + " PlayerProfileManager.OnClickOnArrowButtons false");
            Do("type " + Screens + "Documents/AdhaarNumber 123412341234", "call " + Profile + " PlayerProfileManager.OnClickUpdateKYC adhaar");
            // With no images picked yet, the Adhaar update is refused for the missing front image.
            Assert.Equal("Please select Adhaar card front image", Shown(Message + "/messageText"));
            Ok();

            string picture = Path.Combine(Application.persistentDataPath, "document.png");
            File.WriteAllBytes(picture, new Texture2D(4, 3).EncodeToPNG());
            Environment.SetEnvironmentVariable("GAMES_GALLERY_IMAGE", picture);
            try
            {
                // The front, back and face picks all take the same 4 by 3 picture while the
                // variable is set.
                foreach (string document in new[] { "front", "back", "face" }) Do("call " + Profile + " PlayerProfileManager.OnClickOnDocument " + document);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAMES_GALLERY_IMAGE", null);
            }
            Do("type " + Screens + "Documents/PanNumber ABCDE1234F", "call " + Profile + " PlayerProfileManager.OnClickUpdateKYC adhaar",
                "call " + Profile + " PlayerProfileManager.OnClickUpdateKYC pan");
            // No message text is found after both updates, so neither was refused, and the Pan
            // preview holds the 4-pixel-wide picture.
            Assert.Null(Shown(Message + "/messageText"));
            Assert.Equal(4, GameObject.Find(Screens + "Documents/Pan").GetComponent<RawImage>().texture.width);
        }

        [Fact]
        public void WithdrawalIsCappedByWinningsThenDebitsThem()
        {
            SignIn("9876500002", "secret2");
            OpenProfile(4);
            PlayerProfileManager manager = GameObject.Find(Profile).GetComponent<PlayerProfileManager>();
            // Waits for the bank account and a withdrawable amount of 400 before any request is
            // made.
            RunUntil(() => manager.kycStatus.bankAcNumber != "" && Shown(Screens + "Withdraw/Withdrawable") == "400");
            // 500 is more than the 400 withdrawable and is refused at once.
            Do("type " + Screens + "Withdraw/Amount 500", "call " + Profile + " PlayerProfileManager.OnClickRedeemAmount");
            Assert.Equal("You do not have enough redeemable balance.", Shown(Message + "/messageText"));
            Ok();

            Do("type " + Screens + "Withdraw/Amount 150", "call " + Profile + " PlayerProfileManager.OnClickRedeemAmount");
            // noButton in the confirmation dialog goes on to send the request, as the success
            // message that follows shows.
            Ok("noButton");
            WaitForMessage("WithDraw Request is send Successfully.");
            // Worked numbers: 400 less the 150 requested leaves 250 withdrawable.
            RunUntil(() => Shown(Screens + "Withdraw/Withdrawable") == "250");
        }

        [Fact]
        public void UploadAndWithdrawalsSentOfflineShowTheConnectionError()
        {
            SignIn("9876500002", "secret2");
            OpenProfile(1);
            Offline("call " + Screens + "Profile/Avatars avatar_controller.click_avatar_image 3");
            Assert.True(GameObject.Find(Screens + "Profile/Avatars").activeSelf);

            for (int i = 0; i < 3; i++) Do("call " + Profile + " PlayerProfileManager.OnClickOnArrowButtons false");
            PlayerProfileManager manager = GameObject.Find(Profile).GetComponent<PlayerProfileManager>();
            RunUntil(() => manager.kycStatus.bankAcNumber != "" && Shown(Screens + "Withdraw/Withdrawable") != "");
            string withdrawable = Shown(Screens + "Withdraw/Withdrawable");
            Do("type " + Screens + "Withdraw/Amount 100", "call " + Profile + " PlayerProfileManager.OnClickRedeemAmount");
            // Here the noButton branch is the one run offline, so its request must fail with the
            // connection error.
            Offline("click " + Message + "/noButton");
            Do("type " + Screens + "Withdraw/Amount 100", "call " + Profile + " PlayerProfileManager.OnClickRedeemAmount");
            Ok("yesButton");
            Do("type " + Screens + "Withdraw/UpiId ravi@bank");
            Offline("call " + Profile + " PlayerProfileManager.OnSubmitPaytmMobile " + Screens + "Withdraw/UpiId");
            // None of the three failed requests may change the withdrawable amount read before
            // them.
            Assert.Equal(withdrawable, Shown(Screens + "Withdraw/Withdrawable"));
        }

        [Fact]
        public void TransactionsGameHistoryAndReferralsAreListed()
        {
            SignIn("9876500001", "secret1");
            OpenProfile(5);
            Transform rows = GameObject.Find(Screens + "Transactions/Rows").transform;
            // Rows arrive after the screen opens, so the count of 8 is awaited before they are
            // read.
            RunUntil(() => rows.childCount == 8);
            // Types are checked in row order, one type text per row; the fourth row's type is
            // empty and its Amount reads +20.
            Assert.Equal(new[] { "Deals", "Pool", "Points", "", "Referal bonus", "Referal bonus", "Deposit", "Welcome bonus" },
                rows.Cast<Transform>().Select(row => row.Find("type").GetComponent<Text>().text));
            Assert.Equal("+20", rows.GetChild(3).Find("Amount").GetComponent<Text>().text);

            Do("call " + Profile + " PlayerProfileManager.OnClickOnArrowButtons false");
            Transform games = GameObject.Find(Screens + "GameHistory/Rows").transform;
            // GameHistory is one step past Transactions; its second row shows a loss with the lost
            // amount on a new line.
            RunUntil(() => games.childCount == 3);
            Assert.Equal("Loss\n(-20)", games.GetChild(1).Find("winloss").GetComponent<Text>().text);

            for (int i = 0; i < 3; i++) Do("call " + Profile + " PlayerProfileManager.OnClickOnArrowButtons false");
            Transform referrals = GameObject.Find(Screens + "ReferralHistory/Rows").transform;
            RunUntil(() => referrals.childCount == 2);
            Assert.Equal(new[] { "Ravi", "Meera" }, referrals.Cast<Transform>().Select(row => row.Find("username").GetComponent<Text>().text));
        }

        [Fact]
        public void DateOfBirthIsMaskedAndKeepsTheDayAcrossMonths()
        {
            session = Start("hub");
            Run(0.1f);
            Do("call " + Menu + " MainMenuController.ToggleScreen PLAYER_PROFILE");
            Run(0.1f);
            // Eight digits typed as 12031990 must show as 12/03/1990, with slashes put in after
            // the day and the month.
            Do("call " + Profile + " PlayerProfileManager.OnClickOnArrowButtons false", "type " + Screens + "Profile/BirthDate 12031990");
            Assert.Equal("12/03/1990", Shown(Screens + "Profile/BirthDate/Text"));
            // A type command with no text empties the field, and the shown text must be empty too.
            Do("type " + Screens + "Profile/BirthDate");
            Assert.Equal("", Shown(Screens + "Profile/BirthDate/Text"));

            DateManager dates = GameObject.Find(Screens + "Profile/DateOfBirth").GetComponent<DateManager>();
            // Chooses the first listed year with year % 4 == 1, which is not a leap year; month
            // index 1 is February, which then offers 28 days.
            dates.yearField.value = dates.yearField.options.FindIndex(o => int.Parse(o.text) % 4 == 1);
            dates.monthField.value = 1;
            Assert.Equal(28, dates.dateField.options.Count);
            // A year with year % 4 == 0 must raise February to 29 days without the month being set
            // again.
            dates.yearField.value = dates.yearField.options.FindIndex(o => int.Parse(o.text) % 4 == 0);
            Assert.Equal(29, dates.dateField.options.Count);
            // Day index 28 is the 29th; moving to month index 3, April with 30 days, keeps that
            // day, so the label still reads 29.
            dates.dateField.value = 28;
            dates.monthField.value = 3;
            Assert.Equal(30, dates.dateField.options.Count);
            Assert.Equal("29", Shown(Screens + "Profile/DateOfBirth/Day/Label"));
        }
    }
}
