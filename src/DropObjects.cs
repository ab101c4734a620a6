using UnityEngine;

public class DropObjects
{
	public static void DropGun(WeaponsKinds type, int ammo, ref Vector3 pos)
	{
		// Overwrites the caller's pos, since it is passed by ref, so the caller sees the grounded
		// drop point afterwards.
		pos.y = ControllerTerrain.GetHeightByRaycast(ref pos) + 0.5f;
		WeaponCash WC = (GameObject.Instantiate(PrefabsData.Get("PistolCash"), pos, Quaternion.identity) as GameObject).GetComponent<WeaponCash>();
		if (WC != null)
		{
			// Random.Range with floats is inclusive, so the pickup lasts 15 to 20 seconds.
			WC.LifeTime = Random.Range(15.0f, 20.0f);
			WC.TypeWeapon = type;
			// A negative ammo keeps the prefab's own default amount.
			WC.ammo = (ammo < 0) ? WC.ammo : ammo;
			WC.Burn (true);
		}
	}

	public static void DropMoney(int count, ref Vector3 pos)
	{
		pos.y = ControllerTerrain.GetHeightByRaycast(ref pos) + 0.5f;
		MoneyCash WC = (GameObject.Instantiate(PrefabsData.Get("Money"), pos, Quaternion.identity) as GameObject).GetComponent<MoneyCash>();
		if (WC != null)
		{
			WC.LifeTime = Random.Range(15.0f, 20.0f);
			WC.CountMoney = (count < 0) ? WC.CountMoney : count;
			WC.Burn (true);
		}
	}
}
