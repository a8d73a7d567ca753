// Stand-in for the Cinemachine package (Unity.Cinemachine): cameras that hold their settings; ForceCameraPosition moves the camera's transform.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        [SerializeField] private int m_Priority;
        [SerializeField] private Transform m_Follow;

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        public virtual Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }

        // Snaps the camera to the given pose at once.
        public virtual void ForceCameraPosition(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
        }

        protected virtual void OnEnable()
        {
            CinemachineCore.Add(this);
        }

        protected virtual void OnDisable()
        {
            CinemachineCore.Remove(this);
        }
    }

    /// <summary>
    /// Empty in this stub, so nothing here places a camera each frame. In Cinemachine, a
    /// CinemachineBrain on the Unity camera applies the live CinemachineCamera's lens, follow
    /// target and components.
    /// </summary>
    public class CinemachineCamera : CinemachineVirtualCameraBase
    {
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachinePositionComposer : CinemachineComponentBase
    {
        public float CameraDistance = 10f;
    }

    public static class CinemachineCore
    {
        private static readonly List<CinemachineVirtualCameraBase> active = new List<CinemachineVirtualCameraBase>();

        internal static void Add(CinemachineVirtualCameraBase vcam)
        {
            active.Remove(vcam);
            active.Add(vcam);
        }

        internal static void Remove(CinemachineVirtualCameraBase vcam)
        {
            active.Remove(vcam);
        }

        // The active cameras, highest Priority first (equal priorities: most recently enabled first).
        private static List<CinemachineVirtualCameraBase> Sorted()
        {
            active.RemoveAll(c => c == null);
            return Enumerable.Reverse(active).OrderByDescending(c => c.Priority).ToList();
        }

        public static CinemachineVirtualCameraBase GetVirtualCamera(int index)
        {
            var sorted = Sorted();
            return index >= 0 && index < sorted.Count ? sorted[index] : null;
        }
    }
}
