/*
 * Drives a Ludo tournament lobby: it lists tournaments, shows one tournament's status with a live
 * countdown, and handles register, unregister, play and winner viewing. Loading runs as a chain of
 * requests. It first fetches the user's registered tournaments, then the full tournament list,
 * which is matched against them to mark registration, reached round and loss. Opening a tournament
 * fetches server time, and the countdown is set to start time minus server time. A one-second
 * repeating tick then reduces it and recomputes the status text and the single action button. The
 * dispatch of that button's clicks depends on the label the status logic gave it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
	public class TournamentManager : MonoBehaviour
	{
		/// <summary>
		/// Singleton handle set in Awake; if more than one instance exists, the last one to wake
		/// wins.
		/// </summary>
		public static TournamentManager instance;

		/// <summary>
		/// The user's registrations, rebuilt from each registered-list response and read when list
		/// items are built. It must be filled before the tournament list response is processed,
		/// which the request chain in OnServerResponseFound ensures.
		/// </summary>
		private List<RegisteredTournamentData> registeredTournamentsId = new List<RegisteredTournamentData>();
		/// <summary>
		/// Amount taken off remainingTime on every countdown tick.
		/// </summary>
		private TimeSpan oneSecond = new TimeSpan(0, 0, 1);
		/// <summary>
		/// Registration closes this many seconds (10 minutes) before start time.
		/// </summary>
		private const int MAX_TIME_TO_REGISTER_TOURNAMENT = 600;
		/// <summary>
		/// After start time, entry to play stays open for this many seconds (2 minutes).
		/// </summary>
		private const int MAX_TIME_TO_JOIN_TOURNAMENT = 120;

		public GameObject tournamentPrefab, tournamentDetailsPanel, tournamentButton, refreshButton, tournamentListPanel, tournamentWinnerPopUp, tournamentWinnerPrefab;
		public Transform container, winnersListContainer;

		public Text tournamentStatusText, tournamentButtonText, tournamentRemainingTimeText, tournamentStatusDescText;

		/// <summary>
		/// Tournament shown in the details panel. Its id is also used after a list refresh to
		/// reopen that same tournament.
		/// </summary>
		[SerializeField] private Tournament currentTournament;
		/// <summary>
		/// Start time minus server time. It is positive before start and negative after, and it is
		/// reduced by one second per tick.
		/// </summary>
		[SerializeField] private TimeSpan remainingTime;
		/// <summary>
		/// Cached winners for the current tournament. It is null until fetched, and it is reset
		/// whenever a tournament is opened.
		/// </summary>
		private TournamentWinners tournamentWinners;

		void Awake()
		{
			instance = this;
		}

		void Start()
		{
			// The loading screen stays up until the tournament list response arrives, or until an
			// error closes it.
			MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);

			string jsonToSend = "{\"userId\":\"" + GlobalGameManager.instance.GetPlayerPersonalDetails().userId + "\"}";
			WebServices.instance.SendRequest(RequestType.GetRegisteredTournamentLists, jsonToSend, true, true, OnServerResponseFound);

			// Old list items are cleared so the coming list response rebuilds the list from
			// scratch.
			for (int i = 0; i < container.childCount; i++)
			{
				Destroy(container.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// Back goes one level at a time: winners popup to list, details panel to list (stopping
		/// the countdown), otherwise leave to the Ludo menu.
		/// </summary>
		public void OnClickOnBackButton()
		{
			SoundManager.instance.PlaySound(Sounds.Click);
			MainMenuController.instance.ToggleButtonLock(true);

			if (tournamentWinnerPopUp.activeInHierarchy)
			{
				tournamentListPanel.SetActive(true);
				tournamentDetailsPanel.SetActive(false);
				tournamentWinnerPopUp.SetActive(false);
			}
			else if (tournamentDetailsPanel.activeInHierarchy)
			{
				ToggleTournamentTime(false);
				tournamentDetailsPanel.SetActive(false);
				tournamentListPanel.SetActive(true);
			}
			else
			{
				MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu);
			}
		}

		/// <summary>
		/// Builds one list item per entry in "getData". It also copies that entry into a Tournament
		/// and uses the registration list to set isRegistered, userRoundNo and isLost. A "success"
		/// value other than "1" shows the server message and returns to the main menu.
		/// </summary>
		void OnTournamentListsFound(LitJson.JsonData data)
		{
			{
				if (data["success"].ToString() == "1")
				{
					for (int i = 0; i < data["getData"].Count; i++)
					{
						Tournament tournamentData = new Tournament();
						tournamentData.tournamentId = data["getData"][i]["tournamentId"].ToString();
						tournamentData.title = data["getData"][i]["tournamentTitle"].ToString();
						tournamentData.desc = data["getData"][i]["tournamentDescription"].ToString();
						// Money values are parsed with the invariant culture, so a value like
						// "10.5" parses the same under any device locale.
						tournamentData.entryFee = float.Parse(data["getData"][i]["entryFee"].ToString(), CultureInfo.InvariantCulture);
						tournamentData.winningPrice = float.Parse(data["getData"][i]["winningPrice"].ToString(), CultureInfo.InvariantCulture);
						tournamentData.playerLimitInRoom = int.Parse(data["getData"][i]["playerLimitInRoom"].ToString());
						tournamentData.maxRegistrationLimitInTournament = int.Parse(data["getData"][i]["playerLimitInTournament"].ToString());
						tournamentData.totalRegisteredUsers = int.Parse(data["getData"][i]["registerPlayerCount"].ToString());
						tournamentData.commission = float.Parse(data["getData"][i]["commision"].ToString(), CultureInfo.InvariantCulture);
						tournamentData.tokenMoveTime = int.Parse(data["getData"][i]["tokenMoveTime"].ToString());
						tournamentData.rollDiceTime = int.Parse(data["getData"][i]["rollDiceTime"].ToString());
						tournamentData.roundNo = int.Parse(data["getData"][i]["currentRound"].ToString());
						// Any gameMode other than "Quick" gives normal mode, and a roundTimer of
						// "End" marks the tournament as finished.
						tournamentData.isQuickMode = data["getData"][i]["gameMode"].ToString() == "Quick";
						tournamentData.isTournamentEnded = data["getData"][i]["roundTimer"].ToString() == "End";
						tournamentData.startTime = Utility.ParseTime(data["getData"][i]["startDate"].ToString(), data["getData"][i]["startTime"].ToString());

						GameObject clone = Instantiate(tournamentPrefab, container);
						clone.transform.Find("Name").GetComponent<Text>().text = data["getData"][i]["tournamentTitle"].ToString();
						clone.transform.Find("Entry/Text").GetComponent<Text>().text = "Entry : " + data["getData"][i]["entryFee"].ToString();
						clone.transform.Find("Players/Text").GetComponent<Text>().text = "Players : " + data["getData"][i]["playerLimitInRoom"].ToString();
						clone.transform.Find("Prize/Text").GetComponent<Text>().text = "Prize : " + data["getData"][i]["winningPrice"].ToString();
						// The date part is shown as day/month/year without zero padding, and the
						// time part is the raw server string.
						clone.transform.Find("StartTime/Text").GetComponent<Text>().text = tournamentData.startTime.Day + "/" + tournamentData.startTime.Month + "/" + tournamentData.startTime.Year + "  " + data["getData"][i]["startTime"].ToString();
						// These defaults describe an unregistered user in round 1. The
						// registration loop below overrides them when a match is found.
						tournamentData.isRegistered = false;
						tournamentData.userRoundNo = 1;

						// Reopens the details for the tournament that was open before the refresh,
						// so a refresh keeps the user on the same tournament.
						if (currentTournament.tournamentId == tournamentData.tournamentId)
						{
							OnClickOnTournament(tournamentData);
						}

						//To find whether user registered for this tournament.
						for (int j = 0; j < registeredTournamentsId.Count; j++)
						{
							if (registeredTournamentsId[j].tournamentId == tournamentData.tournamentId)
							{
								tournamentData.isRegistered = true;
								tournamentData.userRoundNo = registeredTournamentsId[j].roundNo;
								// Any round status other than "Pending" or "Win" counts as
								// eliminated.
								tournamentData.isLost = registeredTournamentsId[j].roundStatus != "Pending" && registeredTournamentsId[j].roundStatus != "Win";
								break;
							}
						}

						// tournamentData is declared inside the loop, so each button's closure
						// captures its own tournament.
						clone.GetComponent<Button>().onClick.AddListener(() =>
						{
							OnClickOnTournament(tournamentData);
						});
					}
				}
				else
				{
					MainMenuController.instance.ShowMessage(data["message"].ToString(), () =>
					{
						MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
					});
				}
			}
		}

		///<summary>To refresh the panel when pressing refresh button.</summary>
		public void refreshDetails()
		{
			string jsonToSend = "{\"userId\":\"" + GlobalGameManager.instance.GetPlayerPersonalDetails().userId + "\"}";
			WebServices.instance.SendRequest(RequestType.GetRegisteredTournamentLists, jsonToSend, true, true, OnServerResponseFound);

			for (int i = 0; i < container.childCount; i++)
			{
				Destroy(container.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// Fills the details panel from the chosen tournament. For a live tournament it requests
		/// server time, and the reply starts the countdown that sets the status and button. An
		/// ended tournament skips the countdown and shows "See Winners" straight away.
		/// </summary>
		public void OnClickOnTournament(Tournament data)
		{
			Debug.LogError("Start Time   " + data.startTime);

			currentTournament = data;
			tournamentDetailsPanel.SetActive(true);
			tournamentListPanel.SetActive(false);
			// Cleared so "See Winners" fetches the winners of this tournament rather than reusing
			// another one's.
			tournamentWinners = null;

			tournamentDetailsPanel.transform.Find("Heading/Title").GetComponent<Text>().text = data.title;
			tournamentDetailsPanel.transform.Find("Heading/Desc").GetComponent<Text>().text = data.desc;
			tournamentDetailsPanel.transform.Find("Other/EntryAmt").GetComponent<Text>().text = "Entry Amount : " + data.entryFee.ToString("0.00");
			tournamentDetailsPanel.transform.Find("Other/WinningAmt").GetComponent<Text>().text = "Winning Amount : " + data.winningPrice.ToString("0.00");
			tournamentDetailsPanel.transform.Find("Other/StartTime").GetComponent<Text>().text = "Start Time : " + data.startTime;
			tournamentDetailsPanel.transform.Find("Status/RegisteredUsers").GetComponent<Text>().text = "Registered Users : " + data.totalRegisteredUsers + "/" + data.maxRegistrationLimitInTournament ;

			if (!currentTournament.isTournamentEnded)
			{
				MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);

				WebServices.instance.SendRequest(RequestType.GetServerTime, "{}", true, true, OnServerResponseFound);
			}
			else
			{
				refreshButton.SetActive(false);
				ToggleTournamentButton(true, "See Winners");
				tournamentStatusText.text = "Status : Ended";
				tournamentRemainingTimeText.text = "Remaining Time : Ended";
				tournamentStatusDescText.text = "This tournament is ended";
			}
		}

		/// <summary>
		/// Pages the winners popup by round, from 1 up to lastRoundNo. Clicks are dropped while the
		/// menu controller reports its button lock. It needs tournamentWinners to be loaded, which
		/// is only the case while the popup is showing.
		/// </summary>
		public void OnClickOnButton(string eventName)
		{
			SoundManager.instance.PlaySound(Sounds.Click);

			if (MainMenuController.instance.ISButtonLock())
			{
				return;
			}

			switch (eventName)
			{
				case "next":
					if (tournamentWinners.currentRoundNo < tournamentWinners.lastRoundNo)
					{
						tournamentWinners.currentRoundNo++;
						UpdateWinnersList(tournamentWinners.currentRoundNo);
					}
					break;
				case "prev":
					if (tournamentWinners.currentRoundNo > 1)
					{
						tournamentWinners.currentRoundNo--;
						UpdateWinnersList(tournamentWinners.currentRoundNo);
					}
					break;
				default:
					Debug.LogError("Unhandled eventName found - " + eventName);
					break;
			}

			MainMenuController.instance.ToggleButtonLock(true);
		}

		/// <summary>
		/// Acts on the button's current label, so each case string must match exactly the text
		/// passed to ToggleTournamentButton by the status logic.
		/// </summary>
		public void OnClickOnTournamentButton()
		{
			switch (tournamentButtonText.text)
			{
				case "Register":
					// Coins are stored as a string and parsed with the invariant culture, then
					// compared with the entry fee before the register request is sent.
					if (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().coins, CultureInfo.InvariantCulture) < currentTournament.entryFee)
					{
						MainMenuController.instance.ShowMessage("You don't have sufficient balance to Register");
					}
					else
					{
						string tournamentJson = "{\"userId\":\"" + GlobalGameManager.instance.GetPlayerPersonalDetails().userId + "\", \"tournamentId\":\"" + currentTournament.tournamentId + "\"    }";
						MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
						WebServices.instance.SendRequest(RequestType.RegistereToTournament, tournamentJson, true, true, OnServerResponseFound);
					}
					break;
				case "UnRegister":
					float coins = float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().coins, CultureInfo.InvariantCulture);

					string tournamenUnRegistertJson = "{\"userId\":\"" + GlobalGameManager.instance.GetPlayerPersonalDetails().userId + "\", \"tournamentId\":\"" + currentTournament.tournamentId + "\"    }";
					MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
					WebServices.instance.SendRequest(RequestType.UnregisterTournament, tournamenUnRegistertJson, true, true, OnServerResponseFound);
					break;
				// Fills the shared match details and loads the game scene, using the tournament id
				// as the room id. Example: fee 10, 4 players and commission 10 give a pot of 40
				// minus 4, so the winning amount is "36". Both amounts are cut down to whole
				// numbers.
				case "PLAY":
					MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();
					matchDetails.roomId = currentTournament.tournamentId;
					matchDetails.userChoosenColor = BoardColors.BLUE;
					matchDetails.numberOfPlayers = currentTournament.playerLimitInRoom;
					matchDetails.entryAmount = ((int)currentTournament.entryFee).ToString();
					float winAmt = currentTournament.entryFee * currentTournament.playerLimitInRoom;
					float winAmtWithoutCommission = winAmt - (winAmt * (currentTournament.commission / 100));
					matchDetails.winnigAmount = ((int)winAmtWithoutCommission).ToString();
					Debug.LogError("winnigAmount    " + (int)winAmtWithoutCommission + "  float winAmt   " + winAmtWithoutCommission);
					matchDetails.isQuickMode = currentTournament.isQuickMode;
					matchDetails.currentTournamentRound = currentTournament.roundNo;
					// Seconds left in the join window. Example: a remainingTime of -30 s gives -30
					// + 120, so "90" is sent.
					matchDetails.remainingTime = (remainingTime.TotalSeconds + MAX_TIME_TO_JOIN_TOURNAMENT).ToString();
					GlobalGameManager.instance.SetMatchDetails(matchDetails);

					// The countdown is stopped so it does not keep ticking while the scene
					// changes.
					ToggleTournamentTime(false);
					MainMenuController.instance.LoadInGameScene();
					break;
				case "See Winners":
					// Winners are fetched once per opened tournament. Later clicks reuse the cache
					// and reset the popup to round 1.
					if (tournamentWinners == null)
					{
						string _tournamentWinnerJson = "{\"tournamentId\":\"" + currentTournament.tournamentId + "\"}";
						MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
						WebServices.instance.SendRequest(RequestType.GetTournamentWinnersList, _tournamentWinnerJson, true, true, OnServerResponseFound);
					}
					else
					{
						tournamentWinners.currentRoundNo = 1;
						tournamentDetailsPanel.SetActive(false);
						tournamentWinnerPopUp.SetActive(true);
						tournamentWinnerPopUp.transform.Find("TournamentWinner/Text").GetComponent<Text>().text = tournamentWinners.tournamentWinnerName + " won this tournament";
						UpdateWinnersList(1);
					}
					break;
				default:
					Debug.LogError("Unhandled tournament button case found = " + tournamentButtonText.text);
					break;
			}
		}

		/// <summary>
		/// Maps remainingTime to one of four stages: over 600 s is registration or waiting, 1 to
		/// 600 s means registration is closed, -120 to 0 s means running, and anything lower means
		/// ended. Example: 900 s for a registered round-1 user shows "UnRegister" with
		/// "Registrations will close in 00:05:00", since 900 − 600 = 300 s.
		/// </summary>
		void UpdateTournamentStatus()
		{
			if (currentTournament.isRegistered)
			{
				if (remainingTime.TotalSeconds > MAX_TIME_TO_REGISTER_TOURNAMENT)
				{
					if (currentTournament.roundNo == 1)
					{
						tournamentStatusText.text = "Status : Registration";
					}
					else
					{
						tournamentStatusText.text = "Status : Waiting";
					}

					tournamentRemainingTimeText.text = "Remaining Time : " + GetRemainingTimeToShow(remainingTime);
					// A user whose reached round is below the tournament's current round has been
					// knocked out, so they get no button.
					if (currentTournament.userRoundNo >= currentTournament.roundNo)
					{
						if (currentTournament.roundNo == 1)
						{
							ToggleTournamentButton(true, "UnRegister");
							tournamentStatusDescText.text = "Registrations will close in  " + GetRemainingTimeToShow(remainingTime.Subtract(new TimeSpan(0, 0, MAX_TIME_TO_REGISTER_TOURNAMENT)));
						}
						else
						{
							ToggleTournamentButton(false, "");
							tournamentStatusDescText.text = "Next round starting in " + GetRemainingTimeToShow(remainingTime);
						}
					}
					else
					{
						ToggleTournamentButton(false, "");
						tournamentStatusDescText.text = "You lost this tournament, Register in other tournaments to play";
					}
				}
				else if (remainingTime.TotalSeconds > 0)
				{
					ToggleTournamentButton(false, "");
					tournamentStatusText.text = "Status : Waiting to start game";
					tournamentRemainingTimeText.text = "Remaining Time : " + GetRemainingTimeToShow(remainingTime);

					if (currentTournament.userRoundNo >= currentTournament.roundNo)
					{
						tournamentStatusDescText.text = "Registrations are closed now, Tournament is starting in  " + GetRemainingTimeToShow(remainingTime);
					}
					else
					{
						tournamentStatusDescText.text = "You lost this tournament, Register in other tournaments to play";
					}
				}
				else if (remainingTime.TotalSeconds > -MAX_TIME_TO_JOIN_TOURNAMENT && remainingTime.TotalSeconds <= 0)
				{
					tournamentStatusText.text = "Status : Running";
					tournamentRemainingTimeText.text = "Remaining Time : Running";
					if (currentTournament.userRoundNo >= currentTournament.roundNo)
					{
						ToggleTournamentButton(true, "PLAY");
						// Time until entry closes is remainingTime + 120 s. Example: -45 s shows
						// "00:01:15".
						tournamentStatusDescText.text = "Entrty will close in " + GetRemainingTimeToShow(remainingTime.Add(new TimeSpan(0, 0, MAX_TIME_TO_JOIN_TOURNAMENT)));
					}
					else
					{
						ToggleTournamentButton(false, "");
						tournamentStatusDescText.text = "You lost this tournament, Register in other tournaments to play";
					}
				}
				else
				{
					ToggleTournamentButton(false, "");
					tournamentStatusText.text = "Status : Ended";
					tournamentRemainingTimeText.text = "Remaining Time : Ended";
					tournamentStatusDescText.text = "This tournament is ended";
				}
			}
			else
			{
				if (remainingTime.TotalSeconds > MAX_TIME_TO_REGISTER_TOURNAMENT)
				{
					if (currentTournament.roundNo == 1)
					{
						tournamentStatusText.text = "Status : Registration";
					}
					else
					{
						tournamentStatusText.text = "Status : Waiting";
					}


					tournamentRemainingTimeText.text = "Remaining Time : " + GetRemainingTimeToShow(remainingTime);
					if (currentTournament.userRoundNo >= currentTournament.roundNo)
					{
						if (currentTournament.roundNo == 1)
						{
							ToggleTournamentButton(true, "Register");
							tournamentStatusDescText.text = "Registrations will close in  " + GetRemainingTimeToShow(remainingTime.Subtract(new TimeSpan(0, 0, MAX_TIME_TO_REGISTER_TOURNAMENT)));
						}
						else
						{
							ToggleTournamentButton(false, "");
							tournamentStatusDescText.text = "Next round starting in " + GetRemainingTimeToShow(remainingTime);
						}
					}
					else
					{
						ToggleTournamentButton(false, "");
						tournamentStatusDescText.text = "You lost this tournament, Register in other tournaments to play";
					}
				}
				else if (remainingTime.TotalSeconds > 0)
				{
					ToggleTournamentButton(false, "");
					tournamentStatusText.text = "Status : Waiting to start game";
					tournamentRemainingTimeText.text = "Remaining Time : " + GetRemainingTimeToShow(remainingTime);
					// Unregistered users cannot act once registration closes, so every later stage
					// hides the button.
					tournamentStatusDescText.text = "You have not registered to this tournament registration time is ended please join other tournaments";
				}
				else if (remainingTime.TotalSeconds > -MAX_TIME_TO_JOIN_TOURNAMENT && remainingTime.TotalSeconds <= 0)
				{
					ToggleTournamentButton(false, "");
					tournamentStatusText.text = "Status : Running";
					tournamentRemainingTimeText.text = "Remaining Time : Running";
					tournamentStatusDescText.text = "You have not registered to this tournament registration time is ended please join other tournaments";
				}
				else
				{
					ToggleTournamentButton(false, "");
					tournamentStatusText.text = "Status : Ended";
					tournamentRemainingTimeText.text = "Remaining Time : Ended";
					tournamentStatusDescText.text = "This tournament is ended";
				}
			}

			// Applied last, so a lost flag from the registration data overrides whatever button
			// and message the stage logic chose.
			if (currentTournament.isLost)
			{
				ToggleTournamentButton(false, "");
				tournamentStatusDescText.text = "You lost this tournament, Register in other tournaments to play";
			}
		}

		/// <summary>
		/// The label is only changed when the button is shown, so a hidden button keeps its last
		/// label.
		/// </summary>
		void ToggleTournamentButton(bool isShow, string textToAssign = "")
		{
			tournamentButton.SetActive(isShow);

			if (isShow)
			{
				tournamentButtonText.text = textToAssign;
			}
		}

		/// <summary>
		/// The IsInvoking checks stop the tick from being scheduled twice, which would make the
		/// countdown run at double speed. They also make stopping it safe to call at any time.
		/// </summary>
		void ToggleTournamentTime(bool isStart)
		{
			if (isStart)
			{
				if (!IsInvoking(nameof(WaitAndUpdateRemainingTime)))
				{
					// The first tick comes after 0.1 s and then every second, so the status text
					// fills in almost at once.
					InvokeRepeating(nameof(WaitAndUpdateRemainingTime), 0.1f, 1);
				}
			}
			else
			{
				if (IsInvoking(nameof(WaitAndUpdateRemainingTime)))
				{
					CancelInvoke(nameof(WaitAndUpdateRemainingTime));
				}
			}
		}

		/// <summary>
		/// Each tick removes one second and redraws the status. The tick stops itself once the
		/// tournament is an hour past its start.
		/// </summary>
		void WaitAndUpdateRemainingTime()
		{
			remainingTime = remainingTime.Subtract(oneSecond);
			UpdateTournamentStatus();
			if (remainingTime.TotalHours <= -1)
			{
				ToggleTournamentTime(false);
			}
		}

		/// <summary>
		/// Formats a span as [days:]HH:MM:SS with zero padding, and adds days only when they exceed
		/// zero. Example: 1 day 2 h 5 min 30 s gives "1:02:05:30", and 300 s gives "00:05:00".
		/// Negative parts show as "00", so a negative span shows as "00:00:00".
		/// </summary>
		string GetRemainingTimeToShow(TimeSpan timeToShow)
		{
			string remainigTimeToShow = "";

			if (timeToShow.Days > 0)
			{
				remainigTimeToShow += timeToShow.Days + ":";
			}

			if (timeToShow.Hours <= 0)
			{
				remainigTimeToShow += "00:";
			}
			else if (timeToShow.Hours < 10)
			{
				remainigTimeToShow += "0" + timeToShow.Hours + ":";
			}
			else
			{
				remainigTimeToShow += timeToShow.Hours + ":";
			}

			if (timeToShow.Minutes <= 0)
			{
				remainigTimeToShow += "00:";
			}
			else if (timeToShow.Minutes < 10)
			{
				remainigTimeToShow += "0" + timeToShow.Minutes + ":";
			}
			else
			{
				remainigTimeToShow += timeToShow.Minutes + ":";
			}

			if (timeToShow.Seconds <= 0)
			{
				remainigTimeToShow += "00";
			}
			else if (timeToShow.Seconds < 10)
			{
				remainigTimeToShow += "0" + timeToShow.Seconds;
			}
			else
			{
				remainigTimeToShow += timeToShow.Seconds;
			}

			return remainigTimeToShow;
		}

		/// <summary>
		/// Rebuilds the winners cache from the "response" array, where each entry gives a name and
		/// the round it reached. The popup then opens on round 1.
		/// </summary>
		void ShowWinnersList(LitJson.JsonData data)
		{
			int totalUsers = data["response"].Count;
			tournamentWinners = new TournamentWinners();
			// Starting at -1 lets the first entry's round become lastRoundNo.
			tournamentWinners.lastRoundNo = -1;
			tournamentWinners.currentRoundNo = 1;

			for (int i = 0; i < winnersListContainer.childCount; i++)
			{
				Destroy(winnersListContainer.GetChild(i).gameObject);
			}

			for (int i = 0; i < totalUsers; i++)
			{
				AddIntoWinnersList(int.Parse(data["response"][i]["round"].ToString()), data["response"][i]["name"].ToString());
			}

			tournamentDetailsPanel.SetActive(false);
			tournamentWinnerPopUp.SetActive(true);
			tournamentWinnerPopUp.transform.Find("TournamentWinner/Text").GetComponent<Text>().text = tournamentWinners.tournamentWinnerName + " won this tournament";

			UpdateWinnersList(1);
		}

		/// <summary>
		/// Tracks the highest round seen and records the name from the first entry that reaches it
		/// as the tournament winner. Example: entries at rounds 1, 2 and 3 end with lastRoundNo 3
		/// and the round-3 name.
		/// </summary>
		void AddIntoWinnersList(int roundNo, string winnerName)
		{
			if (tournamentWinners.lastRoundNo < roundNo)
			{
				tournamentWinners.lastRoundNo = roundNo;
				tournamentWinners.tournamentWinnerName = winnerName;
			}

			for (int i = 0; i < tournamentWinners.roundWinners.Count; i++)
			{
				if (tournamentWinners.roundWinners[i].roundNo == roundNo)
				{
					tournamentWinners.roundWinners[i].winners.Add(winnerName);
					break;
				}
			}

			RoundWinners newRound = new RoundWinners();
			newRound.roundNo = roundNo;
			newRound.winners.Add(winnerName);
			tournamentWinners.roundWinners.Add(newRound);
		}

		/// <summary>
		/// Clears the popup list and titles it by round. The last round is "Tournament Winner",
		/// round 1 is "Participants", and round n is "Round n−1 Winners", so round 3 reads "Round 2
		/// Winners". It then adds an item for each stored entry whose round matches.
		/// </summary>
		void UpdateWinnersList(int roundNo)
		{
			//Destroy existing childs
			for (int i = 0; i < winnersListContainer.childCount; i++)
			{
				Destroy(winnersListContainer.GetChild(i).gameObject);
			}

			for (int i = 0; i < tournamentWinners.roundWinners.Count; i++)
			{
				if (tournamentWinners.roundWinners[i].roundNo == roundNo)
				{
					if (roundNo == tournamentWinners.lastRoundNo)
					{
						tournamentWinnerPopUp.transform.Find("Round/Text").GetComponent<Text>().text = "Tournament Winner";
					}
					else if (roundNo == 1)
					{
						tournamentWinnerPopUp.transform.Find("Round/Text").GetComponent<Text>().text = "Participants";
					}
					else
					{
						tournamentWinnerPopUp.transform.Find("Round/Text").GetComponent<Text>().text = "Round " + (roundNo - 1) + " Winners";
					}

					if (tournamentWinners.roundWinners[0].winners.Count > 0)
					{
						GameObject clone = Instantiate(tournamentWinnerPrefab, winnersListContainer);
						clone.transform.Find("Text").GetComponent<Text>().text = tournamentWinners.roundWinners[i].winners[0];
						clone.transform.Find("round").GetComponent<Text>().text = "Round " + tournamentWinners.roundWinners[i].roundNo;
					}
				}
			}
		}

		/// <summary>
		/// Single callback for every request made here. With error display on, a non-empty error
		/// message or an empty response shows a message, closes the loading screen and stops.
		/// Dismissing that message leaves to the main menu for a list request, or closes the
		/// details panel otherwise.
		/// </summary>
		public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
		{
			if (isShowErrorMessage)
			{
				if (errorMessage.Length > 0)
				{

					MainMenuController.instance.ShowMessage(errorMessage, () =>
					{
						if (requestType == RequestType.GetListOfTournaments)
						{
							MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
						}
						else
						{
							tournamentDetailsPanel.SetActive(false);
						}
					});
					MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
					return;
				}
				else if (serverResponse.Length <= 0)
				{
					MainMenuController.instance.ShowMessage("Server is under maintenance please try later", () =>
					{
						if (requestType == RequestType.GetListOfTournaments)
						{
							MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
						}
						else
						{
							tournamentDetailsPanel.SetActive(false);
						}
					});

					MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
					return;
				}
			}

			switch (requestType)
			{
				case RequestType.GetListOfTournaments:
					MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
					OnTournamentListsFound(LitJson.JsonMapper.ToObject(serverResponse));
					break;
				case RequestType.GetRegisteredTournamentLists:
					LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(serverResponse);
					// Cleared before parsing so stale registrations never carry over. The full
					// list is requested next even when "success" is not "1".
					registeredTournamentsId.Clear();
					if (jsonData["success"].ToString() == "1")
					{
						for (int i = 0; i < jsonData["result"].Count; i++)
						{
							RegisteredTournamentData registeredTournamentData = new RegisteredTournamentData();
							registeredTournamentData.tournamentId = jsonData["result"][i]["tournamentId"].ToString();
							registeredTournamentData.roundNo = int.Parse(jsonData["result"][i]["round"].ToString());
							registeredTournamentData.roundStatus = jsonData["result"][i]["roundStatus"].ToString();

							registeredTournamentsId.Add(registeredTournamentData);
						}
					}
					WebServices.instance.SendRequest(RequestType.GetListOfTournaments, "{}", true, true, OnServerResponseFound);
					break;
				case RequestType.GetServerTime:
					MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
					Debug.Log("Server Time  " + serverResponse);
					DateTime time = ParseDateTime(serverResponse);

					Debug.Log("Server Parse Time   " + time);

					// The countdown is computed from server time rather than the device clock.
					// Example: start at 18:00:00 and server time 17:45:00 give 900 s.
					remainingTime = currentTournament.startTime.Subtract(time);
					ToggleTournamentTime(true);

					break;
				case RequestType.RegistereToTournament:
					MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
					LitJson.JsonData tournamenttJsonData = LitJson.JsonMapper.ToObject(serverResponse);
					if (tournamenttJsonData["success"].ToString() == "1")
					{
						// The server returns the updated coin balance, which replaces the stored
						// one. The status is then redrawn with the new registration flag.
						GlobalGameManager.instance.GetPlayerPersonalDetails().coins = tournamenttJsonData["coins"].ToString();
						MainMenuController.instance.ShowMessage("Registration Success");
						currentTournament.isRegistered = true;
						UpdateTournamentStatus();
					}
					else
					{
						MainMenuController.instance.ShowMessage(tournamenttJsonData["message"].ToString());
					}
					break;
				case RequestType.UnregisterTournament:
					MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
					LitJson.JsonData tournamenUnRegistertJsonData = LitJson.JsonMapper.ToObject(serverResponse);

					if (tournamenUnRegistertJsonData["success"].ToString() == "1")
					{
						GlobalGameManager.instance.GetPlayerPersonalDetails().coins = tournamenUnRegistertJsonData["coins"].ToString();
						MainMenuController.instance.ShowMessage("Successfully Unregistered");
						currentTournament.isRegistered = false;
						UpdateTournamentStatus();
					}
					else
					{
						MainMenuController.instance.ShowMessage(tournamenUnRegistertJsonData["message"].ToString());
					}
					break;
				case RequestType.GetTournamentWinnersList:
					MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
					LitJson.JsonData winnersJsonData = LitJson.JsonMapper.ToObject(serverResponse);
					if (winnersJsonData["success"].ToString() == "1")
					{
						ShowWinnersList(winnersJsonData);
					}
					else
					{
						MainMenuController.instance.ShowMessage("Winners details are not available, please try later");
					}
					break;
				default:
					Debug.LogError("UnHandlled server response found in TournamentUiMAnager = " + requestType);
					break;
			}
		}

		/// <summary>
		/// Reads "month/day/year,hh:mm:ss AM|PM" with a 12-hour clock and month first. A time
		/// without "AM" is treated as PM. Example: "12:30:00 AM" gives hour 12 % 12 = 0, and
		/// "1:05:09 PM" gives 1 % 12 + 12 = 13.
		/// </summary>
		DateTime ParseDateTime(string dateTimeInString)
		{
			string[] components = dateTimeInString.Split(',');
			string[] dates = components[0].Split('/');
			string[] time = components[1].Split(':');

			DateTime parsedDateTime;

			if (time[time.Length - 1].Contains("AM"))
			{
				time[time.Length - 1] = time[time.Length - 1].Replace("AM", "");
				parsedDateTime = new DateTime(int.Parse(dates[2]), int.Parse(dates[0]), int.Parse(dates[1]), int.Parse(time[0]) % 12, int.Parse(time[1]), int.Parse(time[2]));
			}
			else
			{
				time[time.Length - 1] = time[time.Length - 1].Replace("PM", "");
				parsedDateTime = new DateTime(int.Parse(dates[2]), int.Parse(dates[0]), int.Parse(dates[1]), int.Parse(time[0]) % 12 + 12, int.Parse(time[1]), int.Parse(time[2]));
			}
			return parsedDateTime;
		}

		/// <summary>
		/// On regaining focus, it fetches server time again for an open, live tournament the user
		/// has not lost. The countdown is then recomputed instead of relying on ticks that may not
		/// have run in the background.
		/// </summary>
		void OnApplicationFocus(bool focus)
		{
			if (focus && tournamentDetailsPanel.activeInHierarchy && currentTournament != null && !currentTournament.isLost && !currentTournament.isTournamentEnded)
			{
				MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
				WebServices.instance.SendRequest(RequestType.GetServerTime, "{}", true, true, OnServerResponseFound);
			}
		}
	}

	/// <summary>
	/// One registration record from the server: the tournament id, the round the user reached, and
	/// that round's status.
	/// </summary>
	[Serializable]
	public class RegisteredTournamentData
	{
		public string tournamentId;
		public int roundNo;
		public string roundStatus;
	}

	/// <summary>
	/// A tournament and the user's standing in it. roundNo is the tournament's current round,
	/// userRoundNo is the round the user reached, and a userRoundNo below roundNo means the user is
	/// eliminated.
	/// </summary>
	[Serializable]
	public class Tournament
	{
		public string tournamentId, title, desc;
		public DateTime startTime;
		public float entryFee, winningPrice;
		public int playerLimitInRoom, totalRegisteredUsers, maxRegistrationLimitInTournament;
		public float commission;
		public int tokenMoveTime, rollDiceTime;
		public bool isRegistered, isQuickMode, isLost, isTournamentEnded;
		public int roundNo, userRoundNo;
	}

	/// <summary>
	/// Cache for the winners popup: the round being shown, the highest round, and the name recorded
	/// for it.
	/// </summary>
	public class TournamentWinners
	{
		public int currentRoundNo, lastRoundNo;
		public string tournamentWinnerName;
		public List<RoundWinners> roundWinners = new List<RoundWinners>();
	}

	/// <summary>
	/// The names listed for one round number.
	/// </summary>
	public class RoundWinners
	{
		public int roundNo;
		public List<string> winners = new List<string>();
	}
}
