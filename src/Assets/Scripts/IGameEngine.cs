/*
 * Declares an empty internal class that has no members or behavior.
 */
namespace Assets.Scripts
{
    internal class IGameEngine
    {
    }
}
