// Stand-in for CodeStage Anti-Cheat Toolkit: the code only imports the ObscuredTypes namespace and
// uses none of its types (values are guarded by the project's own CoreDataProtection).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class NamespaceMarker
    {
    }
}
