// Stand-in for Mono.Android (not usable on this platform): namespaces the 002 code imports but uses nothing from
// (Android.Media, Android.Text, Android.Text.Method).
namespace Android.Media
{
    /// <summary>
    /// Anchors the namespace.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace Android.Text
{
    /// <summary>
    /// Anchors the namespace.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace Android.Text.Method
{
    /// <summary>
    /// Anchors the namespace.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}
