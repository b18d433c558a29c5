[System.Serializable]
public class SettingsData
{
    public bool[] settings;
}
