// Stand-in for SimpleJSON: the scripts only import the namespace (tp/DataManager.cs) and call none of
// its members, so it holds just an internal marker that makes the namespace exist.
namespace SimpleJSON
{
    internal static class NamespaceMarker
    {
    }
}
