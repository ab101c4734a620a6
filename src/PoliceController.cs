using UnityEngine;

/// <summary>
/// Crime stars. While the timer is not frozen, one star drops off every StarTime seconds.
/// </summary>
public class PoliceController : MonoBehaviour
{
    public static PoliceController Instance;

    public int Stars;
    public bool CanAddStars = true;
    public bool freezeStarTimer;
    public float StarTime = 30f;

    private float starTimer;

    void Awake()
    {
        Instance = this;
    }

    public void AddCrimeStar(int count)
    {
        if (CanAddStars)
        {
            Stars += count;
            starTimer = StarTime;
        }
    }

    void Update()
    {
        if (freezeStarTimer || Stars <= 0)
        {
            return;
        }

        starTimer -= Time.deltaTime;
        if (starTimer <= 0)
        {
            Stars--;
            starTimer = StarTime;
        }
    }
}
