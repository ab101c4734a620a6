using UnityEngine;

public enum WeaponsKinds
{
    Pistol,
    Shotgun
}

/// <summary>
/// A pickup lying on the ground for LifeTime seconds.
/// </summary>
public class Cash : MonoBehaviour
{
    [HideInInspector] public float LifeTime;

    /// <summary>
    /// Shows the pickup and lets it burn away once LifeTime has passed; false hides it.
    /// </summary>
    public void Burn(bool state)
    {
        gameObject.SetActive(state);
        if (state)
        {
            Destroy(gameObject, LifeTime);
        }
    }
}
