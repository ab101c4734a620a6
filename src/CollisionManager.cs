/*
 * Damages a character struck by a ridden car according to the car's speed, with softer thresholds
 * for non-player characters.
 */
using UnityEngine;

public class CollisionManager
{
	public static void CollisionEnterCharacter(CharacterInfo character, Collision coll)
	{
		var carInfo = coll.gameObject.GetComponent<CarInfo>();
		if(carInfo==null) return;
		if (!carInfo.Controller.IsCarRiding()) return;
		var speed = carInfo.RB.velocity.magnitude;
		var isPlayer = character.GO == Player.Info.GO;
		if (isPlayer)
		{
			if (speed >= 3)
			{
				// Speed 7.8 deals 7 damage; damage is capped at 20.
				character.LifeControl.TakeDamage((int)Mathf.Clamp(speed, 0, 20), inFront: true, whoAttacker: carInfo.GO);
				character.Character.FallBackAndGetUp();
			}
		}
		else
		{
			if (speed >= 1.5)
			{
				// Speed 2 deals 10 damage; damage is capped at 100.
				character.LifeControl.TakeDamage((int)Mathf.Clamp(speed * 5, 0, 100), inFront: true, whoAttacker: carInfo.GO);
				character.Character.FallBackAndGetUp();
				if (PlayerController.I.CarControl.IsPlayerCar(carInfo))
				{
					// Speed 5 against health 50 adds 2 stars; speed above health adds the full 20.
					PoliceController.Instance.AddCrimeStar((int) (20f*(speed>character.LifeControl.Health? 1f : speed/(character.LifeControl.Health))));
				}
			}
		}
	}
}
