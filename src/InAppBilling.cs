/*
 * Connects to Google Play billing on Android and turns a successful purchase of the ad-removal
 * product into a saved profile flag through Controller.DisableAds. Setup and purchase results
 * arrive through static events of AndroidInAppPurchaseManager registered in Awake.
 */
using UnityEngine;

public class InAppBilling : MonoBehaviour {

	private const string GTOW_ADS_DISABLED = "gtow_hide_ads";

	private const string BASE_64_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	private void Awake() {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
			AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

			AndroidInAppPurchaseManager.Client.Connect (BASE_64_KEY);
		}
	}

	/// <summary>
	/// Not guarded by platform; the outcome comes back through OnProductPurchased.
	/// </summary>
	public void PurchaseAdDisable() {
		AndroidInAppPurchaseManager.Client.Purchase (GTOW_ADS_DISABLED);
	}

	private void OnProductPurchased(BillingResult result) {
		if(result.IsSuccess) {
			OnProcessingPurchasedProduct (result.Purchase);
		} else {

		}
	}

	private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		// SKUs other than the ad-removal one are ignored.
		switch (purchase.SKU) {
			case GTOW_ADS_DISABLED:
				Controller.INSTANCE.DisableAds();
				break;
		}
	}

	private void OnProductConsumed (BillingResult result) {

	}

	private void OnBillingConnected(BillingResult result) {

		// Unsubscribes first so this handler runs once per subscription.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if(result.IsSuccess) {
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails ();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;
		} else {

		}
	}

	private void OnRetrieveProductsFinished (BillingResult result) {

	}

}
