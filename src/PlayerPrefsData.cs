using System;
using UnityEngine;
using LitJson;

public class PlayerPrefsData : MonoBehaviour
{

    /// <summary>   Saves data.   </summary>
    /// <param name="prefsKey">  Key.</param>
    /// <param name="data">  Data.</param>

    public static void SaveData(PrefsKey prefsKey, string data)
    {
        PlayerPrefs.SetString(prefsKey.ToString(), data);
    }

    public static void SaveData(PrefsKey prefsKey, int data)
    {
        PlayerPrefs.SetInt(prefsKey.ToString(), data);
    }


    /// <summary>   Saves all.   </summary>

    public static void SaveAll()
    {
        PlayerPrefs.Save();
    }

    /// <summary>   Determines whether this instance has key the specified key. </summary>
    /// <returns>   <c>true</c> if this instance has key the specified key; otherwise, <c>false</c>. </returns>
    /// <param name="prefsKey">  Key. </param>

    public static bool HasKey(PrefsKey prefsKey)
    {
        return PlayerPrefs.HasKey(prefsKey.ToString());
    }

    /// <summary>   Data.   </summary>
    /// <returns>   The data.   </returns>
    /// <param name="prefsKey">  Key.    </param>
    /// <param name="deraultValue"> Derault value.  </param>
    public static string GetString(PrefsKey prefsKey, string deraultValue = "")
    {
        return PlayerPrefs.GetString(prefsKey.ToString(), deraultValue);
    }

    public static int GetInt(PrefsKey prefsKey, int deraultValue = 0)
    {
        return PlayerPrefs.GetInt(prefsKey.ToString(), deraultValue);
    }


    public static PlayerProgressData GetPlayerProgressData(string serverResponse = "")
    {
        PlayerProgressData playerProgressData = new PlayerProgressData();

        string progressData = serverResponse;

        if (progressData.Length <= 0)
            progressData = GetString(PrefsKey.PlayerProgressData);

        int gameTypeCount = Enum.GetNames(typeof(GameType)).Length;
        playerProgressData.totalMatches = new int[gameTypeCount];
        playerProgressData.winMatches = new int[gameTypeCount];
        if (progressData.Length <= 0)
        {
            for (int i = 0; i < gameTypeCount; i++)
            {
                int totalMatches = 0;
                int winMatches = 0;

                playerProgressData.winMatches[i] = winMatches;
                playerProgressData.totalMatches[i] = totalMatches;
            }
            SaveData(PrefsKey.PlayerProgressData, JsonMapper.ToJson(playerProgressData));
        }
        else
        {
            playerProgressData = JsonMapper.ToObject<PlayerProgressData>(progressData);
        }
        return playerProgressData;
    }
}
