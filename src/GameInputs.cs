using UnityEngine;

namespace StarterAssets
{
    /// <summary>
    /// Input values read by the player scripts. The Interact input raises interact, and the reader
    /// clears it once it has handled the press.
    /// </summary>
    public class GameInputs : MonoBehaviour
    {
        [Header("Character Input Values")]
        public bool interact;

        public void InteractInput(bool newInteractState)
        {
            interact = newInteractState;
        }
    }
}
