// Stand-in for the InAppBrowser plugin: opening a page and running JavaScript each write one log line;
// no page is ever shown, and the bridge's JS callback fires only when a script invokes it itself.
using System;
using UnityEngine;
using UnityEngine.Events;

public static class InAppBrowser
{
    public static void OpenURL(string URL)
    {
        Console.Out.WriteLine("[native] InAppBrowser.OpenURL " + URL);
    }

    public static void ExecuteJS(string JSCommand)
    {
        Console.Out.WriteLine("[native] InAppBrowser.ExecuteJS " + JSCommand);
    }

    public static bool IsInAppBrowserOpened()
    {
        return false;
    }
}

public class InAppBrowserBridge : MonoBehaviour
{
    public UnityEvent<string> onJSCallback = new UnityEvent<string>();
}
