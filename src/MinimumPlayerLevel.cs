/*
 * Deactivates its GameObject at start when the player's level is below the set minimum.
 */
using UnityEngine;

public class MinimumPlayerLevel : MonoBehaviour
{
    [SerializeField] private int minimumPlayerLevel;

    void Start()
    {
        if (GameStatus.playerCharacter.Level < minimumPlayerLevel)
        {
            gameObject.SetActive(false);
        }
    }

}
