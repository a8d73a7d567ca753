// Stand-in for the Unity engine's UnityEngine.UI controls (Selectable, Navigation, Button, Slider, InputField): state, events and selection, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        [SerializeField] private Mode m_Mode;
        [SerializeField] private Selectable m_SelectOnDown;

        public Mode mode { get => m_Mode; set => m_Mode = value; }
        public Selectable selectOnDown { get => m_SelectOnDown; set => m_SelectOnDown = value; }

        public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> enabledSelectables = new List<Selectable>();

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private bool m_Interactable = true;

        // Every enabled Selectable, in the order they were enabled.
        public static Selectable[] allSelectablesArray
        {
            get
            {
                enabledSelectables.RemoveAll(s => s == null);
                return enabledSelectables.ToArray();
            }
        }

        public Navigation navigation
        {
            get => m_Navigation;
            set => m_Navigation = value;
        }

        // Turning it off drops the selection if this object holds it.
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                m_Interactable = value;
                var system = EventSystem.current;
                if (!value && system != null && system.currentSelectedGameObject == gameObject)
                {
                    system.SetSelectedGameObject(null);
                }
            }
        }

        public virtual bool IsInteractable()
        {
            // CanvasGroups are not consulted; in the engine a parent group with interactable off
            // also makes this false.
            return m_Interactable;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            enabledSelectables.Remove(this);
            enabledSelectables.Add(this);
        }

        protected override void OnDisable()
        {
            enabledSelectables.Remove(this);
            base.OnDisable();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        // Explicit navigation's selectOnDown when set; otherwise (with vertical navigation) the nearest
        // active, interactable Selectable below this one by world y, ties broken by the closest x.
        public virtual Selectable FindSelectableOnDown()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit && m_Navigation.selectOnDown != null)
            {
                return m_Navigation.selectOnDown;
            }
            // Explicit mode with no selectOnDown reaches the search below here, while the engine
            // returns the unset null.
            if (m_Navigation.mode == Navigation.Mode.None || m_Navigation.mode == Navigation.Mode.Horizontal)
            {
                return null;
            }
            // The engine scores candidates along the rotated down direction from rect edges; this
            // compares only world y, then x, so picks can differ. Example: from (0,0), one at
            // (50,-5) beats one at (0,-10), since 5 < 10.
            Vector3 here = transform.position;
            Selectable best = null;
            float bestDy = float.MaxValue;
            float bestDx = float.MaxValue;
            foreach (var other in allSelectablesArray)
            {
                if (other == this || !other.IsInteractable() || !other.IsActive() || other.m_Navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 there = other.transform.position;
                float dy = here.y - there.y;
                if (dy <= 0f)
                {
                    continue;
                }
                float dx = Mathf.Abs(there.x - here.x);
                if (dy < bestDy || (dy == bestDy && dx < bestDx))
                {
                    best = other;
                    bestDy = dy;
                    bestDx = dx;
                }
            }
            return best;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        // Host-facing click: fires onClick when the button is active and interactable, as a real click would.
        public void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        // Clamped to [minValue, maxValue].
        public virtual float value
        {
            get => m_Value;
            set => Set(value, true);
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            // Reversed bounds are swapped here; the engine's Mathf.Clamp has no such guard, so
            // with min 1 and max 0 an input of 0.5 gives 1 there but 0.5 here.
            float next = m_MinValue <= m_MaxValue ? Mathf.Clamp(input, m_MinValue, m_MaxValue) : Mathf.Clamp(input, m_MaxValue, m_MinValue);
            if (m_Value == next)
            {
                return;
            }
            // sendCallback is ignored and there is no onValueChanged, which the engine's Slider
            // invokes with each new value.
            m_Value = next;
        }
    }

    public class InputField : Selectable
    {
        // A click would put the field in editing mode; the stand-in keeps no editing state.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}
