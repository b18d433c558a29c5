/*
 * Drives a settings screen. On Start, LoadData fetches SettingsData from GlobalGameManager and,
 * for each SettingsType name, finds the button at Black_BG/<name>/ToggleButton, wires its click to
 * OnClickOnSettings and sets its on or off sprite. Each click flips the matching settings entry,
 * stores the data back through GlobalGameManager, updates the sprite and applies side effects.
 * OnClickOnTable switches to table selection, and Awake publishes the component as the static
 * instance.
 */
using UnityEngine.UI;
using UnityEngine;

public enum SettingsType
{
    BackgroundSoundSettings,
    NotificationSettings
}

public class SettingsScript : MonoBehaviour          
{
    public static SettingsScript instance;
    public Sprite onSprite, offSprite;
    SettingsData settingData;

    private void Awake()
    {
        instance = this;
    }

    public void LoadData()
    {
        // The enum names double as child object names and their order gives the array index, so
        // renaming or reordering a SettingsType member changes both the lookup path and the
        // setting each button flips.
        string[] settingsNames = System.Enum.GetNames(typeof(SettingsType));

        settingData = GlobalGameManager.instance.GetSettingsData();

        for (int i = 0; i < settingsNames.Length; i++)
        {
            Button btn = transform.Find("Black_BG/" + settingsNames[i] + "/ToggleButton").gameObject.GetComponent<Button>();
            // Copying i into a per-iteration local gives each lambda its own index; capturing the
            // shared loop variable would make every button see the final value.
            int index = i;
            Image buttonImage = btn.gameObject.GetComponent<Image>();
            btn.onClick.AddListener(() =>
            {
                OnClickOnSettings(index, buttonImage);
            }
            );

            if (settingData.settings == null)
            {
                Debug.LogError("Null Reference Exception found settingData is null ");
            }
            else if (!settingData.settings[i])
            {
                buttonImage.sprite = offSprite;
            }
            else
            {
                buttonImage.sprite = onSprite;
            }
            
        }
    }

    public void OnClickOnSettings(int settingsIndex, Image buttonImage)
    {


        settingData.settings[settingsIndex] = !settingData.settings[settingsIndex];
        GlobalGameManager.instance.SetSettingsData(settingData);
        if (!settingData.settings[settingsIndex])
        {
            buttonImage.sprite = offSprite;
        }
        else
        {
            buttonImage.sprite = onSprite;
        }

        // Index 0 is SettingsType.BackgroundSoundSettings, so that toggle also switches background
        // music.
        if (settingsIndex == 0)
        {
            SoundManager.instance.ToggleBgMusic(settingData.settings[settingsIndex]);
        }
        
        if(settingsIndex == 2)
        {
            if (settingData.settings[settingsIndex])
            {
                AudioListener.volume = 1f;  
            }
            else
            {
                AudioListener.volume = 0f;
            }
        }
        SoundManager.instance.PlayClickSound();
    }
     
    public void OnClickOnTable()
    {
        SoundManager.instance.PlayClickSound();
        if (MainMenuController.instance != null)
        {
            if (MainMenuController.instance.IsButtonLock())
            {
                return;
            }

            // Setting the lock before switching screens makes further taps return early at
            // IsButtonLock while the change is underway.
            MainMenuController.instance.ToggleButtonLock(true);

            MainMenuController.instance.ToggleScreen(ScreenType.TABLE_SELECTION);
            MainMenuController.instance.DestroyOldScreens(ScreenType.SETTINGS, true);
        }
    }

    void Start()
    {
        // LoadData adds a listener on every call, so calling it again would wire each button a
        // second time.
        LoadData();
    }
}
