/*
 * Drives a settings panel shown in the main menu or in game: on start it takes the scene and
 * shared settings data from the global game manager, draws the toggle sprites and version text,
 * and reapplies the board and token stored in PlayerPrefs. Clicks pass through the button lock of
 * the controller matching the scene, then toggle settings, swap the settings and theme panels,
 * open pages or change menu screens, writing toggled settings back through the global game
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo {

	public class SettingsManager : MonoBehaviour {

		SettingsData settingsData;
		public Image musicImage;
		public Image sfxImage;
		public Sprite onSprite;
		public Sprite offSprite;
		GameScenes currentScene;
		public Text versionText;
		public GameObject[] themeObjectes;
		public Button[] boardObject;
		public Button[] selectedToken;
		public GameObject settingScreen, themeScreen;

		void Start () {
			// The scene must be known before any click, since OnClickOnButton picks its lock owner
			// and back behaviour from it.
			currentScene = GlobalGameManager.instance.GetSceneName ();
			settingsData = GlobalGameManager.instance.GetSettingsData ();
			UpdateData ();
			int themeNumber = PlayerPrefs.GetInt ("themeNumber");
			int tokenNumber = PlayerPrefs.GetInt ("tokennumber");
			// A missing key reads as 0, so the first board and token are selected by default.
			OnSelectedBoard (themeNumber);
			OnSelectedToken (tokenNumber);
		}

		/// <summary>
		/// Re-enables both board buttons, stores the choice and disables only the chosen one, so
		/// the disabled button marks the current board; themeNumber must index boardObject.
		/// </summary>
		public void OnSelectedBoard(int themeNumber){
			SoundManager.instance.PlaySound (Sounds.Click);
			boardObject [0].interactable = true;
			boardObject [1].interactable = true;
			PlayerPrefs.SetInt ("themeNumber", themeNumber);
			boardObject [themeNumber].interactable = false;
		}
		public void OnSelectedToken(int tokennumber){
			SoundManager.instance.PlaySound (Sounds.Click);
			for (int i = 0; i < selectedToken.Length; i++) {
				selectedToken [i].interactable = true;	
			}
			PlayerPrefs.SetInt ("tokennumber", tokennumber);
			selectedToken [tokennumber].interactable = false;
			// Swaps the second scene prefab for the in-game prefab matching the chosen token, e.g.
			// token 2 puts ingameScensPrefabs[2] into gameScensPrefabs[1].
			GlobalGameManager.instance.gameScensPrefabs[1] = GlobalGameManager.instance.ingameScensPrefabs[PlayerPrefs.GetInt ("tokennumber")];
		}
		void UpdateData() {
			if (settingsData.isMusicOn) {
				musicImage.sprite = onSprite;
			} else {
				musicImage.sprite = offSprite;
			}

			if (settingsData.isSfxOn) {
				sfxImage.sprite = onSprite;
			} else {
				sfxImage.sprite = offSprite;
			}
			versionText.text = "app - " + Application.version;
		}

		public void OnClickOnButton(string eventName) {
			// The lock is set before handling and not released here; while it is already held the
			// click is ignored and no sound plays.
			if (currentScene == GameScenes.MainMenu) {
				if (MainMenuController.instance.ISButtonLock ()) {
					return;
				}
				MainMenuController.instance.ToggleButtonLock (true);
			} else {
				if (InGameUiManager.instance.ISButtonLock ()) {
					return;
				}
				InGameUiManager.instance.ToggleButtonLock (true);
			}

			switch (eventName) {
			case "back":
				if (currentScene == GameScenes.MainMenu) {
					// On the main menu, back first leaves the theme panel if it is open, and only
					// otherwise returns to the main menu screen.
					if (themeScreen.activeInHierarchy == true) {
						settingScreen.SetActive (true);
						themeScreen.SetActive (false);
					} else {
						MainMenuController.instance.ShowScreen (MainMenuScreens.MainMenu);
					}
				} else {
					InGameUiManager.instance.DestroyOldScreen (InGameScreens.Settings);
				}
				break;
			case "music":
				settingsData.isMusicOn = !settingsData.isMusicOn;
				if (settingsData.isMusicOn) {
					musicImage.sprite = onSprite;
				} else {
					musicImage.sprite = offSprite;
				}
				GlobalGameManager.instance.SetSettingsData (settingsData);
				SoundManager.instance.UpdateSounds (false);
				break;
			case "sfx":
				settingsData.isSfxOn = !settingsData.isSfxOn;
				if (settingsData.isSfxOn) {
					sfxImage.sprite = onSprite;
				} else {
					sfxImage.sprite = offSprite;
				}
				GlobalGameManager.instance.SetSettingsData (settingsData);
				break;
			case "rules":
				Application.OpenURL ("https://en.wikipedia.org/wiki/Ludo_(board_game)");
				break;
			case "privacy_policy":
				Application.OpenURL ("http://boardgame-app.example/privacy_policy.html");
				break;
			case "terms_conditions":
				Application.OpenURL ("http://boardgame-app.example/tnc.html");
				break;
			case "leaderboard":
				MainMenuController.instance.ShowScreen (MainMenuScreens.LeaderBoard);
				break;
			case "support":
				MainMenuController.instance.ShowScreen (MainMenuScreens.Support);
				break;
			case "themeSelect":
				settingScreen.SetActive (false);
				themeScreen.SetActive (true);
				break;
			case "closeTheme":
				settingScreen.SetActive (true);
				themeScreen.SetActive (false);
				break;
			}
			// Unrecognised event names still take the lock and play the click sound.
			SoundManager.instance.PlaySound (Sounds.Click);
		}
		/// <summary>
		/// Shows every theme's child named Button, then hides the chosen theme's one, so the hidden
		/// button marks the selection; it writes the same themeNumber key as OnSelectedBoard.
		/// </summary>
		public void OnSelectTheme(int themeNumber){
			DeselectAllThemes ();
			SoundManager.instance.PlaySound (Sounds.Click);	
			PlayerPrefs.SetInt("themeNumber",themeNumber);
			themeObjectes [themeNumber].transform.Find ("Button").gameObject.SetActive (false);
		}
		void DeselectAllThemes(){
			for (int i = 0; i < themeObjectes.Length; i++) {
				themeObjectes [i].transform.Find ("Button").gameObject.SetActive (true);
			}
		}
	}
}
