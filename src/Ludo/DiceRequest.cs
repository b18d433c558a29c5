/*
 * Every field is sent as a string except diceNumber, which is an int.
 */
namespace Ludo
{
    /// <summary>Payload of diceRoll.</summary>
    [System.Serializable]
    public class DiceRequest
    {
        public string isTest;
        public int diceNumber;
        public string userId;
        public string tableId;
        public string playerType;
    }
}
