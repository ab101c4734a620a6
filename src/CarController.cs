using UnityEngine;

public class CarController : MonoBehaviour
{
    /// <summary>
    /// Set when the car is placed again; the next frame restores its full health.
    /// </summary>
    [HideInInspector] public bool repairNow;
    [HideInInspector] public bool reverseGear;

    private CarInfo info;

    void Awake()
    {
        info = GetComponent<CarInfo>();
    }

    void Update()
    {
        if (repairNow)
        {
            info.LifeControl.HP = info.LifeControl.Health;
            repairNow = false;
        }
    }

    /// <summary>
    /// True while the traffic AI drives the shown car, or while it is the player's car.
    /// </summary>
    public bool IsCarRiding()
    {
        return (info.AI.enabled && gameObject.activeSelf)
               || (PlayerController.I != null && PlayerController.I.CarControl.IsPlayerCar(info));
    }
}
