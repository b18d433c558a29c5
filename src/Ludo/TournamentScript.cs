/*
 * Drives a three-step tournament menu: level selection, then the tournament list, then the
 * tournament details. Only one panel is visible at a time, because each Show method hides all
 * three before activating its own. The level panel opens on Start, and each button handler plays
 * the click sound before switching.
 */
using UnityEngine.Networking;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
namespace Ludo
{
    public class TournamentScript : MonoBehaviour
    {
        public GameObject TournamentLevelScreen;
        public GameObject TournamentListScreen;
        public GameObject TournamentDetailsScreen;

        private void Start()
        {
            ShowTournamentLevel();
        }

        public void OnClickOnButton(string eventName)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            // Only "close" is handled, returning to the main menu; any other name is logged as an
            // error.
            if (eventName == "close")
            {
                MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                return;
            }
            Debug.LogError("Unhandled event found " + eventName);
        }
        /// <summary>
        /// All three panel references must be assigned in the Inspector, or SetActive fails.
        /// </summary>
        private void ClosedAllScreen()
        {
            TournamentLevelScreen.SetActive(false);
            TournamentListScreen.SetActive(false);
            TournamentDetailsScreen.SetActive(false);
        }
        public void clickOnLevel(int number)
        {
            SoundManager.instance.PlaySound(Sounds.Click);

            ShowTournamentList();
        }
        public void clickOnTournament()
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            ShowTournamentDetails();
        }
        void ShowTournamentLevel()
        {
            ClosedAllScreen();
            TournamentLevelScreen.SetActive(true);
        }
        void ShowTournamentList()
        {
            ClosedAllScreen();
            TournamentListScreen.SetActive(true);
        }
        void ShowTournamentDetails()
        {
            ClosedAllScreen();
            TournamentDetailsScreen.SetActive(true);
        }

    }
}
