// Stand-in for the Unity engine's Canvas (UnityEngine): a UI root marker; nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }
}
