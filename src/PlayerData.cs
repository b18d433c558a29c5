using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * This script handle the player data initiate after login.
 * User id, user name, available chips etc all are hold here.
 */

[Serializable]
public class PlayerData
{
    #region Variables

    /// <summary>
    /// Player's user id 
    /// </summary>
    public int userId;
    public string socketId;
    public string userName;
    public int availableChips;
    public Texture2D profileTexture;
    public int privateAvtarIndex;

    #endregion
}
[Serializable]
public class PlayerDiscardedCardHistory
{
    public int userId;
    public List<CardData> cards;
}
[Serializable]
public class PlayerPersonalDetails
{
    public bool IsOtpVerified;
    public string userName;
    public string emailId;
    public string password;
    public string mobileNo;
    public string countryName;
    public string referralCode;
    public string userProfileImageUrl;
    public string[] gamePoints;
    public string mainWallet;
    public string winWallet;
    public string socialId;
    public string clubid;
    public string clubName;
    public string userId;
    public LoginType loginType;
    public bool isKycApproved;
    public int totalWin;
    public int totalLoss;

    /// <summary>Ludo's name for IsOtpVerified.</summary>
    public bool isMobileVerified
    {
        get { return IsOtpVerified; }
        set { IsOtpVerified = value; }
    }

    /// <summary>Ludo's name for userProfileImageUrl.</summary>
    public string imageUrl
    {
        get { return userProfileImageUrl; }
        set { userProfileImageUrl = value; }
    }

    /// <summary>Ludo's name for the total of the main and win wallets, gamePoints[TotalCoins].</summary>
    public string coins
    {
        get { return gamePoints[(int)GamePoints.TotalCoins]; }
        set { gamePoints[(int)GamePoints.TotalCoins] = value; }
    }

    /// <summary>Ludo's name for gamePoints[Bonus].</summary>
    public string bonus
    {
        get { return gamePoints[(int)GamePoints.Bonus]; }
    }
}
