/// <summary>
/// Serializable string fields carrying a user's mobile number and bank account details.
/// </summary>
[System.Serializable]
public class UpdateKYCData
{
    public string userId;
    public string mobile;
    public string accno;
    public string accHolderName;
    public string ifsc;
    public string bankName;
    public string bankCity;
}
