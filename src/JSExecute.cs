using UnityEngine;

public class JSExecute : MonoBehaviour 
{
    public string javaScriptCode = "alert('pong!')";

    void Start()
    {
        // Needs an InAppBrowserBridge in the scene when Start runs, and listens for messages from
        // the page.
        FindObjectOfType<InAppBrowserBridge>().onJSCallback.AddListener(OnMessageFromJS);
    }

    private void OnMessageFromJS(string jsMessage)
    {
        // Only the exact text "ping" makes it run the configured script.
        if(jsMessage.Equals("ping"))
        {
            Debug.Log("Ping message received!");
            InAppBrowser.ExecuteJS(javaScriptCode);
        }
    }
}
