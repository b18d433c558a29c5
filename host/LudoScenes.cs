// Ludo's scene: the root GlobalGameManager with Ludo's screen prefabs. Its MainMenu prefab holds
// Ludo.MainMenuController with one prefab a MainMenuScreens value and four layers; the Registration
// screen holds RegistrationManager with its sub-screens and the children their code looks up.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GamesHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Number of digit boxes made under Digits/ on the OTP screen and handed to OtpManager's
        /// private OTPTexts array.
        /// </summary>
        const int LudoOtpLength = 4;

        /// <summary>
        /// Builds Ludo's scene. The root sits under the builder's inactive holder, so none of its
        /// scripts wake until scene.Finish has filled the fields assigned here and left empty.
        /// </summary>
        static void LudoScene()
        {
            var scene = new SceneBuilder();
            Camera(scene);
            // Every script named here goes on the one root object, so any of them can find the
            // others with GetComponent on this object.
            GameObject manager = scene.Root("GlobalGameManager", typeof(GlobalGameManager), typeof(WebServices), typeof(Ludo.WebServices),
                typeof(Ludo.SoundManager), typeof(Ludo.FacebookHandller), typeof(Ludo.BackButtonHandller));
            // The main menu prefab is built first and passed in, so it exists before the scene
            // list that holds it is made.
            manager.GetComponent<GlobalGameManager>().gameScensPrefabs = LudoScenePrefabs(LudoMainMenuPrefab());
            // Each Ludo.Sounds name is loaded from Resources under that same name, so sounds[i] is
            // the clip for the name at position i of Enum.GetNames. A name with no matching
            // resource leaves a null entry.
            manager.GetComponent<Ludo.SoundManager>().sounds = Array.ConvertAll(Enum.GetNames(typeof(Ludo.Sounds)), name => Resources.Load<AudioClip>(name));
            // The token styles' in-game prefabs (SettingsManager): the board reads the chosen style from PlayerPrefs.
            manager.GetComponent<GlobalGameManager>().ingameScensPrefabs = Array.ConvertAll(new int[4], i => manager.GetComponent<GlobalGameManager>().gameScensPrefabs[1]);
            // Fills every serialized field still empty under the root, then moves the root out of
            // the inactive holder so its scripts wake.
            scene.Finish();
        }

        /// <summary>
        /// Builds the MainMenu prefab: four layers, one screen prefab for each MainMenuScreens
        /// name, and the scripts each screen needs.
        /// </summary>
        static GameObject LudoMainMenuPrefab()
        {
            GameObject menu = SceneBuilder.Prefab("MainMenu", typeof(Ludo.MainMenuController));
            var controller = menu.GetComponent<Ludo.MainMenuController>();
            // Layer1 to Layer4 are children of the menu prefab itself.
            controller.screenLayers = new Transform[4];
            for (int i = 0; i < controller.screenLayers.Length; i++)
            {
                controller.screenLayers[i] = SceneBuilder.Child(menu, "Layer" + (i + 1)).transform;
            }
            // screens[i] is named after the enum name at position i and gets screenType i. The
            // lookups below cast an enum value to int, so they reach the named screen when the
            // values run 0, 1, 2… in declaration order.
            string[] names = Enum.GetNames(typeof(Ludo.MainMenuScreens));
            controller.screens = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                controller.screens[i] = SceneBuilder.Prefab(names[i], typeof(Ludo.ScreenScript));
                controller.screens[i].GetComponent<Ludo.ScreenScript>().screenType = i;
            }
            controller.screens[(int)Ludo.MainMenuScreens.MainMenu].AddComponent<Ludo.MenuHandller>();
            controller.screens[(int)Ludo.MainMenuScreens.Message].AddComponent<MessageScript>();
            // Registration is wired before the fill below, so the fill does not make its own
            // objects for fields that LudoRegistration sets.
            LudoRegistration(controller.screens[(int)Ludo.MainMenuScreens.Registration]);
            LudoMenuScreens(controller);
            // Prefabs live outside the scene, so Finish never reaches them; each screen and the
            // menu must be filled here.
            foreach (GameObject screen in controller.screens) SceneBuilder.Fill(screen, 0);
            SceneBuilder.Fill(menu, 0);
            return menu;
        }

        /// <summary>RegistrationManager and its sub-screens, in RegistrationScreens order, with the buttons and fields it finds by path.</summary>
        static void LudoRegistration(GameObject registration)
        {
            // Row i belongs to sub-screen i in RegistrationScreens order. A path with a slash,
            // such as "or/Terms", also creates the "or" parent. The loop reads buttons[i] and
            // fields[i] for every enum name, so both arrays need a row for each name.
            string[][] buttons =
            {
                new[] { "Facebook", "Google", "Submit", "Login", "or/Terms", "or/tp", "or/ua", "or/p" },
                new[] { "Facebook", "Google", "Submit", "or/Termsl", "ForgotPassword", "Register", "or/tp", "or/ua", "or/p" },
                new[] { "Resend", "Submit", "ChangeEmailId", "Login" },
                new[] { "Submit" },
                new[] { "Submit" },
                new[] { "Submit" },
            };
            // Input fields for each sub-screen, in the same order as the buttons.
            string[][] fields = { new[] { "Bg/Name", "Bg/Mobile", "Bg/Refferal" }, new[] { "Bg/Mobile", "Bg/Password" }, new[] { "Otp" }, new[] { "Mobile" }, new[] { "Emailid" }, new[] { "Mobile" } };
            var manager = registration.AddComponent<Ludo.RegistrationManager>();
            string[] names = Enum.GetNames(typeof(Ludo.RegistrationScreens));
            manager.screens = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                GameObject screen = SceneBuilder.Prefab(names[i], typeof(Ludo.ScreenScript));
                screen.GetComponent<Ludo.ScreenScript>().screenType = i;
                // Every sub-screen gets a Back button in addition to its listed buttons.
                SceneBuilder.Child(screen, "Back", typeof(Button));
                foreach (string path in buttons[i]) SceneBuilder.Child(screen, path, typeof(Button));
                foreach (string path in fields[i]) SceneBuilder.Child(screen, path, typeof(InputField));
                manager.screens[i] = screen;
            }
            // The terms tick marks show a terms box that is not ticked: hidden while the terms are accepted.
            SceneBuilder.Child(manager.screens[(int)Ludo.RegistrationScreens.Registration], "or/Terms/ti").SetActive(false);
            // Child reuses the "or/Termsl" button made by the loop and adds a "ti" object under
            // it.
            SceneBuilder.Child(manager.screens[(int)Ludo.RegistrationScreens.Login], "or/Termsl/ti").SetActive(false);
            // This must follow the loop: LudoOtpKeypad uses transform.Find for Otp and Resend,
            // which only succeeds once the loop has created them.
            LudoOtpKeypad(manager.screens[(int)Ludo.RegistrationScreens.OTP_Verification]);
            manager.EnterMobileScreen = manager.screens[(int)Ludo.RegistrationScreens.EnterMobileScreen];
            // The sub-screens are prefabs too, so they are filled here and not by Finish.
            foreach (GameObject screen in manager.screens) SceneBuilder.Fill(screen, 0);
        }

        /// <summary>The OTP keypad: Keypad/0..9 type a digit into Otp, Keypad/Delete takes one back; Resend opens after "in 30 s".</summary>
        static void LudoOtpKeypad(GameObject otp)
        {
            var keypad = otp.AddComponent<Ludo.OtpManager>();
            // Find returns null if Otp or Resend is missing, and the GetComponent call would then
            // throw.
            keypad.numInput = otp.transform.Find("Otp").GetComponent<InputField>();
            keypad.resend_button = otp.transform.Find("Resend").GetComponent<Button>();
            keypad.resend_time = SceneBuilder.Child(otp, "Resend/Time", typeof(Text)).GetComponent<Text>();
            keypad.resend_time.text = "in 30 s";
            keypad.resend_button_text = SceneBuilder.Child(otp, "Resend/Text", typeof(Text)).GetComponent<Text>();
            keypad.resend_button_text.text = "Resend";
            // Child on "Resend" returns the existing button object and adds an Image only if it
            // has none.
            keypad.resend_button_image = SceneBuilder.Child(otp, "Resend", typeof(Image)).GetComponent<Image>();
            keypad.numPadbuttons = new Button[10];
            for (int i = 0; i < keypad.numPadbuttons.Length; i++)
            {
                // numPadbuttons[i] is the button named by digit i, so index and digit match.
                keypad.numPadbuttons[i] = SceneBuilder.Child(otp, "Keypad/" + i, typeof(Button)).GetComponent<Button>();
            }
            keypad.BackButton = SceneBuilder.Child(otp, "Keypad/Delete", typeof(Button)).GetComponent<Button>();
            var digits = new Text[LudoOtpLength];
            for (int i = 0; i < digits.Length; i++)
            {
                digits[i] = SceneBuilder.Child(otp, "Digits/" + i, typeof(Text)).GetComponent<Text>();
            }
            // OTPTexts is a private instance field, so it is set by reflection. If the field is
            // renamed, GetField returns null and SetValue throws.
            typeof(Ludo.OtpManager).GetField("OTPTexts", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(keypad, digits);
        }
    }
}
