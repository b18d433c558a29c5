using UnityEngine;

public class RegistationController : MonoBehaviour
{
    public enum WindowType
    {
        SignIn,
        UpdatePassword
    }

    public GameObject[] windows;

    public void ShowWindow(WindowType windowType)
    {
        for (int i = 0; i < windows.Length; i++)
        {
            windows[i].SetActive(i == (int)windowType);
        }
    }
}
