/// <summary>
/// A card-group result string plus a group integer array, sent inside SendCardData.
/// </summary>
[System.Serializable]
public class ResultStatus
{
    public string result;
    public int[] groups;
}
