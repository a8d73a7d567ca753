/*
 * On Awake, applies the player's skin and picks the weapon the character starts with, then hands
 * it to MWeaponManager as StartWeapon. A player character with a Name takes the main-hand weapon
 * from its inventory and has that weapon's melee damage scaled by its upgrades. With no Name, the
 * serialized weaponSO is used unchanged. Either way, a two-handed weapon hides the torch and turns
 * off the first IK set.
 */
using MalbersAnimations.IK;
using MalbersAnimations.Weapons;
using UnityEngine;

public class AutoApplySkinFromCharacter : MonoBehaviour
{
    [SerializeField] private ItemWeaponSO weaponSO;
    [SerializeField] private GameObject torch;
    [SerializeField] private IKManager iKManager;
    private GameObject weapon;

    void Awake()
    {
        Debug.Log("AutoApplySkinFromCharacter :: Awake");
        gameObject.GetComponent<PlayerSkin>().ApplyFromCharacter(GameStatus.playerCharacter);

        if (GameStatus.playerCharacter.Name != null)
        {
            BoughtItem playerWeapon = GameStatus.playerCharacter.inventory.mainHandWeapon;
            
            bool twoHanded = (playerWeapon.baseItem as ItemWeaponSO).isTwoHanded;
            if (twoHanded)
            {
                if (torch)
                {
                    torch.SetActive(false);
                }
                iKManager.sets[0].active = false;
            }

            weapon = playerWeapon.baseItem.prefab;
            // The cast throws unless the base item is an ItemWeaponMeleeSO. Example: damages 10
            // with upgradeCount 2 gives 10 * 3 = 30, and each profile modifier gets 60. These
            // values are written onto the prefab's own MMelee.
            float wepDamage = ((ItemWeaponMeleeSO)playerWeapon.baseItem).damages * (playerWeapon.upgradeCount + 1);
            MMelee meleeDamager = weapon.GetComponent<MMelee>();
            meleeDamager.Stat_SetMinValue(wepDamage);
            meleeDamager.Stat_SetMaxValue(wepDamage);
            foreach (var profile in meleeDamager.Profiles)
            {
                profile.statModifier.MinValue = wepDamage * 2;
                profile.statModifier.MaxValue = wepDamage * 2;
            }
        }
        else
        {
            if (weaponSO.isTwoHanded)
            {
                if (torch)
                {
                    torch.SetActive(false);
                }
                iKManager.sets[0].active = false;
            }
            weapon = weaponSO.prefab;
        }
        try
        {
            // If the MWeaponManager is missing or setting StartWeapon throws, the exception is
            // swallowed and no start weapon is set.
            gameObject.GetComponent<MalbersAnimations.MWeaponManager>().StartWeapon = weapon;
        } catch { }
    }

}
