/*
 * Static helpers for a card game client: padding amount and room texts, reversible numeric text
 * encoding, copying textures into readable ones, building order IDs, working out player level,
 * validating form fields, and parsing date and time strings. Most methods are pure functions of
 * their arguments. GetHeading, GetRoomId and GetOrderId also read the shared state in
 * GlobalGameManager.instance and SocketController.instance, so those singletons must exist before
 * these are called.
 */
using System;
using UnityEngine;

public class Utility : MonoBehaviour
{
    private const int MINIMUM_COIN_TEXT_LENGTH = 3;

    /// <summary>
    /// Left-pads with zeros up to three characters, so "5" becomes "005" and "42" becomes "042";
    /// text of three or more characters is returned unchanged.
    /// </summary>
    public static string ConvertAmountText(string enteredText)
    {
        string zeroString = "";
        if (enteredText.Length < MINIMUM_COIN_TEXT_LENGTH)
        {
            int zeroToBeAppended = MINIMUM_COIN_TEXT_LENGTH - enteredText.Length;
            for (int i = 0; i < zeroToBeAppended; ++i)
            {
                zeroString += "0";
            }
        }

        return zeroString + enteredText;
    }

    public static string DecodeData(string dataToDecode, int decodingKey)
    {
        if (dataToDecode.Length < 0)
        {
            return "";
        }

        const char splittingChar = '_';
        // The encoded text ends with a trailing underscore, so the last split part is empty and
        // the length check below skips it.
        string[] encodedChars = dataToDecode.Split(splittingChar);
        string decodedData = "";
        for (int i = 0; i < encodedChars.Length; ++i)
        {
            if (encodedChars[i].Length > 0)
            {
                // Inverse of EncodeData: each number has the key subtracted and becomes one
                // character, so "75_108_" with key 3 gives 72 and 105, which is "Hi".
                decodedData += ((char)(int.Parse(encodedChars[i]) - decodingKey)).ToString();
            }
        }

        return decodedData;
    }

    public static string DeleteDecimals(string num)
    {
        // Parses with the current culture and rounds to two decimals, so "3.456" gives "3.46";
        // text that is not a number throws.
        return float.Parse(num).ToString("0.00");
    }

    /// <summary>
    /// Returns a CPU-readable copy of any texture. The source is drawn into a temporary render
    /// texture, and ReadPixels then copies from it, so the source itself need not be readable.
    /// </summary>
    public static Texture2D DuplicateTexture(Texture2D source)
    {
        RenderTexture renderTex = RenderTexture.GetTemporary(
            source.width,
            source.height,
            0,
            RenderTextureFormat.Default,
            RenderTextureReadWrite.Linear);

        Graphics.Blit(source, renderTex);
        RenderTexture previous = RenderTexture.active;
        // ReadPixels reads from whichever render texture is active, so the temporary one is made
        // active here. The previous one is restored afterwards so that later rendering is not
        // redirected.
        RenderTexture.active = renderTex;
        Texture2D readableTexture = new Texture2D(source.width, source.height);
        readableTexture.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        readableTexture.Apply();
        RenderTexture.active = previous;
        // Temporary render textures come from a shared pool and must be released, or each call
        // would hold one.
        RenderTexture.ReleaseTemporary(renderTex);
        return readableTexture;
    }

    public static string EncodeData(string dataToEncode, int encodingKey)
    {
        if (dataToEncode.Length < 0)
        {
            return "";
        }

        string encodedData = "";
        for (int i = 0; i < dataToEncode.Length; ++i)
        {
            int chartInAsscii = Convert.ToInt32(dataToEncode[i]);
            chartInAsscii += encodingKey;

            // Each character's code plus the key is written as a decimal number followed by '_',
            // so "Hi" with key 3 gives "75_108_".
            encodedData += (chartInAsscii).ToString() + '_';
        }

        return encodedData;
    }

    public static string GetHeading()
    {
        // Builds the table title from the current room's game type; the best-of and pool types
        // append gameOrPoint, for example "Pool-" plus that value.
        switch (GlobalGameManager.instance.GetRoomDetails().gameType)
        {
            case GameType.POINT:
                {
                    return "Points";
                }
            case GameType.BEST_OF:
                {
                    return "BestOf-" + GlobalGameManager.instance.GetRoomDetails().gameOrPoint;
                }
            case GameType.POOL:
                {
                    return "Pool-" + GlobalGameManager.instance.GetRoomDetails().gameOrPoint;
                }
        }

        Debug.LogError("Unhadled event name found while getting headning in Utility = " + GlobalGameManager.instance.GetRoomDetails().gameType);
        return "Points";
    }

