// Stand-in for the AI Navigation package (Unity.AI.Navigation): there is no navigation here, so building does nothing.
using UnityEngine;

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
        public void BuildNavMesh()
        {
        }
    }
}
