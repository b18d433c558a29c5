/// <summary>
/// Empty static class with no state or members.
/// </summary>
public static class AppData
{
}
