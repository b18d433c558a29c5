/*
 * Declares plain field-only classes marked [System.Serializable], so Unity's serializer (for
 * example JsonUtility) can write and read their public fields. Each field name becomes the key in
 * the serialized form, so renaming a field changes what is written and what is read back. The
 * classes hold no logic and do not refer to one another, except MakeGroupsRequestData,
 * GroupsListData and GroupDataItem, which nest GroupDataItem and GroupData.
 */
using System.Collections.Generic;

[System.Serializable]
public class TournamentRequestData
{
    public string user_id;
    public string tournament_id;
}

[System.Serializable]
public class ArrangeDekRequestData
{
    public string userId;
    public string orderList;//of format commaSepratedOrder:0:1:3:2:
}

[System.Serializable]
public class ServerCardObject
{
    public int cardId;
    public int cardIndex;
    public string cardTitle;
    public string cardType;
    public int cardValue;
}

[System.Serializable]
public class MakeGroupsRequestData
{
    public string userId;
    public string tableId;
    /// <summary>
    /// Unity's serializer handles a List&lt;T&gt; whose element type is [System.Serializable], such
    /// as GroupDataItem, which is why this file imports System.Collections.Generic.
    /// </summary>
    public List<GroupDataItem> dataItems;
}

[System.Serializable]
public class GroupsListData
{
    public int groupNumber;
    public GroupData groupData;
}

[System.Serializable]
public class GroupDataItem
{
    /// <summary>
    /// Holds the same two fields as GroupsListData, so both serialize to the same shape.
    /// </summary>
    public int groupNumber;
    public GroupData groupData;
}

[System.Serializable]
public class GroupData
{
    public int group;
    public bool isSequence;
    public int noOfCards;
    /// <summary>
    /// cardIndexList is a separate field from noOfCards, and nothing here keeps the array length
    /// and the count in step.
    /// </summary>
    public int[] cardIndexList;
    public int type;
    public int refIndex;
    public bool isRummy;
}

[System.Serializable]
public class SendMessageData
{
    public string from;
    public string to;
    public string title;
    public string desc;
    public string tableId;
    public string emojiIndex;
}

[System.Serializable]
public class LeaveSeatRequestData
{
    public string userId;
    public string tableId;
}

[System.Serializable]
public class PlayerDiscardRequestData
{
    public string userId;
    public int discardCardValue;
    public int discardCardIndex;
    public string discardCardType;
}

[System.Serializable]
public class ChangeTableRequestData
{
    public string userId;
    public string tableId;

}

[System.Serializable]
public class SeatIndexRequestData
{
    public string userId;
    public int seatIndex;
}

[System.Serializable]
public class SpawnOptionsRequestData
{
    public string userId;
    public string tableId;
}

[System.Serializable]
public class ActionButtonRequestData
{
    public string userId;
    public string actionName;
}

[System.Serializable]
public class PlayerDropRequestData
{
    public string userId;
}

[System.Serializable]
public class CreateTournamentRequestData
{
    public string userId;
    public int tournamentType;
    public int totalPlayers;
    public int gameType;
    /// <summary>
    /// Fee and chip totals are float here, while chips in JoinTournamentRequestData is int, so only
    /// the float fields keep fractional values.
    /// </summary>
    public float entryFeeAmount;
    public float totalChips;
    public int chipsType;
    public string packageType;
    public int drobCount;
}

[System.Serializable]
public class JoinTournamentRequestData
{
    public string userId;
    public int tournamentType;
    public int totalPlayers;
    public int gameType;
    public float entryFeeAmount;
    public float totalChips;
    public int chipsType;
    public string tournamentId;
    public int chips;
    public int drobCount;
}

[System.Serializable]
public class CreateTableRequestData
{
    public string userId;
    public int tableType;
    public int totalPlayers;
    public int packageIndex;
    public int gameCategoryType;
}

[System.Serializable]
public class JoinTableRequestData
{
    /// <summary>
    /// Uses snake_case keys like TournamentRequestData, unlike the camelCase userId in most other
    /// classes here; the exact spelling is the key that gets serialized.
    /// </summary>
    public string user_id;
    public string table_id;
}
[System.Serializable]
public class JoinTableRequestData_EXP
{
    public string user_id;
    public string table_type;
    public int player_count;
    public int category;
}

[System.Serializable]
public class LoginRequestData
{
    public string name;
    public string email;
    public string password;
    public string social_id;
    public string avatar;
}

[System.Serializable]
public class GetLastPointData
{
    public string userId;
}
[System.Serializable]
public class CheckForOlderUserData
{
    public string userName;
}


[System.Serializable]
public class SendSupportMessageData
{
    public string userId;
    public string message;
    public string requestFrom;
}

/// <summary>
/// Unlike every other class in this file, this one carries no [System.Serializable] attribute.
/// </summary>
public class SetPlayerProgressRequestData
{
    public string userId;
    public string playerProgress;
}
