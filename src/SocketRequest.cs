/// <summary>
/// Holds a socket event name, two payload objects and a data-structure label.
/// </summary>
public class SocketRequest
{
    public string emitEvent;
    public object plainDataToBeSend;
    public object jsonDataToBeSend;
    public string requestDataStructure;
}
