using UnityEngine;

public class PlayerCarControl
{
    /// <summary>
    /// The car the player drives, null on foot.
    /// </summary>
    public CarInfo Car;

    public bool IsPlayerCar(CarInfo car)
    {
        return Car != null && Car == car;
    }
}

public class PlayerController : MonoBehaviour
{
    public static PlayerController I;

    public PlayerCarControl CarControl = new PlayerCarControl();

    void Awake()
    {
        I = this;
    }
}
