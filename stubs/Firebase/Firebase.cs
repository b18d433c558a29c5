// Stand-in for Firebase and Firebase.Messaging (push messages): the scripts only import the two
// namespaces and call none of their members, so nothing signs in and nothing is delivered; each
// namespace holds just an internal marker that makes it exist.
namespace Firebase
{
    internal static class NamespaceMarker
    {
    }
}

namespace Firebase.Messaging
{
    internal static class NamespaceMarker
    {
    }
}
