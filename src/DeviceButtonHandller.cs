/*
 * Turns keys into UI actions. In Update, Escape acts as the back button and wins over Tab, which
 * wins over Return; Tab and Return only reach RegistationController when it exists. The back
 * action depends on the scene. In any scene other than MainMenu, it respects InGameUiManager's
 * button lock, acts on the top destroyable screen, then toggles the lock. In the main menu, it
 * does the same through MainMenuController and ScreenType.
 */
using UnityEngine;

public class DeviceButtonHandller : MonoBehaviour
{
    public void OnClickOnBackButton()
    {
        // Every scene other than MainMenu is treated as in-game.
        if (GlobalGameManager.instance.GetSceneName() != GameScenes.MainMenu)     //ingame scene
        {
            // A press while locked is dropped before anything happens, and the lock is not
            // toggled.
            if (InGameUiManager.instance.IsButtonLock())
            {
                Debug.Log("button is lock");
                return;
            }
            switch (InGameUiManager.instance.GetDestroyableActiveScreen())
            {
                // The card-flow screens, the result screen and the leave popup all raise the same
                // Leave_Room event.
                case InGameScreens.DiscardPopUp:
                case InGameScreens.GroupPopUp:
                case InGameScreens.SendCard:
                case InGameScreens.MeldCard:
                case InGameScreens.ResultScreen:
                    InGameUiManager.instance.HandleUiEvents(InGameUiEvents.Leave_Room);
                    break;
                case InGameScreens.MessageScreen:
                    if (MessageScript.instance != null)
                    {
                        MessageScript.instance.OnClickOnClosePopUp();
                    }
                    break;
                case InGameScreens.OpenCardHistory:
                    if (OpenCardHistoryUIManager.instance != null)
                    {
                        OpenCardHistoryUIManager.instance.ClosePanel();
                    }

                    break;
                case InGameScreens.LeavePopUp:
                    InGameUiManager.instance.HandleUiEvents(InGameUiEvents.Leave_Room);
                    break;
                case InGameScreens.Settings:
                    InGameUiManager.instance.HandleUiEvents(InGameUiEvents.Settings);
                    break;
                case InGameScreens.Chat:
                    InGameUiManager.instance.HandleUiEvents(InGameUiEvents.Chat);
                    break;
                case InGameScreens.PLAY_WITH_FRIENDS:
                    InGameUiManager.instance.GoToMainMenu(true);
                    break;
            }
            // This runs after every in-game dispatch, including screens with no case.
            InGameUiManager.instance.ToggleButtonLock();
        }
        else
        {
            if (MainMenuController.instance.IsButtonLock())
            {
                Debug.Log("button is lock");
                return;
            }

            switch (MainMenuController.instance.GetDestroyableActiveScreen())
            {
                // Back on the main menu raises the quit event.
                case ScreenType.MAIN_MENU:
                    MainMenuController.instance.HandleUiEvents(MainMenuButtonEvent.QUIT_GAME);
                    MainMenuController.instance.ToggleButtonLock();
                    break;
                // On these overlay screens, back only toggles the lock.
                case ScreenType.TOP_MENU:
                case ScreenType.BOTTOM_MENU:
                case ScreenType.LOADING:
                case ScreenType.SPLASH:
                case ScreenType.FETCHING_DATA:
                    MainMenuController.instance.ToggleButtonLock();
                    break;
                case ScreenType.PRIVATE_ROOM:
                    MainMenuController.instance.HandleUiEvents(MainMenuButtonEvent.PRIVATE_TABLE);
                    MainMenuController.instance.ToggleButtonLock();
                    break;
                // From these sub-screens, back returns to the main menu.
                case ScreenType.GAMES:
                case ScreenType.SETTINGS:
                case ScreenType.REGISTRATION:
                case ScreenType.PLAYER_PROFILE:
                case ScreenType.TABLE_SELECTION:
                case ScreenType.TUTORIAL:
                    MainMenuController.instance.ToggleScreen(ScreenType.MAIN_MENU, true, true);
                    MainMenuController.instance.ToggleButtonLock();
                    break;
                case ScreenType.MESSAGE:
                    // Without a message script, the lock is toggled and the method returns early.
                    if (MessageScript.instance == null)
                    {
                        MainMenuController.instance.ToggleButtonLock();
                        return;
                    }
                    MessageScript.instance.OnClickOnClosePopUp();
                    MainMenuController.instance.ToggleButtonLock();
                    break;
                // On the payment screen, back only fetches the user records again; no screen
                // change is made here.
                case ScreenType.PAYMENT:
                    MainMenuController.instance.FetchUserRecords();
                    MainMenuController.instance.ToggleButtonLock();
                    break;
                // Unlisted screens only toggle the lock.
                default:
                    MainMenuController.instance.ToggleButtonLock();
                    break;
            }
        }
    }

    public void OnClickOnEnter()
    {
        if (RegistationController.instance != null)
        {
            RegistationController.instance.OnClickOnEnter();
        }
    }

    public void OnClickOnTabButton()
    {
        if (RegistationController.instance != null)
        {
            RegistationController.instance.OnClickOnTab();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickOnBackButton();
        }
        else if (Input.GetKeyDown(KeyCode.Tab))
        {
            OnClickOnTabButton();
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            Debug.Log("GetKeyDown 111 ");
            OnClickOnEnter();
        }
    }
}
