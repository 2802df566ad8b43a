// Stand-in for the 2D Toolkit tile map namespace, named in `using` directives only.
namespace tk2dRuntime.TileMap
{
    internal static class NamespaceMarker
    {
    }
}
