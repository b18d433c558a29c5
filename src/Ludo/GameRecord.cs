/*
 * Plain data shapes for the game record response. GameRecordSuccess wraps a list of GameRecord
 * entries, and GameHistory deserializes into them with Newtonsoft, reading isWin as a "Win" or
 * "Loss" string and dateAndTime as a DateTime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ludo
{
    public class GameRecord
    {
        public double userId { get; set; }
        public double tableId { get; set; }
        public string gameType { get; set; }
        public double betValue { get; set; }
        public double winOrLossAmount { get; set; }
        public string isWin { get; set; }
        public double adminCommition { get; set; }
        public double adminAmount { get; set; }
        public System.DateTime dateAndTime { get; set; }
    }

    public class GameRecordSuccess
    {
        public bool status { get; set; }
        public string success { get; set; }
        public string message { get; set; }
        public List<GameRecord> result { get; set; }
    }
}