    public static string GetOrderId()
    {
        // Date and time parts are joined without zero padding, so parts of different lengths can
        // run together; the user ID and a random number from 1 to 9999 follow.
        string dateText = DateTime.Now.Year + "" + DateTime.Now.Month + "" + DateTime.Now.Day + "" + DateTime.Now.Hour + "" + DateTime.Now.Minute + "" + DateTime.Now.Second + "" + GlobalGameManager.USER_ID + "" + UnityEngine.Random.Range(1, 10000);
        return dateText;
    }

    /// <summary>
    /// Ludo's order id: the prefix names the kind of order ("A" a deposit, "B" a withdrawal), then
    /// the same text as GetOrderId().
    /// </summary>
    public static string GetOrderId(string prefix)
    {
        return prefix + GetOrderId();
    }

    /// <summary>
    /// Pads short server IDs to nine characters. Outside friends mode, "1234" becomes "1" followed
    /// by four zeros and then "1234", giving "100001234". In friends mode it becomes "PVT-1234".
    /// Non-point games then add "-" and the round number, and isGetGameMode puts the heading and
    /// three spaces in front.
    /// </summary>
    public static string GetRoomId(string serverGivenId, bool isGetGameMode = false)
    {
        string roomId = serverGivenId;
        const int MINIMUM_LENGTH_OF_ROOM_ID = 9;
        if (serverGivenId.Length < MINIMUM_LENGTH_OF_ROOM_ID)
        {
            if(GlobalGameManager.instance.GetGameMode() != GameMode.PLAY_WITH_FRIENDS)
            {
                roomId = "1";
                int zeroCountToBeAppended = (MINIMUM_LENGTH_OF_ROOM_ID - serverGivenId.Length);
                for (int i = 0; i < zeroCountToBeAppended - 1; ++i)
                {
                    roomId += "0";
                }
                roomId += serverGivenId;
            }
            else
            {
                roomId = "PVT-" + serverGivenId;
            }            
        }

        if (isGetGameMode == false)
        {
            return GlobalGameManager.instance.GetRoomDetails().gameType == GameType.POINT ? roomId : roomId + "-" + SocketController.instance.GetRoundNo();
        }
        else
        {
            return GlobalGameManager.instance.GetRoomDetails().gameType == GameType.POINT ? GetHeading() + "   " + roomId : GetHeading() + "   " + roomId + "-" + SocketController.instance.GetRoundNo();
        }
    }

    /// <summary>Ludo's lost matches: the classic and quick losses (columns 2 and 3) of every game mode.</summary>
    public static int GetTotalLoseMatches(LudoMatchCounts winMatches)
    {
        return SumColumns(winMatches, 2);
    }

    /// <summary>Ludo's won matches: the classic and quick wins (columns 0 and 1) of every game mode.</summary>
    public static int GetTotalWinMatches(LudoMatchCounts winMatches)
    {
        return SumColumns(winMatches, 0);
    }

    // This function return user level
    public static int[] GetUserLevel(PlayerProgressData playerProgressData)
    {
        int totalLevelProgress = 0;
        for (int i = 0; i < playerProgressData.winMatches.Length; ++i)
        {
            // A win counts three points in total, two for the win plus one as a played match. This
            // assumes totalMatches is at least as long as winMatches.
            totalLevelProgress += (playerProgressData.winMatches[i] * 2 + playerProgressData.totalMatches[i]);
        }

        bool levelFound = false;
        int currentDividant = 10;
        int levelCounter = 1;

        // Thresholds double from 10, so level n covers progress below 10·2^(n-1). For example, 3
        // wins out of 5 matches gives 11, which passes 10 and is below 20, so the result is {2,
        // 11, 20}.
        while (!levelFound)
        {
            if (totalLevelProgress < currentDividant)
            {
                levelFound = true;
            }
            else
            {
                ++levelCounter;
                currentDividant = currentDividant * 2;
            }
        }

        return new int[] { levelCounter, totalLevelProgress, currentDividant };
    }

    public static bool IsValidAccountHolderName(string enteredText)
    {
        if (enteredText.Length < 6)
        {
            return false;
        }

        return true;
    }

