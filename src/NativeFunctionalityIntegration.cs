using System;
using UnityEngine;

/// <summary>
/// The bridge to the device: there is no device here, so each call writes what was asked, and the
/// gallery hands over the image file named by the GAMES_GALLERY_IMAGE setting.
/// </summary>
public class NativeFunctionalityIntegration
{
    public static NativeFunctionalityIntegration SharedInstance = new NativeFunctionalityIntegration();

    public void LoadImageFromGallary(Action<string> onImageLoaded, string imageName)
    {
        string imagePath = Environment.GetEnvironmentVariable("GAMES_GALLERY_IMAGE");
        Debug.Log("[native] LoadImageFromGallary " + imageName + ": " + (string.IsNullOrEmpty(imagePath) ? "nothing chosen" : imagePath));
        if (!string.IsNullOrEmpty(imagePath))
        {
            onImageLoaded(imagePath);
        }
    }

    public void showToastMessage(string message)
    {
        Debug.Log("[native] showToastMessage: " + message);
    }

    public void ShareReferalCode(string referalCode)
    {
        Debug.Log("[native] ShareReferalCode: " + referalCode);
    }

    public void ShareRoomCode(string roomCode)
    {
        Debug.Log("[native] ShareRoomCode: " + roomCode);
    }

    public void OpenWebView(string url)
    {
        Debug.Log("[native] OpenWebView: " + url);
    }

    public void CloseWebView()
    {
        Debug.Log("[native] CloseWebView");
    }
}
