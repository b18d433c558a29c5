/*
 * Sends JSON POST requests and downloads images as coroutines on a static instance. SendRequest
 * looks up the URL for the request type, repeats the send when the transport fails, reports
 * download progress each frame, and then hands the body and any error text to the caller's
 * callback. Image downloads turn the texture into a centred sprite and call back only on success.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class WebServices : MonoBehaviour
{
    public static WebServices instance;

    private void Awake()
    {
        instance = this;
    }

    public bool IsInternetAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void SendRequest(RequestType requestType, string requestData, bool isShowLoading, bool isShowErrorMessage, Action<RequestType, string, bool, string> callBackMethod, Action<float, RequestType> onProgressUpdate = null)
    {
        StartCoroutine(PostRequest(requestType, requestData, isShowErrorMessage, callBackMethod, onProgressUpdate));
    }

    IEnumerator PostRequest(RequestType requestType, string requestData, bool isShowErrorMessage, Action<RequestType, string, bool, string> callBackMethod, Action<float, RequestType> onProgressUpdate)
    {
        // The enum value indexes GAME_URLS, so the enum and the array must stay in the same order.
        string url = GameConstants.GAME_URLS[(int)requestType];
        UnityWebRequest request = null;
        // Sends up to API_RETRY_LIMIT + 1 times; a limit of 2 gives three attempts.
        for (int attempt = 0; attempt <= GameConstants.API_RETRY_LIMIT; attempt++)
        {
            request = new UnityWebRequest(url, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(requestData)));
            request.SetRequestHeader("Content-Type", "application/json");
            // The timeout is in whole seconds, so the cast drops any fraction of the limit.
            request.timeout = (int)GameConstants.API_TIME_OUT_LIMIT;
            UnityWebRequestAsyncOperation operation = request.SendWebRequest();
            while (!operation.isDone)
            {
                if (onProgressUpdate != null)
                {
                    onProgressUpdate(request.downloadProgress, requestType);
                }
                yield return null;
            }
            // Only transport failures retry. An HTTP error status ends the loop and is passed on
            // as it is.
            if (!request.isNetworkError)
            {
                break;
            }
        }

        if (onProgressUpdate != null)
        {
            // Progress is set to 1 at the end because the last per-frame report can come before
            // completion.
            onProgressUpdate(1f, requestType);
        }
        Debug.Log(requestType + " response = " + request.downloadHandler.text);
        if (callBackMethod != null)
        {
            // An empty string means success, and callers test its length.
            string errorMessage = request.isNetworkError || request.isHttpError ? request.error : "";
            callBackMethod(requestType, request.downloadHandler.text, isShowErrorMessage, errorMessage);
        }
    }

    public void DownloadImage(string url, string imageName, Action<Sprite, string> callBackMethod)
    {
        StartCoroutine(GetImage(url, imageName, callBackMethod));
    }

    public void DownloadImage_banner(string url, string imageName, Action<Sprite, string> callBackMethod)
    {
        StartCoroutine(GetImage(url, imageName, callBackMethod));
    }

    IEnumerator GetImage(string url, string imageName, Action<Sprite, string> callBackMethod)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
        yield return request.SendWebRequest();

        Texture2D texture = DownloadHandlerTexture.GetContent(request);
        if (request.isNetworkError || request.isHttpError || texture == null)
        {
            Debug.LogError("Image not downloaded " + url + " " + request.error);
            // On failure the callback is not invoked, so the caller's current image stays.
            yield break;
        }
        texture.name = imageName;
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprite.name = imageName;
        callBackMethod(sprite, imageName);
    }
}
