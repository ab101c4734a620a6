/*
 * Pairs a bonus GameObject with an end notification. EndBonusActivate raises EndBonusEvent with
 * BonusType.ByTime, which reaches the constructor's callback (when it is non-null) and any later
 * subscribers.
 */
using UnityEngine;
using UnityEngine.Events;

public class UniqueBonus
{
    public GameObject BonusObject;
    public event UnityAction<BonusType> EndBonusEvent;

    public UniqueBonus(GameObject obj)
    {
        BonusObject = obj;
    }

    public UniqueBonus(GameObject obj, UnityAction<BonusType> callback)
    {
        BonusObject = obj;
        
        if (callback != null)
        {
            EndBonusEvent += callback;
        }
    }

    public void EndBonusActivate()
    {
        if (EndBonusEvent != null)
        {
            EndBonusEvent(BonusType.ByTime);
        }
    }
}
