/// <summary>
/// A weapon pickup: a pistol by default, with 12 rounds.
/// </summary>
public class WeaponCash : Cash
{
    public WeaponsKinds TypeWeapon;
    public int ammo = 12;
}
