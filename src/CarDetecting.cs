/*
 * Declares detection settings, a private timer and a static DetectEnd event that passes a
 * GameObject; the class defines no methods.
 */
using System;
using UnityEngine;

public class CarDetecting : MonoBehaviour
{
	//=================================================================================================
	private float curTimer = 0;

	public float DetectRadius = 2f;
	public float TimeBetweenDetect = .5f;

	//=================================================================================================
	public static event Action<GameObject> DetectEnd;
}
