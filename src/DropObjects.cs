/*
 * Spawns pickups on the ground: each method lifts the position to terrain height plus half a unit,
 * instantiates a prefab, then sets a 15–20 lifetime and payload before calling Burn(true).
 */
using UnityEngine;

public class DropObjects
{
	public static void DropGun(WeaponsKinds type, int ammo, ref Vector3 pos)
	{
		// The caller's vector is changed too, since pos is passed by ref.
		pos.y = ControllerTerrain.GetHeightByRaycast(ref pos) + 0.5f;
		WeaponCash weaponCash = GameObject.Instantiate(PrefabsData.Get("PistolCash"), pos, Quaternion.identity).GetComponent<WeaponCash>();
		if (weaponCash != null)
		{
			weaponCash.LifeTime = Random.Range(15.0f, 20.0f);
			weaponCash.TypeWeapon = type;
			// A negative ammo keeps the prefab's own ammo value.
			weaponCash.ammo = (ammo < 0) ? weaponCash.ammo : ammo;
			weaponCash.Burn (true);
		}
	}

	public static void DropMoney(int count, ref Vector3 pos)
	{
		pos.y = ControllerTerrain.GetHeightByRaycast(ref pos) + 0.5f;
		MoneyCash moneyCash = GameObject.Instantiate(PrefabsData.Get("Money"), pos, Quaternion.identity).GetComponent<MoneyCash>();
		if (moneyCash != null)
		{
			moneyCash.LifeTime = Random.Range(15.0f, 20.0f);
			// A negative count keeps the prefab's own amount.
			moneyCash.CountMoney = (count < 0) ? moneyCash.CountMoney : count;
			moneyCash.Burn (true);
		}
	}
}
