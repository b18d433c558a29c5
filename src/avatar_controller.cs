/*
 * Sets a built-in avatar as the player's profile picture. click_avatar_image starts
 * SendProfileImage, which copies the sprite's texture into a readable one, encodes it as PNG and
 * posts it with the user id as a form. If the reply message matches the success text exactly, the
 * profile photo, the global image and the menu texts are updated and the panel closes; any other
 * outcome shows a message and leaves the panel open.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class avatar_controller : MonoBehaviour
{
    public Sprite[] avatar_sprites;


    /// <summary>
    /// Shape of the JSON reply. Only msg decides success.
    /// </summary>
    [System.Serializable]
    public class profilerespone
    {
        public string data;
        public string msg;
    }
    private System.Collections.IEnumerator SendProfileImage(Sprite profile)
    {
        var form = new WWWForm();

        Texture2D profileTexture = profile.texture;
        Debug.Log("readable : " + profileTexture.isReadable);
        // EncodeToPNG needs a readable texture, so the whole source texture is copied first. The
        // upload therefore holds the full texture, while the on-screen photo uses
        // textureFromSprite's crop.
        var readableTexture = duplicateTexture(profileTexture);
        readableTexture.EncodeToJPG();
       
        var pngBytes = readableTexture.EncodeToPNG();
        form.AddBinaryData("file", pngBytes);
        form.AddField("userid", GlobalGameManager.USER_ID);
        UnityWebRequest request = UnityWebRequest.Post("https://api.gameserver.example/updateimage", form);
        yield return request.SendWebRequest();
        // A network or HTTP error shows the error text and ends the upload without changing the
        // profile.
        if (request.isNetworkError || request.isHttpError)
        {
            MainMenuController.instance.ShowMessage(request.error, null, "OK");
            yield break;
        }

        Debug.Log("profile downloadd sended  = " + request.downloadHandler.text);
        profilerespone profileImageRespone = JsonConvert.DeserializeObject<profilerespone>(request.downloadHandler.text);
        Debug.Log(profileImageRespone.msg);
        Debug.Log(profileImageRespone.data);

        if (profileImageRespone.msg == "file saved successfully")
        {
            PlayerProfileManager.instance.profileImage.transform.Find("Mask/Photo").GetComponent<RawImage>().texture = textureFromSprite(profile);
          
            GlobalGameManager.playerProfileImage = (Texture2D)PlayerProfileManager.instance.profileImage.transform.Find("Mask/Photo").GetComponent<RawImage>().texture;
            MainMenuController.instance.UpdateUserProfile();
            MainMenuController.instance.UpdateAllText();

            this.gameObject.SetActive(false);
         
        }
        else
        {
            MainMenuController.instance.ShowMessage(profileImageRespone.msg, null, "OK");

        }

    }
    /// <summary>
    /// When the sprite covers only part of its texture, its rect is copied into a new texture. For
    /// example, a 128-wide sprite on a 1024-wide texture gives a new 128-wide texture. Otherwise
    /// the sprite's own texture is returned. Only widths are compared.
    /// </summary>
    public static Texture2D textureFromSprite(Sprite sprite)
    {   
        if (sprite.rect.width != sprite.texture.width)
        {
            Texture2D newTexture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            
                Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                                                             (int)sprite.textureRect.y,
                                                             (int)sprite.textureRect.width,
                                                             (int)sprite.textureRect.height);
                newTexture.SetPixels(newColors);
         
            newTexture.Apply();
            return newTexture;

        }
        else
            return sprite.texture;
    }
    /// <summary>
    /// Blits the source into a temporary render texture, reads its pixels while it is active, then
    /// restores the previous active target and releases the temporary one.
    /// </summary>
    private Texture2D duplicateTexture(Texture2D source)
    {
        RenderTexture renderTex = RenderTexture.GetTemporary(
                    source.width,
                    source.height,
                    0,
                    RenderTextureFormat.Default,
                    RenderTextureReadWrite.Linear);

        Graphics.Blit(source, renderTex);
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = renderTex;
        Texture2D readableTexture = new Texture2D(source.width, source.height);
        readableTexture.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        readableTexture.Apply();
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(renderTex);
        return readableTexture;
    }

    void Start()
    {
    }



    /// <summary>
    /// The image value is an index into avatar_sprites.
    /// </summary>
    public void click_avatar_image(int image)
    {
        StartCoroutine(SendProfileImage(avatar_sprites[image]));
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
