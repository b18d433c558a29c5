/*
 * Builds a simple adaptive computer opponent. GetTokenStats sorts one player's tokens, for a given
 * roll, into lists indexed by ActionStates. GetBestTokenToMove then walks those lists and picks
 * from the first one that passes a random check, weighted by how often that kind of move was
 * chosen before, and otherwise falls back to the furthest-advanced plain move. LearnPlayerAction
 * updates those counts from the moves actually made. GetActionParamters and WriteActionParametrs
 * load and save the counts as JSON in PlayerPrefsData under PrefsKey.AI_Data.
 * GetWinningProbabilityPoint scores a player's board position separately.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Ludo
{
    //this class is the manager of ai, project depend on ai and ai will control and assist in all the game 

    public class AIManager : MonoBehaviour
    {
        /// <summary>
        /// Set to the last AIManager that ran Awake; other scripts reach the AI through this field.
        /// </summary>
        public static AIManager instance;
        
        /// <summary>
        /// Holds per-state counts. actions[state,0] is how many times a move of that state was
        /// taken, and actions[state,1] is how many times one was on offer. Their ratio is that
        /// state's pick chance.
        /// </summary>
        ActionParameters actionParameters;
        
        float[] actionProbability;
        private void Awake()
        {
            instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            actionProbability = new float[Enum.GetNames(typeof(ActionStates)).Length];
            // Counts load here and not in Awake, so GetBestTokenToMove and LearnPlayerAction would
            // find actionParameters null if called before this object's Start.
            actionParameters = GetActionParamters();
        }
        
        /// <summary>
        /// Takes the output of GetTokenStats for the same player and roll, and returns the token to
        /// move, or null when none can move.
        /// </summary>
        public TokenScript GetBestTokenToMove(MovableTokensData movableTokens,PlayerScript player,DiceNumber diceResult)
        {
            // States are tried in enum order, and the last state is never tried here. The first
            // state that has candidates and wins its roll decides the move.
            for (int i = 0 ; i < Enum.GetNames(typeof(ActionStates)).Length - 1; i++)
            {
                if(movableTokens.movableTokens[i].Count > 0)
                {
                    // Example: counts of 7 of 10 give 70. Random.Range(0, 100) returns 0 to 99, so
                    // percentiles 0 through 70 pass, 71 times in 100. A state at 10 of 10 always
                    // passes.
                    float probability = ((float)actionParameters.actions[i,0] / actionParameters.actions[i,1])*100f;

                    int percentile = Random.Range(0, 100);

                    if (percentile <= probability)
                    {
                        // A token listed twice in this state, once per nearby opponent, is twice
                        // as likely to be picked.
                        return movableTokens.movableTokens[i][Random.Range(0, movableTokens.movableTokens[i].Count)];
                    }
                }
            }
            // Reached when no state won its roll. It takes the plain move whose token has the
            // highest current position, keeping the earlier token on ties.
            if (movableTokens.movableTokens[(int)ActionStates.Move].Count > 0)
            {
                TokenScript maxTokenScript = movableTokens.movableTokens[(int)ActionStates.Move][0];
                for (int i = 1; i < movableTokens.movableTokens[(int)ActionStates.Move].Count; i++)
                {
                    if (maxTokenScript.GetCurrentPos() < movableTokens.movableTokens[(int)ActionStates.Move][i].GetCurrentPos())
                    {
                        maxTokenScript = movableTokens.movableTokens[(int)ActionStates.Move][i];
                    }
                }

                return maxTokenScript;
            }
            return null;
         }
        
        /// <summary>
        /// Called with the stats built for a roll and the token that was then moved. For each
        /// state, the chosen count rises by one if the moved token is in that list, and the offered
        /// count rises by one if the list had any token. This moves the pick chances toward the
        /// player's habits. Changes stay in memory until WriteActionParametrs saves them.
        /// </summary>
        public void LearnPlayerAction(MovableTokensData movableTokens,TokenScript movedToken)
        {
            for (int j = 0; j < movableTokens.movableTokens.Count; j++)
            {
                
                for(int k = 0 ;k<movableTokens.movableTokens[j].Count;k++)
                {
                    if (movedToken == movableTokens.movableTokens[j][k])
                    {
                        actionParameters.actions[j,0]+=1;
                        // The break makes a token listed more than once in a state count only
                        // once.
                        break;
                    }
                }
                if(movableTokens.movableTokens[j].Count>0)
                {
                    actionParameters.actions[j,1]+=1;
                }
            }
        }
       
        public MovableTokensData GetTokenStats(PlayerScript player,DiceNumber diceResult)
        {
            int diceNo = (int) diceResult + 1; //dice result is between 0 to 5 +1 is the actual result seen in dice  
           
            // Opponents fewer than 8 steps away count as near. A token with fewer than 7 squares
            // left to END_POS counts as close to goal.
            int minimumOpponentDistance = 8;
            int minimumGoalDistance = 7;
            
           
            MovableTokensData movableTokens = new MovableTokensData();
            

            // Builds one list per ActionStates value, at the index of its integer value. A token
            // can land in several lists, and in the same list more than once.
            movableTokens.movableTokens = new List<List<TokenScript>>();
          
            for (int i = 0 ;i <Enum.GetNames(typeof(ActionStates)).Length ;i++)
            {
                movableTokens.movableTokens.Add(new List<TokenScript>());
            }
            

            PlayerScript[] players = InGameManager.instance.GetAllPlayers();

            foreach (var token in player.GetAllTokens())
            {
                // Position 0 is the base. Only a six lets a token out, and that move counts as
                // both opening and moving.
                if (token.GetCurrentPos() == 0)
                {
                    if (diceResult == DiceNumber.SIX)//token can come out of home
                    {
                        movableTokens.movableTokens[(int) ActionStates.OpenToken].Add(token);
                        movableTokens.movableTokens[(int) ActionStates.Move].Add(token);
                    }
                }
                else if (token.IsInHomeLane())
                {
                    if (token.GetCurrentPos() + diceNo <= TokenScript.END_POS) //To Check if move not go outside result
                    {
                        movableTokens.movableTokens[(int) ActionStates.Move].Add(token);
                       
                        if (token.GetCurrentPos() + diceNo == TokenScript.END_POS)//goal
                        {
                            movableTokens.movableTokens[(int) ActionStates.Goal].Add(token);
                        }
                       
                    }

                }
                else
                {
                    // Every outer-track token can move; the lists below only tag what kind of move
                    // it is.
                    movableTokens.movableTokens[(int) ActionStates.Move].Add(token);
                    // A landing square that is a stop point makes the move safe. Near the goal it
                    // is filed as SafeCounterKill, otherwise as SafeGoalMove.
                    if (token.IsOnStopPoint(token.GetCurrentPos() + diceNo))//safe move
                    {
                        if (TokenScript.END_POS - token.GetCurrentPos() < minimumGoalDistance) //if close to goal
                        {
                            movableTokens.movableTokens[(int) ActionStates.SafeCounterKill].Add(token);
                        }
                        else
                        {
                            movableTokens.movableTokens[(int) ActionStates.SafeGoalMove].Add(token);//safe move towards goal 
                        }
                    }

                    for (int i = 0; i < players.Length; i++) //add to kill token
                    {

                        if (players[i] != null)
                        {
                            if (players[i].GetPlayerData().userId != player.GetPlayerData().userId)
                            {
                                foreach (var opPlayerToken in players[i].GetAllTokens())
                                {
                                    // Opponent tokens for which IsOnStopPoint(-10) is true are
                                    // skipped, so they count as neither targets nor threats.
                                    if (!opPlayerToken.IsOnStopPoint(-10))//if op player token is not on stop spoint
                                    {
                                        int distanceFromOpPlayerToken = GetTokenDistance(token, opPlayerToken);
                                        // Distance is counted forward from this token to the
                                        // opponent. Equal to the roll means the move lands on it,
                                        // and under 8 otherwise means it is within reach. Example:
                                        // with a roll of 4, an opponent 4 ahead gives KillToken, 6
                                        // ahead gives KillMove, and 0 or -1 gives neither.
                                        if (distanceFromOpPlayerToken > 0)
                                        {
                                            if (distanceFromOpPlayerToken == diceNo)
                                            {
                                                movableTokens.movableTokens[(int) ActionStates.KillToken].Add(token);
                                            }
                                            else if (distanceFromOpPlayerToken < minimumOpponentDistance)
                                            {
                                                movableTokens.movableTokens[(int) ActionStates.KillMove].Add(token);
                                            }
                                        }


                                        // The reverse distance finds opponents up to 7 steps
                                        // behind, which could land on this token. Near the goal,
                                        // such a token is also filed as UnSafeCounterKillMove.
                                        int distanceOpFromMyPlayerToken = GetTokenDistance(opPlayerToken, token);
                                        if (distanceOpFromMyPlayerToken > 0 &&
                                            distanceOpFromMyPlayerToken < minimumOpponentDistance)
                                        {
                                            movableTokens.movableTokens[(int) ActionStates.UnSafeMove].Add(token);
                                            if (TokenScript.END_POS - token.GetCurrentPos() < minimumGoalDistance)
                                            {
                                                    movableTokens.movableTokens[(int) ActionStates.UnSafeCounterKillMove].Add(token);
                                            }

                                        }
                                    }
                                }
                            }


                        }
                    }
                }
            }

            return movableTokens;
        }
        /// <summary>
        /// Counts forward steps on the shared outer loop from one token to another, wrapping past
        /// the loop end. Example: from global 10 to 4 gives -6, plus TOTAL_GLOBAL_POS. Returns 0 on
        /// the same square and -1 when either global position is negative.
        /// </summary>
        public int GetTokenDistance(TokenScript fromToken,TokenScript toToken)
        {
            if (fromToken.GetGlobalPos() >= 0 && toToken.GetGlobalPos() >= 0)
            {
                int diff = toToken.GetGlobalPos() - fromToken.GetGlobalPos();
                if (diff < 0)
                    diff +=GameConstant.TOTAL_GLOBAL_POS;//lenth of player outer home lane
                return diff;

            }
            return -1;
        }

        /// <summary>
        /// Reads saved counts from the flat "actions" JSON array row by row, so entry j*2+k fills
        /// actions[j,k]. With no saved data it seeds defaults and saves them at once.
        /// </summary>
        private ActionParameters GetActionParamters()
        {
            ActionParameters actionParameters = new ActionParameters();
            int totalActions = Enum.GetNames(typeof(ActionStates)).Length;
            actionParameters.actions = new int[totalActions, 2];

            if (PlayerPrefsData.HasKey(PrefsKey.AI_Data))
            {
                JsonData data = JsonMapper.ToObject(PlayerPrefsData.GetString(PrefsKey.AI_Data));

                int count = 0;
                
                for (int j = 0; j < totalActions; j++)
                {
                    for (int k = 0; k < 2; k++)
                    {
                        actionParameters.actions[j,k] = Int32.Parse(data["actions"][count++].ToString());
                    }
                }
            }
            else
            {
                // Defaults by enum index: states 0 to 2 start at 10 of 10 and always pass, 3 and 4
                // at 80 percent, 5 and 8 at 50 percent, 7 at 70 percent, and 6 at 10 percent.
                actionParameters.actions[0, 1] = 10;//tatal play at index 0
                actionParameters.actions[0, 0] = 10;//total played
                
                actionParameters.actions[1, 1] = 10;
                actionParameters.actions[1, 0] = 10;
                
                actionParameters.actions[2, 1] = 10;
                actionParameters.actions[2, 0] = 10;

                actionParameters.actions[7, 1] = 10;
                actionParameters.actions[7, 0] = 7;
                
                actionParameters.actions[6, 1] = 10;
                actionParameters.actions[6, 0] = 1;
                
                actionParameters.actions[3, 1] = 10;
                actionParameters.actions[3, 0] = 8;
                
                actionParameters.actions[5, 1] = 10;
                actionParameters.actions[5, 0] = 5;
                
                actionParameters.actions[4, 1] = 10;
                actionParameters.actions[4, 0] = 8;
                
                actionParameters.actions[8, 1] = 10;
                actionParameters.actions[8, 0] = 5;
                
                PlayerPrefsData.SaveData(PrefsKey.AI_Data, JsonMapper.ToJson(actionParameters));
            }

            return actionParameters;
        }

        /// <summary>
        /// Saves the in-memory counts, including everything LearnPlayerAction added, under the key
        /// GetActionParamters reads.
        /// </summary>
        public void WriteActionParametrs()
        {
            PlayerPrefsData.SaveData(PrefsKey.AI_Data, JsonMapper.ToJson(actionParameters));
        }

        /// <summary>
        /// Scores a player's position, where higher is better. Each token adds its current
        /// position. A home-lane token adds 5 more, plus 2 once at or past END_POS. An outer-track
        /// token adds 2 on a stop point and is then compared with every opponent token that has
        /// left its base.
        /// </summary>
        public int GetWinningProbabilityPoint(PlayerScript player)
        {
            int winningProbabilityPoint = 0;
            
            int minimumOpponentDistance = 8;
            List<int> globalPosChecked = new List<int>();
            List<int> myTokenGlobalPosChecked = new List<int>();
            
            PlayerScript[] players = InGameManager.instance.GetAllPlayers();

            foreach (var token in player.GetAllTokens())
            {
                // Cleared for each token, so each of this player's tokens scores every opponent
                // square once, even when several opponent tokens share it.
                globalPosChecked.Clear();
                myTokenGlobalPosChecked.Clear();
                winningProbabilityPoint += token.GetCurrentPos();

                if (token.GetCurrentPos() != 0)
                {
                    if (token.IsInHomeLane())
                    {
                        winningProbabilityPoint += 5;
                        if (token.GetCurrentPos() >= TokenScript.END_POS)
                        {
                            winningProbabilityPoint += 2;
                        }
                    }
                    else
                    {
                        if (token.IsOnStopPoint(-10))
                        {
                            winningProbabilityPoint += 2;
                        }
                 
                    for (int i = 0; i < players.Length; i++) //add to kill token
                    {

                        if (players[i] != null)
                        {
                            if (players[i].GetPlayerData().userId != player.GetPlayerData().userId)
                            {
                                foreach (var opPlayerToken in players[i].GetAllTokens())
                                {
                                    if (opPlayerToken.GetCurrentPos() > 0)
                                    {
                                        // Chance to attack: an opponent d steps ahead, with d
                                        // under 8 and not on a stop point, adds 8 - d. Example: an
                                        // opponent 3 ahead adds 5.
                                        if (!IsValueExist(globalPosChecked, opPlayerToken.GetGlobalPos()) &&
                                            !opPlayerToken.IsOnStopPoint(-10)) //if op player token is not on stop spoint
                                        {
                                            globalPosChecked.Add(opPlayerToken.GetGlobalPos());
                                            int distanceFromOpPlayerToken = GetTokenDistance(token, opPlayerToken);
                                            if (distanceFromOpPlayerToken > 0 &&
                                                distanceFromOpPlayerToken < minimumOpponentDistance)
                                            {
                                                winningProbabilityPoint +=
                                                    minimumOpponentDistance - distanceFromOpPlayerToken;
                                            }
                                        }


                                            // Threat: when this token is off a stop point, an
                                            // opponent d steps behind, with d under 8, subtracts 8
                                            // - d. Example: 2 behind subtracts 6. Unlike the
                                            // attack check, this one does not skip opponents on
                                            // stop points.
                                            if (!token.IsOnStopPoint(-10) //if not safe spot
                                                && !IsValueExist(myTokenGlobalPosChecked, opPlayerToken.GetGlobalPos())) //and unchecked
                                            {
                                                myTokenGlobalPosChecked.Add(opPlayerToken.GetGlobalPos());
                                            int distanceOpFromMyPlayerToken = GetTokenDistance(opPlayerToken, token);

                                            

                                                if (distanceOpFromMyPlayerToken > 0 &&
                                                    distanceOpFromMyPlayerToken < minimumOpponentDistance)
                                                {
                                                    winningProbabilityPoint -= (minimumOpponentDistance -
                                                                                distanceOpFromMyPlayerToken);
                                                }
                                            }


                                    }
                                }
                            }



                        }
                    }
                }
            }
            }
            
            return winningProbabilityPoint;
        }

        /// <summary>
        /// Linear search that lets the scoring skip opponent squares already counted for the
        /// current token.
        /// </summary>
        private bool IsValueExist(List<int> listToCheck, int valueToCheck)
        {
            for (int i = 0; i < listToCheck.Count; i++)
            {
                if (listToCheck[i] == valueToCheck)
                    return true;
            }

            return false;
        }
    }

    [Serializable]
    public class ActionParameters
    {
        /// <summary>
        /// One row per ActionStates value; column 0 holds times chosen, column 1 times offered.
        /// </summary>
        public int[,] actions;
    }

    [Serializable]
    public class MovableTokensData
    {
        /// <summary>
        /// Outer list is indexed by ActionStates and filled by GetTokenStats; repeats inside an
        /// inner list weight the random pick.
        /// </summary>
        public List<List<TokenScript>> movableTokens;
    }
    /// <summary>
    /// Holds references to the toss, random-booster, choice-booster and message pop-ups, the
    /// booster spawn point and dice images, and the remaining-time label.
    /// </summary>
    public class BoosterAnimationManager : MonoBehaviour
    {
        public GameObject tossPopUp;
        public GameObject randomBoosterPopUp;
        public GameObject choiceBoosterPopUp;
        public GameObject messagePopUp;
        public Transform randomBoosterSpawnTransform;
        public Image[] choiceBoosterDices;
        public Text tossPopUpText;

        public Text remainingTimeText;
        
        
        private DiceScript randomBoosterDice;

        private bool isChoiceBoosterSelected;
        private int selectedChoiceBooter;
        
       
    }
}
