/*
 * Holds the player's ability flags and the weapon in hand; TakeWeapon only sets the weapon in
 * hand, without checking the inventory.
 */
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class GTAThirdPersonCharacter : MonoBehaviour {

        public bool canFly;
        public bool CanPickUpObjects { get; set; }
        public Weapon.WeaponID weaponInHand;

        public void TakeWeapon(Weapon.WeaponID weapon)
        {
            weaponInHand = weapon;
        }
    }
}
