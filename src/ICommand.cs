/// <summary>
/// A contract of two members: Execute, returning nothing, and IsAuthorized, returning a bool.
/// </summary>
public interface ICommand
{
    void Execute();
    bool IsAuthorized();
}
