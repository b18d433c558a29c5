using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class avatar_controller : MonoBehaviour
{
    public Sprite[] avatar_sprites;


    [System.Serializable]
    public class profilerespone
    {
        public string data;
        public string msg;
    }
    private System.Collections.IEnumerator sendiageprofile(Sprite profile)
    {
        var Form = new WWWForm();

        Texture2D _t = profile.texture;
        Debug.Log("readable : " + _t.isReadable);
        var _t2 = duplicateTexture(_t);
        _t2.EncodeToJPG();
       
        var _d = _t2.EncodeToPNG();
        Form.AddBinaryData("file", _d);
        Form.AddField("userid", GlobalGameManager.USER_ID);
        UnityWebRequest Request = UnityWebRequest.Post("https://api.gameserver.example/updateimage", Form);
        yield return Request.SendWebRequest();
        if (Request.isNetworkError || Request.isHttpError)
        {
            MainMenuController.instance.ShowMessage(Request.error, null, "OK");
            yield break;
        }

        Debug.Log("profile downloadd sended  = " + Request.downloadHandler.text);
        profilerespone profileImageRespone = JsonConvert.DeserializeObject<profilerespone>(Request.downloadHandler.text);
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
    public static Texture2D textureFromSprite(Sprite sprite)
    {   
        if (sprite.rect.width != sprite.texture.width)
        {
            Texture2D newText = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            
                Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                                                             (int)sprite.textureRect.y,
                                                             (int)sprite.textureRect.width,
                                                             (int)sprite.textureRect.height);
                newText.SetPixels(newColors);
         
            newText.Apply();
            return newText;

        }
        else
            return sprite.texture;
    }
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
        Texture2D readableText = new Texture2D(source.width, source.height);
        readableText.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        readableText.Apply();
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(renderTex);
        return readableText;
    }

    void Start()
    {
    }



    public void click_avatar_image(int image)
    {
        StartCoroutine(sendiageprofile(avatar_sprites[image]));
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
