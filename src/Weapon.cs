/*
 * Only declares WeaponID, whose values index Inventory's bullet array.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {

    public enum WeaponID { noWeapon, pistol, rifle }
}
