// Stand-in for UnityEngine.UI, UnityEngine.Networking and UnityEngine.Serialization: the game only has
// `using` lines for them. A namespace is visible to another assembly only through a type in it, hence
// one internal placeholder each.
namespace UnityEngine.UI
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespacePlaceholder
    {
    }
}
