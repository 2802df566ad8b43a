// Stand-in for the sound plug-ins (DarkTonic MasterAudio, EazyTools SoundManager): the code only
// names their namespaces; all sound goes through the project's own AudioManager.
namespace DarkTonic.MasterAudio
{
    internal static class NamespaceMarker
    {
    }
}

namespace EazyTools.SoundManager
{
    internal static class NamespaceMarker
    {
    }
}
