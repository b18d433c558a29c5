/*
 * Fills an opponent's seat by setting its id and name and showing it. The three-argument form also
 * downloads the profile picture, which replaces the seat image only when the download succeeds.
 */
using UnityEngine;
using UnityEngine.UI;

public class opponenet_player_scripts : MonoBehaviour
{
    // Numeric until a player sits here, since the bet handlers parse every seat's id.
    public string userid = "-1";
    public Text player_name;
    public Image profile_pic;

    public void set_player_data(string profilePic, string userName, string userId)
    {
        set_player_data(userName, userId);
        if (!string.IsNullOrEmpty(profilePic))
        {
            WebServices.instance.DownloadImage(profilePic, userName, (sprite, imageName) => profile_pic.sprite = sprite);
        }
    }

    public void set_player_data(string userName, string userId)
    {
        userid = userId;
        player_name.text = userName;
        gameObject.SetActive(true);
    }
}
