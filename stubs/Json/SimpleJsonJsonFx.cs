// Stand-in for SimpleJSON and JsonFx: the code only imports their namespaces (all JSON work goes
// through MiniJSON and Newtonsoft.Json).
namespace SimpleJSON
{
    internal static class NamespaceMarker
    {
    }
}

namespace JsonFx.Json
{
    internal static class NamespaceMarker
    {
    }
}
