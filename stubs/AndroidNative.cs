// Stand-in for the Android native plug-in: the device's dialogs and messages, sharing, the AdMob ad
// service and Google Play billing. Nothing here reaches a device or a service: each call prints one
// line; a dialog waits for the player's answer; a purchase answers unpaid unless a test's own call
// set PayNextPurchase.
using System;
using UnityEngine;

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog {
	/// <summary>The dialog or message on screen, if any, as look shows it.</summary>
	public static string Shown;
	static AndroidDialog open;

	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidDialog Create(string title, string message, string yes, string no) {
		Show("dialog: " + title + " | " + message + " [" + yes + "] [" + no + "]");
		open = new AndroidDialog();
		return open;
	}

	internal static void Show(string text) {
		Shown = text;
		open = null;
		Engine.Print(text);
	}

	/// <summary>The player's answer closes what is shown; a dialog hears YES or NO.</summary>
	public static void Answer(bool yes) {
		AndroidDialog dialog = open;
		open = null;
		Shown = null;
		dialog?.ActionComplete?.Invoke(yes ? AndroidDialogResult.YES : AndroidDialogResult.NO);
	}

	static AndroidDialog() {
		Engine.Resetting += () => { open = null; Shown = null; };
	}
}

public class AndroidMessage {
	public static AndroidMessage Create(string title, string message) => Create(title, message, "OK");

	public static AndroidMessage Create(string title, string message, string ok) {
		AndroidDialog.Show("message: " + title + " | " + message + " [" + ok + "]");
		return new AndroidMessage();
	}
}

public static class AndroidSocialGate {
	public static void StartShareIntent(string subject, string message, Texture2D texture, string packageName) =>
		Engine.Print("share: " + subject + " | " + message + " | picture " + (texture ? texture.width + "x" + texture.height : "none"));
}

namespace SA.Common.Pattern {
	public abstract class Singleton<T> where T : class, new() {
		static T instance;
		public static T Instance => instance ??= new T();
		static Singleton() {
			Engine.Resetting += () => instance = null;
		}
	}
}

public class AndroidAdMobController : SA.Common.Pattern.Singleton<AndroidAdMobController> {
	public event Action OnInterstitialLoaded;

	public void Init(string adUnitId) { }
	public void SetInterstisialsUnitID(string adUnitId) { }
	public void LoadInterstitialAd() => OnInterstitialLoaded?.Invoke();
	public void ShowInterstitialAd() => Engine.Print("ad: interstitial shown");
}

public class GooglePurchaseTemplate {
	public string SKU;
}

public class BillingResult {
	public bool IsSuccess;
	public GooglePurchaseTemplate Purchase;
	public BillingResult(bool success, GooglePurchaseTemplate purchase = null) {
		IsSuccess = success;
		Purchase = purchase;
	}
}

public class AndroidInAppPurchaseManager {
	public static event Action<BillingResult> ActionProductPurchased, ActionProductConsumed, ActionBillingSetupFinished, ActionRetrieveProducsFinished;
	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();
	/// <summary>Set only by a test's own call: the next purchase answers paid.</summary>
	public static bool PayNextPurchase;

	public void Connect(string base64Key) => ActionBillingSetupFinished?.Invoke(new BillingResult(true));
	public void RetrieveProducDetails() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(true));

	public void Purchase(string sku) {
		bool paid = PayNextPurchase;
		PayNextPurchase = false;
		Engine.Print("billing: purchase " + sku + (paid ? " paid" : " unpaid"));
		ActionProductPurchased?.Invoke(new BillingResult(paid, new GooglePurchaseTemplate { SKU = sku }));
	}

	static AndroidInAppPurchaseManager() {
		Engine.Resetting += () => {
			ActionProductPurchased = ActionProductConsumed = ActionBillingSetupFinished = ActionRetrieveProducsFinished = null;
			PayNextPurchase = false;
		};
	}
}
