// Stand-in for UniTask (Cysharp.Threading.Tasks): its only import sits under #if UNITY_ASYNC_AWAIT_UTIL,
// which the plain build leaves out, so nothing is called; an internal marker keeps the namespace.
namespace Cysharp.Threading.Tasks
{
    internal static class NamespaceMarker
    {
    }
}
