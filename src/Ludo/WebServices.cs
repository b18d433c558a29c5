/*
 * Runs all HTTP work as coroutines on one scene instance. SendRequest starts PostRequest, which
 * retries only on network failures and then calls back once with the last attempt's result.
 * DownloadImage downloads a texture in the same way, wraps it in a sprite and reports it with the
 * caller's image name, or reports null if the download fails.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Ludo
{
    /// <summary>
    /// Ludo's REST client: posts a JSON body to GameConstant.GAME_URLS[(int)requestType] and hands the
    /// reply text to the caller, with an error message when the request failed ("" when it did not).
    /// </summary>
    public class WebServices : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; callers reach the service through this, so a scene needs exactly one
        /// WebServices object.
        /// </summary>
        public static WebServices instance;

        private void Awake()
        {
            instance = this;
        }

        public bool IsInternetAvailable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public void SendRequest(RequestType requestType, string requestData, bool isShowLoading, bool isShowErrorMessage, Action<RequestType, string, bool, string> callBackMethod)
        {
            // The coroutine runs on this MonoBehaviour, so destroying or disabling the object
            // stops any pending request and its callback.
            StartCoroutine(PostRequest(requestType, requestData, isShowErrorMessage, callBackMethod));
        }

        IEnumerator PostRequest(RequestType requestType, string requestData, bool isShowErrorMessage, Action<RequestType, string, bool, string> callBackMethod)
        {
            UnityWebRequest request = null;
            // Up to API_RETRY_LIMIT + 1 sends are made; with a limit of 2, a request that keeps
            // failing is sent 3 times. An HTTP error status counts as a reply and ends the loop at
            // once.
            for (int attempt = 0; attempt <= GameConstant.API_RETRY_LIMIT; attempt++)
            {
                // A new UnityWebRequest is built on every pass, because a request object can only
                // be sent once.
                request = new UnityWebRequest(GameConstant.GAME_URLS[(int)requestType], "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(requestData)));
                request.SetRequestHeader("Content-Type", "application/json");
                // UnityWebRequest.timeout is in seconds; when it expires the attempt fails as a
                // network error and may be retried.
                request.timeout = GameConstant.API_TIME_OUT_LIMIT;
                yield return request.SendWebRequest();
                if (!request.isNetworkError)
                {
                    break;
                }
            }

            // Only the last attempt is logged and reported; earlier failed attempts leave no
            // trace.
            Debug.Log(requestType + " response = " + request.downloadHandler.text);
            if (callBackMethod != null)
            {
                // An empty string means success. Callers test its length rather than a flag.
                string errorMessage = "";
                if (request.isNetworkError)
                {
                    // Network failures get a connection prefix before Unity's error text, so users
                    // can tell them apart from server errors.
                    errorMessage = "Internet connection not available, " + request.error;
                }
                else if (request.isHttpError)
                {
                    errorMessage = request.error;
                }
                // The body is passed even when errorMessage is set, so an HTTP error reply can
                // still be read.
                callBackMethod(requestType, request.downloadHandler.text, isShowErrorMessage, errorMessage);
            }
        }

        public void DownloadImage(string url, string imageName, Action<Sprite, string> callBackMethod)
        {
            StartCoroutine(GetImage(url, imageName, callBackMethod));
        }

        IEnumerator GetImage(string url, string imageName, Action<Sprite, string> callBackMethod)
        {
            UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
            yield return request.SendWebRequest();

            // GetContent is read before the error checks; a failed download is caught by the
            // checks or by a null texture.
            Texture2D texture = DownloadHandlerTexture.GetContent(request);
            if (request.isNetworkError || request.isHttpError || texture == null)
            {
                Debug.Log("Image not downloaded " + url + " " + request.error);
                // A failure is still reported with imageName, so the caller can tell which image
                // did not arrive.
                callBackMethod(null, imageName);
                yield break;
            }
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = imageName;
            callBackMethod(sprite, imageName);
        }
    }
}
