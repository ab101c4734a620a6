using System;
using UnityEngine;

/// <summary>
/// Health of a character or car. OnDeath and then OnAfterDeath are raised once, when HP reaches 0.
/// </summary>
public class Healther : MonoBehaviour
{
    public int Health = 100;
    [HideInInspector] public int HP;
    public bool isWoman;

    public event Action<GameObject> OnDeath;
    public event Action<GameObject> OnAfterDeath;

    void Awake()
    {
        HP = Health;
    }

    public void TakeDamage(int damage, bool inFront, GameObject whoAttacker)
    {
        if (HP <= 0)
        {
            return;
        }

        HP = Math.Max(HP - damage, 0);
        if (HP == 0)
        {
            if (OnDeath != null)
            {
                OnDeath(gameObject);
            }

            if (OnAfterDeath != null)
            {
                OnAfterDeath(gameObject);
            }
        }
    }
}
