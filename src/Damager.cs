using UnityEngine;

/// <summary>
/// The fists: while armed, each hit damages the Healther it touches.
/// </summary>
public class Damager : MonoBehaviour
{
    public int Damage = 10;

    private bool isFighting;

    public void FightOn(bool state)
    {
        isFighting = state;
    }

    void OnTriggerEnter(Collider other)
    {
        var health = other.GetComponent<Healther>();
        if (isFighting && health != null)
        {
            health.TakeDamage(Damage, inFront: true, whoAttacker: gameObject);
        }
    }
}
