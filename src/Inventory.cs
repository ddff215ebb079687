using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapons the player owns and the bullets for each weapon, indexed by WeaponID. Bullets never
/// go below zero.
/// </summary>
public class Inventory : MonoBehaviour {

    public List<Weapon.WeaponID> weapons = new List<Weapon.WeaponID>();
    public int[] bullets = new int[System.Enum.GetValues(typeof(Weapon.WeaponID)).Length];

    public void AddWeapon(Weapon.WeaponID weapon)
    {
        if (!weapons.Contains(weapon))
        {
            weapons.Add(weapon);
        }
    }

    public void RemoveWeapon(Weapon.WeaponID weapon)
    {
        weapons.Remove(weapon);
    }

    public void AddBullets(Weapon.WeaponID weapon, int count)
    {
        bullets[(int)weapon] += count;
    }

    public void RemoveBullets(Weapon.WeaponID weapon, int count)
    {
        bullets[(int)weapon] -= count;
        if (bullets[(int)weapon] < 0)
        {
            bullets[(int)weapon] = 0;
        }
    }
}
