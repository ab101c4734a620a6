using System;
using UnityEngine;

public class ShootsController : MonoBehaviour
{
    /// <summary>
    /// Контроллер выстрелов обеспечивает проверку необходимых условий: прямая видимость или дистанция
    /// </summary>
    public static ShootsController Instance;
    private float ShootSoundRadius = 350; // радиус реагирования при выстрелах
    public float sqrShootSoundRadius; 
    private float FightingSoundRadius = 100; // радиус реагирования в остальных случаях
    public float sqrFightSoundRadius;
    private float sqrSureHearingDistance = 332 * 332; // величина дистанции при слышимости для 100% вероятности        
    private float hearingChance = 1;
    private float loudness = 1; // величина слышимости

    public event Action<GameObject> Shoots; // стреляли
    public event Action<GameObject> Death;

    private void Awake()
    {
        Instance = this;
        this.sqrShootSoundRadius = ShootSoundRadius * ShootSoundRadius;
        this.sqrFightSoundRadius = FightingSoundRadius * FightingSoundRadius;
    }

    public bool CheckDistance(Transform listener, Transform source)
    {
        float distance = (listener.position - source.position).sqrMagnitude;
        // Within 332*sqrt(loudness) units hearingChance stays above zero and the shot is always
        // heard. Example with loudness 1: at 166 units hearingChance = 1 - 27556/110224 = 0.75, so
        // it is heard; at 400 units it is about -0.45, so it is heard about 55% of the time.
        hearingChance = 1 - distance / (sqrSureHearingDistance * loudness);

        // When hearingChance is negative, it is heard with probability 1 - |hearingChance|, so at
        // -1 or below it is almost never heard.
        if (hearingChance > 0 || UnityEngine.Random.Range(0f, 1f) >= Mathf.Abs(hearingChance))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CheckDistanceAfterDeath(Transform listener, Transform source)
    {
        float distance = (listener.position - source.position).sqrMagnitude;

        // This is compared with the squared radius, so 100 units gives 10000.
        if (distance <= sqrFightSoundRadius)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void CheckPedestriansAfterShooting(Transform shooter, float strength = 1)
    {
        // This has to be set before Shoots is raised, because listeners calling CheckDistance read
        // loudness for the shot now being handled.
        loudness = strength;
        if (Shoots != null)
        {
            Shoots(shooter.gameObject);
        }
    }

    public void CheckPedestriansAfterDeath(GameObject sender)
    {
        if (Death != null)
        {
            Death(sender);
        }
    }
}
