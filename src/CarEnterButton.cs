/*
 * Caches its Image in Awake, then swaps between two sprites or shows and hides its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarEnterButton : MonoBehaviour
{
	public Sprite InCar;
	public Sprite OutCar;
	private Image thisImg;

	public void SetSprite(bool state){
		// True shows OutCar, false shows InCar; thisImg is only set once Awake has run.
		thisImg.sprite = state ? OutCar : InCar;
	}

	public void Active(bool state){
		this.gameObject.SetActive(state);
	}

	public void SwitchImage(){
	}

	void Awake(){
		thisImg = GetComponent<Image>();
	}
}
