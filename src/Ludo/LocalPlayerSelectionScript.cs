/*
 * Drives the local Ludo setup screen: a player-count choice of 2, 3 or 4 decides which colour
 * panel is shown and fills in default names. Colour and name choices are stored in the shared
 * MatchDetails and in GlobalGameManager's name list. Start fetches MatchDetails and then forces
 * the two-player choice, so two_player1Input and two_player2Input are bound before SetName can
 * read them. In the three-player panel, picking any player's colour moves the other two, so the
 * three always sit on consecutive colours of a four-colour cycle. On "play", SetName copies the
 * names, MatchDetails is written back, and MainMenuController is asked to load the game scene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Ludo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ludo
{
    public class LocalPlayerSelectionScript : MonoBehaviour
    {
        /// <summary>
        /// Check marks for the player-count buttons, indexed by player count minus two.
        /// OnSelectPlayer indexes this array directly, so it needs an entry for every index a
        /// button passes.
        /// </summary>
        public GameObject[] playerCheckMark;
        /// <summary>
        /// Shared match settings fetched in Start and handed back to GlobalGameManager through
        /// SetMatchDetails when play is pressed.
        /// </summary>
        private MatchDetails matchDetails;

        //TwoPlayerColorElements
        public Sprite selectTwoColorSprite;
        public Sprite unselectTwoColorSprite;

        //GameObject
        public GameObject TwoPlayerObject;
        public GameObject ThreePlayerObject;
        public GameObject FourPlayerObject;

        /// <summary>
        /// Records which two-player colour panel is active: true for FirstColor, false for
        /// SecondColor.
        /// </summary>
        private bool isSelectTwoPlayerFirst;

 
        /// <summary>
        /// Bound at run time to the name fields inside whichever two-player colour panel is active,
        /// so SetName reads the visible pair. It stays null until a two-player colour has been
        /// selected.
        /// </summary>
        private InputField two_player1Input;
        private InputField two_player2Input;
        public InputField three_player1Input;
        public InputField three_player2Input;
        public InputField three_player3Input;
        public InputField four_player1Input;
        public InputField four_player2Input;
        public InputField four_player3Input;
        public InputField four_player4Input;

        /// <summary>
        /// False only until the first player-count selection, so the selection made from Start
        /// plays no click.
        /// </summary>
        private bool isSelectPlayer;
        /// <summary>
        /// Gates the click sound in the colour methods: they play it only if this is already true,
        /// then set it true. Callers clear it to make a call silent and set it to make a call
        /// audible.
        /// </summary>
        private bool isSelectColor;



        /// <summary>
        /// Ring indices 0–3 for the three-player panel. The choose methods keep them as three
        /// consecutive values modulo 4, e.g. 0,1,2 or 3,0,1.
        /// </summary>
        public int player1Color;
        public int player2Color;
        public int player3Color;
        /// <summary>
        /// Ring objects for each player in the three-player panel. SetRingStatus matches them to a
        /// colour by the digit in each object's name.
        /// </summary>
        public List<GameObject> set1Check = new List<GameObject>();
        public List<GameObject> set2Check = new List<GameObject>();
        public List<GameObject> set3Check = new List<GameObject>();
        
        /// <summary>
        /// Order matters here: matchDetails must be fetched and both flags cleared before LoadData,
        /// because OnSelectPlayer writes into matchDetails and relies on the flags to stay silent.
        /// </summary>
        private void Start()
        {

           matchDetails = GlobalGameManager.instance.GetMatchDetails();
           isSelectColor = false;
           isSelectPlayer = false;
           LoadData();
       }

       private void LoadData()
       {
           DeselectAllPlayer();
           // Index 0 means two players, which also binds the two-player name fields through
           // SelectTwoPlayerFirstColor.
           OnSelectPlayer(0);
       }

       private void DeselectAllPlayer()
       {
           for (int i = 0; i < playerCheckMark.Length; i++)
           {
               playerCheckMark[i].SetActive(false);
           }
       }

       /// <summary>
       /// Hides all three panels first, so only the one matching playerCount is shown. Any other
       /// count leaves every panel hidden.
       /// </summary>
       public void ShowColorSelectionByPlayer(int playerCount)
       {
           TwoPlayerObject.SetActive(false);
           ThreePlayerObject.SetActive(false);
           FourPlayerObject.SetActive(false);

           if (playerCount == 2)
           {
               TwoPlayerObject.SetActive(true);
           }
           else  if (playerCount == 3)
           {
               ThreePlayerObject.SetActive(true);
           }
           else  if (playerCount == 4)
           {
               FourPlayerObject.SetActive(true);
           }
       }

       /// <summary>
       /// playerCount is a button index, not a count: 0, 1 and 2 map to 2, 3 and 4 players.
       /// </summary>
       public void OnSelectPlayer(int playerCount)
       {

           if (isSelectPlayer)
           {
               SoundManager.instance.PlaySound(Sounds.Click);
           }
           DeselectAllPlayer();
           playerCheckMark[playerCount].SetActive(true);
           // Example: index 1 gives 1 + 2 = 3 players and shows the three-player panel.
           matchDetails.numberOfPlayers = playerCount + 2;
           ShowColorSelectionByPlayer(matchDetails.numberOfPlayers);

           isSelectPlayer = true;
           if (matchDetails.numberOfPlayers == 2)
           {
               // Cleared so the default two-player colour selection makes no sound.
               isSelectColor = false;
               SelectTwoPlayerFirstColor();
           }
           else if (matchDetails.numberOfPlayers == 3)
           {
               //Default Assigh
               player1Color = 0;
               player2Color = 1;
               player3Color = 2;
               // Each _button call sets isSelectColor true, so the flag is cleared before every
               // call to keep these defaults silent. Each call also re-derives the other two
               // colours, and the final result is 0, 1, 2.
               isSelectColor = false;
               player1ChooseColor_button(player1Color);
               isSelectColor = false;
               player2ChooseColor_Button(player2Color);
               isSelectColor = false;
               player3ChooseColor_Button(player3Color);

               three_player1Input.text = "Player 1";
               three_player2Input.text = "Player 2";
               three_player3Input.text = "Player 3";
           }
           else if (matchDetails.numberOfPlayers == 4)
           {
               // The four-player path assigns no colours; SetName fixes userChoosenColor to BLUE
               // for this case.
               four_player1Input.text = "Player 1";
               four_player2Input.text = "Player 2";
               four_player3Input.text = "Player 3";
               four_player4Input.text = "Player 4";
           }
       }

       /// <summary>
       /// Every press plays a click, even when the lock rejects it. The lock is then turned on
       /// before any event name is handled, unknown names included.
       /// </summary>
       public void OnClickOnButton(string eventName)
       {
           SoundManager.instance.PlaySound(Sounds.Click);
           if (MainMenuController.instance.ISButtonLock())
           {
               Debug.Log("Button is lock");
               return;
           }

           MainMenuController.instance.ToggleButtonLock(true);
           switch (eventName)
           {
               case "play":

                   // Names are collected before SetMatchDetails because SetName may also change
                   // userChoosenColor in matchDetails.
                   SetName();
                   GlobalGameManager.instance.SetMatchDetails(matchDetails);
                   MainMenuController.instance.LoadInGameScene();
                   break;
               case "back":
                   MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu, null);
                   break;
               case "first":
                   // Set true so the selection method plays its click for a user press.
                   isSelectColor = true;
                   SelectTwoPlayerFirstColor();
                   break;
               case "second":
                   isSelectColor = true;
                   SelectTwoPlayerSecondColor();
                   break;
               default:
                   Debug.LogError("UnHandlled Event found in MainHandller = " + eventName);
                   break;
           }
       }

       /// <summary>
       /// Marks the first two-player panel as chosen: it swaps tick sprites and highlight images
       /// between the FirstColor and SecondColor children, rebinds the name fields to the
       /// FirstColor panel, resets both names to defaults and records BLUE. The children are looked
       /// up by name, so renaming them in the scene breaks this method.
       /// </summary>
       public void SelectTwoPlayerFirstColor()
       {
           if (isSelectColor)
           {
               SoundManager.instance.PlaySound(Sounds.Click);
           }
           GameObject go_second = TwoPlayerObject.transform.Find("SecondColor").gameObject;
           GameObject go_first = TwoPlayerObject.transform.Find("FirstColor").gameObject;
           go_first.transform.Find("tick").GetComponent<Image>().sprite = selectTwoColorSprite;
           go_second.transform.Find("tick").GetComponent<Image>().sprite = unselectTwoColorSprite;
           go_second.GetComponent<Image>().enabled = false;
           go_first.GetComponent<Image>().enabled = true;
           
           two_player1Input = go_first.transform.Find("Player1").GetComponent<InputField>();
           two_player2Input = go_first.transform.Find("Player2").GetComponent<InputField>();
           
           two_player1Input.text = "Player 1";
           two_player2Input.text = "Player 2";

           matchDetails.userChoosenColor = BoardColors.BLUE;
           // Clears any stored names; SetName refills the list on play.
           GlobalGameManager.instance.playersName.Clear();


           isSelectTwoPlayerFirst = true;
           isSelectColor = false;
       }

       /// <summary>
       /// Mirror of SelectTwoPlayerFirstColor for the SecondColor panel, recording RED instead of
       /// BLUE.
       /// </summary>
       public void SelectTwoPlayerSecondColor()
       {
           if (isSelectColor)
           {
               SoundManager.instance.PlaySound(Sounds.Click);
           }
           GameObject go_second = TwoPlayerObject.transform.Find("SecondColor").gameObject;
           GameObject go_first = TwoPlayerObject.transform.Find("FirstColor").gameObject;
           go_second.GetComponent<Image>().enabled = true;
           go_first.GetComponent<Image>().enabled = false;
           go_first.transform.Find("tick").GetComponent<Image>().sprite = unselectTwoColorSprite;
           go_second.transform.Find("tick").GetComponent<Image>().sprite = selectTwoColorSprite;
           two_player1Input = go_second.transform.Find("Player1").GetComponent<InputField>();
           two_player2Input = go_second.transform.Find("Player2").GetComponent<InputField>();
           two_player1Input.text = "Player 1";
           two_player2Input.text = "Player 2";
           matchDetails.userChoosenColor = BoardColors.RED;
           GlobalGameManager.instance.playersName.Clear();
           isSelectColor = false;
           isSelectTwoPlayerFirst = false;
       }


       /// <summary>
       /// Rebuilds GlobalGameManager.playersName in input-field order for the current player count.
       /// For two players, the colour set by the two-player selection is kept unchanged.
       /// </summary>
       private void SetName()
       {
           GlobalGameManager.instance.playersName.Clear();
           if (matchDetails.numberOfPlayers == 2)
           {
               GlobalGameManager.instance.playersName.Add(two_player1Input.text);
               GlobalGameManager.instance.playersName.Add(two_player2Input.text);
           }
           else if (matchDetails.numberOfPlayers == 3)
           {
               GlobalGameManager.instance.playersName.Add(three_player1Input.text);
               GlobalGameManager.instance.playersName.Add(three_player2Input.text);
               GlobalGameManager.instance.playersName.Add(three_player3Input.text);
               // Casts the 0–3 ring index straight to BoardColors, so it relies on the enum's
               // underlying values matching the ring indices.
               matchDetails.userChoosenColor = (BoardColors)player1Color;
           }
           else  if(matchDetails.numberOfPlayers == 4)
           {
               GlobalGameManager.instance.playersName.Add(four_player1Input.text);
               GlobalGameManager.instance.playersName.Add(four_player2Input.text);
               GlobalGameManager.instance.playersName.Add(four_player3Input.text);
               GlobalGameManager.instance.playersName.Add(four_player4Input.text);
               matchDetails.userChoosenColor = BoardColors.BLUE;
           }
       }

    /// <summary>
    /// Sets player 1's ring and moves the others one and two steps ahead in the 0–3 cycle: player2
    /// = (c+1) mod 4 and player3 = (c+2) mod 4. Example: c = 3 gives 0 and 1. A value outside 0–3
    /// updates only player 1's ring and leaves the other colours unchanged.
    /// </summary>
    public void player1ChooseColor(int player1SelectedColor)
    {
      
        
        if (isSelectColor)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
        }
        isSelectColor = true;
        player1Color = player1SelectedColor;
            SetRingStatus(set1Check, player1Color);

            if (player1Color == 0)
            {
                player2Color = 1;
                player3Color = 2;
                SetRingStatus(set2Check, player2Color);
                SetRingStatus(set3Check, player3Color);
            }
            else if (player1Color == 1)
            {
                player2Color = 2;
                player3Color = 3;
                SetRingStatus(set2Check, player2Color);
                SetRingStatus(set3Check, player3Color);
            }
            else if (player1Color == 2)
            {
                player2Color = 3;
                player3Color = 0;
                SetRingStatus(set2Check, player2Color);
                SetRingStatus(set3Check, player3Color);
            }
            else if (player1Color == 3)
            {
                player2Color = 0;
                player3Color = 1;
                SetRingStatus(set2Check, player2Color);
                SetRingStatus(set3Check, player3Color);
            }
    }
       /// <summary>
       /// Same logic as player1ChooseColor; OnSelectPlayer uses this variant for the three-player
       /// defaults.
       /// </summary>
       public void player1ChooseColor_button(int player1SelectedColor)
       {


           if (isSelectColor)
           {
               SoundManager.instance.PlaySound(Sounds.Click);
           }
           isSelectColor = true;
           player1Color = player1SelectedColor;
           SetRingStatus(set1Check, player1Color);

           if (player1Color == 0)
           {
               player2Color = 1;
               player3Color = 2;
               SetRingStatus(set2Check, player2Color);
               SetRingStatus(set3Check, player3Color);
           }
           else if (player1Color == 1)
           {
               player2Color = 2;
               player3Color = 3;
               SetRingStatus(set2Check, player2Color);
               SetRingStatus(set3Check, player3Color);
           }
           else if (player1Color == 2)
           {
               player2Color = 3;
               player3Color = 0;
               SetRingStatus(set2Check, player2Color);
               SetRingStatus(set3Check, player3Color);
           }
           else if (player1Color == 3)
           {
               player2Color = 0;
               player3Color = 1;
               SetRingStatus(set2Check, player2Color);
               SetRingStatus(set3Check, player3Color);
           }
       }

        /// <summary>
        /// Keeps player 2 between the other two: player1 = (c+3) mod 4 and player3 = (c+1) mod 4.
        /// Example: c = 0 gives player1 3 and player3 1.
        /// </summary>
        public void player2ChooseColor(int player2SelectedColor)
    {

        if (isSelectColor)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
        }
        isSelectColor = true;
        player2Color = player2SelectedColor;
            SetRingStatus(set2Check, player2Color);
            if (player2Color == 0)
            {
                player1Color = 3;
                player3Color = 1;
                SetRingStatus(set1Check, player1Color);
                SetRingStatus(set3Check, player3Color);
            }
            else if (player2Color == 1)
            {
                player1Color = 0;
                player3Color = 2;
                SetRingStatus(set1Check, player1Color);
                SetRingStatus(set3Check, player3Color);
            }
            else if (player2Color == 2)
            {
                player1Color = 1;
                player3Color = 3;
                SetRingStatus(set1Check, player1Color);
                SetRingStatus(set3Check, player3Color);
            }
            else if (player2Color == 3)
            {
                player1Color = 2;
                player3Color = 0;
                SetRingStatus(set1Check, player1Color);
                SetRingStatus(set3Check, player3Color);
            }
    }

       /// <summary>
       /// Same logic as player2ChooseColor.
       /// </summary>
       public void player2ChooseColor_Button(int player2SelectedColor)
       {

           if (isSelectColor)
           {
               SoundManager.instance.PlaySound(Sounds.Click);
           }
           isSelectColor = true;
           player2Color = player2SelectedColor;
           SetRingStatus(set2Check, player2Color);
           if (player2Color == 0)
           {
               player1Color = 3;
               player3Color = 1;
               SetRingStatus(set1Check, player1Color);
               SetRingStatus(set3Check, player3Color);
           }
           else if (player2Color == 1)
           {
               player1Color = 0;
               player3Color = 2;
               SetRingStatus(set1Check, player1Color);
               SetRingStatus(set3Check, player3Color);
           }
           else if (player2Color == 2)
           {
               player1Color = 1;
               player3Color = 3;
               SetRingStatus(set1Check, player1Color);
               SetRingStatus(set3Check, player3Color);
           }
           else if (player2Color == 3)
           {
               player1Color = 2;
               player3Color = 0;
               SetRingStatus(set1Check, player1Color);
               SetRingStatus(set3Check, player3Color);
           }
       }

        /// <summary>
        /// Places player 3 last in the cycle: player1 = (c+2) mod 4 and player2 = (c+3) mod 4.
        /// Example: c = 1 gives player1 3 and player2 0, so the order is 3, 0, 1.
        /// </summary>
        public void player3ChooseColor(int player3SelectedColor)
    {

        if (isSelectColor)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
        }

            isSelectColor = true;
            player3Color = player3SelectedColor;
            SetRingStatus(set3Check, player3Color);
            if (player3Color == 0)
            {
                player1Color = 2;
                player2Color = 3;
                SetRingStatus(set1Check, player1Color);
                SetRingStatus(set2Check, player2Color);
            }
            else if (player3Color == 1)
            {
                player1Color = 3;
                player2Color = 0;
                SetRingStatus(set1Check, player1Color);
                SetRingStatus(set2Check, player2Color);
            }
            else if (player3Color == 2)
            {
                player1Color = 0;
                player2Color = 1;
                SetRingStatus(set1Check, player1Color);
                SetRingStatus(set2Check, player2Color);
            }
            else if (player3Color == 3)
            {
                player1Color = 1;
                player2Color = 2;
                SetRingStatus(set1Check, player1Color);
                SetRingStatus(set2Check, player2Color);
            }
        }

       /// <summary>
       /// Same logic as player3ChooseColor.
       /// </summary>
       public void player3ChooseColor_Button(int player3SelectedColor)
       {

           if (isSelectColor)
           {
               SoundManager.instance.PlaySound(Sounds.Click);
           }

           isSelectColor = true;
           player3Color = player3SelectedColor;
           SetRingStatus(set3Check, player3Color);
           if (player3Color == 0)
           {
               player1Color = 2;
               player2Color = 3;
               SetRingStatus(set1Check, player1Color);
               SetRingStatus(set2Check, player2Color);
           }
           else if (player3Color == 1)
           {
               player1Color = 3;
               player2Color = 0;
               SetRingStatus(set1Check, player1Color);
               SetRingStatus(set2Check, player2Color);
           }
           else if (player3Color == 2)
           {
               player1Color = 0;
               player2Color = 1;
               SetRingStatus(set1Check, player1Color);
               SetRingStatus(set2Check, player2Color);
           }
           else if (player3Color == 3)
           {
               player1Color = 1;
               player2Color = 2;
               SetRingStatus(set1Check, player1Color);
               SetRingStatus(set2Check, player2Color);
           }
       }

        /// <summary>
        /// Turns on the check child of each ring whose name contains selectedColor's digits and
        /// turns it off on all others. Matching is by substring, so every ring whose name holds
        /// that digit is lit. Each item needs a child named check, because Transform.Find returns
        /// null otherwise and the .gameObject access throws.
        /// </summary>
        public void SetRingStatus(List<GameObject> colorList, int selectedColor)
        {
            for (int i = 0; i < colorList.Count; i++)
            {
                if (colorList[i].name.Contains($"{selectedColor}"))
                {
                    colorList[i].transform.Find("check").gameObject.SetActive(true);
                }
                else
                {
                    colorList[i].transform.Find("check").gameObject.SetActive(false);
                }
            }
        }
    }
}
