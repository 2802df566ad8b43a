// Stand-in for UnityEngine.Gradient: only held in a serialized field and passed to particle
// settings, so it carries no keys.
namespace UnityEngine
{
    public class Gradient
    {
    }
}
