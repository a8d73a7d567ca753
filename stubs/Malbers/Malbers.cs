// Stand-in for MalbersAnimations (an engine asset no registry serves): holds values only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MalbersAnimations
{
    [Serializable]
    public class FloatReference
    {
        public float Value;

        public FloatReference()
        {
        }

        public FloatReference(float value)
        {
            Value = value;
        }
    }

    [Serializable]
    public class Stat
    {
        public int ID;
        [SerializeField] private float value;
        public FloatReference maxValue = new FloatReference(100f);
        public FloatReference minValue = new FloatReference(0f);

        // Kept within [minValue, maxValue].
        public float Value
        {
            get => value;
            set => this.value = Mathf.Clamp(value, minValue.Value, maxValue.Value);
        }
    }

    public class Stats : MonoBehaviour
    {
        public List<Stat> stats = new List<Stat>();

        // The stat whose ID matches; when none does, the stat at that index (null if out of range).
        public virtual Stat Stat_Get(int ID)
        {
            var found = stats.Find(s => s != null && s.ID == ID);
            if (found != null)
            {
                return found;
            }
            return ID >= 0 && ID < stats.Count ? stats[ID] : null;
        }
    }

    [Serializable]
    public class StatModifier
    {
        public float MinValue;
        public float MaxValue;
    }

    public class MWeaponManager : MonoBehaviour
    {
        public GameObject StartWeapon;
    }
}

namespace MalbersAnimations.Controller
{
    public class MAnimal : MonoBehaviour
    {
        public bool LockInput;
        public bool LockMovement;

        // Locks (true) or frees (false) both input and movement.
        public virtual void Lock(bool value)
        {
            LockInput = value;
            LockMovement = value;
        }
    }
}

namespace MalbersAnimations.Controller.AI
{
    // Namespace opened by the scripts; nothing in it is called.
    public class MAnimalBrain : MonoBehaviour
    {
    }
}

namespace MalbersAnimations.Events
{
    // Namespace opened by the scripts; nothing in it is called.
    public class MEvent : ScriptableObject
    {
    }
}

namespace MalbersAnimations.Scriptables
{
    public class IntVar : ScriptableObject
    {
        [SerializeField] private int value;

        public virtual int Value
        {
            get => value;
            set => this.value = value;
        }
    }
}

namespace MalbersAnimations.Weapons
{
    [Serializable]
    public class DamagerProfile
    {
        public string name;
        public StatModifier statModifier = new StatModifier();
    }

    public class MMelee : MonoBehaviour
    {
        public StatModifier statModifier = new StatModifier();
        public List<DamagerProfile> Profiles = new List<DamagerProfile>();

        public virtual void Stat_SetMinValue(float value)
        {
            statModifier.MinValue = value;
        }

        public virtual void Stat_SetMaxValue(float value)
        {
            statModifier.MaxValue = value;
        }
    }
}

namespace MalbersAnimations.IK
{
    [Serializable]
    public class IKSet
    {
        public string name;
        public bool active = true;
    }

    public class IKManager : MonoBehaviour
    {
        public List<IKSet> sets = new List<IKSet>();
    }
}
