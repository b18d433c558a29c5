/*
 * Sends a support message typed by the player to the server and reports the outcome. A click is
 * ignored while the main menu lock is held; otherwise it sets the lock, plays a click, and either
 * goes back to the settings screen or, for text of at least 10 characters, posts the user id and
 * message as JSON behind a loading screen. The response callback removes the loading screen and
 * shows an error or the result.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace Ludo{
	public class SupportUiManager : MonoBehaviour {

		public InputField inputField;

		public void OnClickOnButton(string eventName){
			if (MainMenuController.instance.ISButtonLock ()) {
				return;
			}
			SoundManager.instance.PlaySound (Sounds.Click);
			MainMenuController.instance.ToggleButtonLock (true);
			switch (eventName) {
			case "back":
				MainMenuController.instance.ShowScreen (MainMenuScreens.Settings);
				break;
			case "submit":
				if (inputField.text.Length < 10) {
					NativeFunctionalityIntegration.SharedInstance.showToastMessage ("written text should be at lease 10 characters long");
					return;
				}
				SubmitFeedBackData submitFeedBackData = new SubmitFeedBackData ();
				submitFeedBackData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails ().userId;
				submitFeedBackData.message = inputField.text;
				submitFeedBackData.title = " ";
				MainMenuController.instance.ShowScreen (MainMenuScreens.LoadingScreen);
				WebServices.instance.SendRequest (RequestType.Report, JsonMapper.ToJson (submitFeedBackData), true, true, OnServerResponseFound);
				break;
			}
		}

		public void OnServerResponseFound(RequestType requestType,string serverResponse,bool isShowErrorMessage,string errorMessage){
			MainMenuController.instance.DestroyScreen (MainMenuScreens.LoadingScreen);
			if (isShowErrorMessage) {
				if (errorMessage.Length > 0) {
					MainMenuController.instance.ShowMessage (errorMessage);
					return;
				} else if (serverResponse.Length <= 0) {
					MainMenuController.instance.ShowMessage ("Server response not found.");
					return;
				}
			}
			if (requestType == RequestType.Report) {
				JsonData jsonData = JsonMapper.ToObject (serverResponse);
				// A success value of 2 counts as accepted; any other value shows the server's
				// message field instead.
				if (int.Parse (jsonData ["success"].ToString ()) == 2) {
					MainMenuController.instance.ShowMessage ("Thank you for submiting your feedback.");
				} else{
					MainMenuController.instance.ShowMessage (jsonData ["message"].ToString ());
				}
			}
		}
	}
}
