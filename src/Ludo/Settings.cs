/*
 * Returns the main menu to its main screen when settings close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo {

	public class Settings : MonoBehaviour {
		void Start () {
		}

		public void OnClickOnClose(){
			MainMenuController.instance.ShowScreen (MainMenuScreens.MainMenu);
		}
	}
}
