// Stand-in for the Input System package (UnityEngine.InputSystem): the scripts open the namespace but call nothing in it.
namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
    }
}
