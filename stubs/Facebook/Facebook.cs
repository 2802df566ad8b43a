// Stand-in for the Facebook Unity SDK: the code only imports Facebook.Unity and calls none of it.
namespace Facebook.Unity
{
    internal static class NamespaceMarker
    {
    }
}
