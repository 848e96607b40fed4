/*
 * Hides the ad-removal button once the current profile has ads disabled; otherwise a click plays a
 * sound and starts the ad-disable purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableAdsUI : MonoBehaviour {
	 
	// Use this for initialization
	void Start () {
		if(Controller.INSTANCE.GetCurrentUserProfile().profileAdsDisabled){
			this.gameObject.SetActive(false);
		}
	}
	 
	public void ButtonClicked(){
		 
		Controller.INSTANCE.GetComponent<AudioController>().PlaySound("button");
		
		if(!Controller.INSTANCE.GetCurrentUserProfile().profileAdsDisabled){
			Controller.INSTANCE.GetComponent<InAppBilling>().PurchaseAdDisable();
		}
	}
}
