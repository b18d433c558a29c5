using System;
using UnityEngine;

public class LoggerBridge : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void doLog(String msg)
    {
        Debug.Log(msg);
    }
}
