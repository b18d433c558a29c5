/*
 * Serializable record of a sender id, message text and title.
 */
using System;
/// <summary>
/// Serializers that honor this attribute require it on the class.
/// </summary>
[Serializable]
public class ChatData
{
    public int senderId;
    public string message;
    public string title;
}