    public static bool IsValidAccountNo(string enteredText)
    {
        if (enteredText.Length < 6)
        {
            return false;
        }

        for (int i = 0; i < enteredText.Length; ++i)
        {
            if (char.IsDigit(enteredText[i]) == false)
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsValidAdharNo(string enteredText)
    {
        // Accepts exactly twelve characters, all of them digits.
        if (enteredText.Length < 12 || enteredText.Length > 12)
        {
            return false;
        }

        for (int i = 0; i < enteredText.Length; ++i)
        {
            if (char.IsDigit(enteredText[i]) == false)
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsValidbankAddress(string enteredText)
    {
        if (enteredText.Length < 5)
        {
            return false;
        }

        return true;
    }

    public static bool IsValidbankCity(string enteredText)
    {
        if (enteredText.Length < 3)
        {
            return false;
        }

        return true;
    }

    public static bool IsValidBannkName(string enteredText)
    {
        if (enteredText.Length < 1)
        {
            return false;
        }

        return true;
    }

    public static bool IsValidEmailId(string enteredText)
    {
        if (enteredText.Length < 3)
        {
            return false;
        }

        // The text must split into exactly two non-empty parts around '@'; "a@b@c" splits into
        // three parts and is rejected.
        if (enteredText.Contains("@") == false)
        {
            return false;
        }

        const char splittingCharacter = '@';
        string[] textValues = enteredText.Split(splittingCharacter);
        if (textValues.Length != 2)
        {
            return false;
        }

        if (textValues[0].Length < 1)
        {
            return false;
        }

        if (textValues[1].Length < 1)
        {
            return false;
        }

        return true;
    }

    public static bool IsValidIFSC(string enteredText)
    {
        if (enteredText.Length >= 6 && enteredText.Length <= 11)
        {
            return true;
        }
        return false;
    }

    /// <summary>A mobile number is at least ten digits and nothing else.</summary>
    public static bool IsValidMobileNo(string mobileNo)
    {
        if (mobileNo.Length < 10)
        {
            return false;
        }

        foreach (char c in mobileNo)
        {
            if (!char.IsDigit(c))
            {
                return false;
            }
        }

        return true;
    }

    public static bool IsValidPanNo(string enteredText)
    {

        // Each pattern is anchored to its place: five letters first, four digits after them and a
        // letter last. The length check below then requires exactly ten characters.
        System.Text.RegularExpressions.Regex digitLetter = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z]{5}");
        System.Text.RegularExpressions.Regex digitValidateRegex = new System.Text.RegularExpressions.Regex(@"^.{5}[0-9]{4}");
        System.Text.RegularExpressions.Regex letterregex = new System.Text.RegularExpressions.Regex(@"[a-zA-Z]{1}$");

        if (!digitLetter.IsMatch(enteredText))
            return false;
        if (!digitValidateRegex.IsMatch(enteredText))
            return false;
        if (!letterregex.IsMatch(enteredText))
            return false;
        if (enteredText.Length >= 10 && enteredText.Length <= 10)
        {
            return true;
        }
        
        return false;
    }

    public static bool IsValidPassword(string password)
    {
        if (password.Length < 6)
        {
            return false;
        }

        return true;
    }

    /// <summary>An amount with two decimals, as "12.50".</summary>
    public static string ParseFloatIntoString(double amount)
    {
        return amount.ToString("0.00");
    }

    public static DateTime ParseTime(string dateInString, string timeInString)
    {
        DateTime dateTime = DateTime.Parse(dateInString);
        const char splittingCharacter = ':';
        // The time must be "h:m:s"; with fewer than three parts, only the parsed date is returned.
        // Parts that are not numbers throw.
        string [] timeToken = timeInString.Split(splittingCharacter);
        if (timeToken.Length < 3)
        {
            Debug.Log("Format exception found time is in not in correct format = " + timeInString);
            return dateTime;
        }

        TimeSpan timespan = new TimeSpan(int.Parse( timeToken[0]), int.Parse(timeToken[1]), int.Parse(timeToken[2]));
        return dateTime.Add(timespan);
    }

    static int SumColumns(LudoMatchCounts winMatches, int firstColumn)
    {
        int total = 0;
        for (int i = 0; i < winMatches.counts.Length; i += winMatches.columns)
        {
            total += winMatches.counts[i + firstColumn] + winMatches.counts[i + firstColumn + 1];
        }
        return total;
    }
}
