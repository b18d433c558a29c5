/*
 * A popup component with two modes: one OK button, or Yes and No buttons. Each Show method
 * switches the visible panel, fills in the labels and stores the callbacks. Every click plays a
 * sound and asks the manager of the current scene to close the popup. It then runs the stored
 * callback once and clears it. ExecuteDefaultMethod picks OK or No, depending on the mode last
 * shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class Join_request_msg : MonoBehaviour
    {
	    public static Join_request_msg instance;

	    //Used Variables 
	    public Text descText, yesButtonText, noButtonText, okButtonText;

	    public GameObject singleButtonPopUp, dualbuttonPopUp;
	    private Action okButtonCallBackMethod, yesButtonCallBackMethod, noButtonCallBackMethod;

	    /// <summary>
	    /// Set by the Show methods and read by ExecuteDefaultMethod.
	    /// </summary>
	    private bool isSinglePopUpShowing;

	    private void Awake()
	    {
		    instance = this;
	    }
	    private void OnDestroy(){
		    instance = null;
	    }
	    #region ShowPopUp Methods

	    public void ShowSingleButtonPopUp(string message, Action callBackMethod, string okButtonMessageText)
	    {

		    singleButtonPopUp.SetActive(true);
		    dualbuttonPopUp.SetActive(false);

		    isSinglePopUpShowing = true;

		    okButtonCallBackMethod = callBackMethod;

		    descText.text = message;
		    okButtonText.text = okButtonMessageText;
	    }

	    public void ShowDualButtonPopUp(string message, Action clickYes, Action clickNo, string yesText, string noText)
	    {
			singleButtonPopUp.SetActive(false);
			dualbuttonPopUp.SetActive(true);

			yesButtonCallBackMethod = clickYes;
			noButtonCallBackMethod = clickNo;
		    isSinglePopUpShowing = false;

		    descText.text = message;
		    yesButtonText.text = yesText;
		    noButtonText.text = noText;
	    }
	    
	    #endregion

	    #region Button Events

	    /// <summary>
	    /// The screen is closed before the callback runs, so a callback that opens another popup is
	    /// not closed along with this one.
	    /// </summary>
	    public void OnClickOnOk()
	    {
		    SoundManager.instance.PlaySound(Sounds.Click);
		    DestroyScreen();

		    if (okButtonCallBackMethod != null)
		    {
			    okButtonCallBackMethod();
			    okButtonCallBackMethod = null;
		    }
	    }

	    public void OnClickOnYes()
	    {
		    SoundManager.instance.PlaySound(Sounds.Click);
		    DestroyScreen();

		    if (yesButtonCallBackMethod != null)
		    {
			    yesButtonCallBackMethod();
			    yesButtonCallBackMethod = null;
		    }
	    }

	    public void OnClickOnNo()
	    {
		    SoundManager.instance.PlaySound(Sounds.Click);
		    DestroyScreen();

		    if (noButtonCallBackMethod != null)
		    {
			    noButtonCallBackMethod();
			    noButtonCallBackMethod = null;
		    }
	    }

	    /// <summary>
	    /// In the main menu it closes MainMenuScreens.Message, and in the game it closes
	    /// JoinRequest_msg. In any other scene nothing is closed.
	    /// </summary>
	    private void DestroyScreen()
	    {
		    if (GlobalGameManager.instance.GetSceneName() == GameScenes.MainMenu)
		    {
			    if (MainMenuController.instance != null)
			    {
				    MainMenuController.instance.DestroyScreen(MainMenuScreens.Message);
			    }
		    }

		    else if (GlobalGameManager.instance.GetSceneName() == GameScenes.InGame)
		    {
			    if (InGameUiManager.instance != null)
			    {
				    InGameUiManager.instance.DestroyOldScreen(InGameScreens.JoinRequest_msg);
			    }
		    }
	    }
	    
	    public void ExecuteDefaultMethod()
	    {
		    if (isSinglePopUpShowing)
		    {
			    OnClickOnOk();
		    }
		    else
		    {
			    OnClickOnNo();
		    }
	    }

	    #endregion
    }
}
