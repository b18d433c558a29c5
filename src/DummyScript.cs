/*
 * Clears every saved PlayerPrefs entry each time this component starts.
 */
using UnityEngine;

public class DummyScript : MonoBehaviour
{
    void Start()
    {
        PlayerPrefs.DeleteAll();
    }
}
