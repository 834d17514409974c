// Stand-in for Unity's UnityEngine.UI and UnityEngine.Networking namespaces: imported by the game, nothing used.
namespace UnityEngine.UI
{
}

namespace UnityEngine.Networking
{
}
