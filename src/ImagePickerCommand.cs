/*
 * Wraps a permission check as a command: Execute passes the stored delegate to Receiver, which
 * invokes it, and caches the result.
 */
using System;

class PermissionCommand : ICommand
{
    Receiver _receiver;
    Func<bool> _action;
    /// <summary>
    /// Stays false until Execute first runs.
    /// </summary>
    bool isAuthorized;

    public PermissionCommand(Receiver receiver, Func<bool> payload)
    {
        this._receiver = receiver;
        this._action = payload;
    }

    public void Execute()
    {
        isAuthorized = _receiver.CheckPermission(_action);
    }
    public bool IsAuthorized()
    {
        return isAuthorized;
    }
}

class Receiver
{
    public bool CheckPermission(Func<bool> permissionCheck)
    {
        return permissionCheck();
    }
}
