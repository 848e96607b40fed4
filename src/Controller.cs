/*
 * Keeps one persistent Controller across scenes, where a second copy destroys itself in Awake. At
 * startup it maps the device language to a localization code, applies it in Start, reads the
 * UserProfile on the same object, and after two seconds loads the menu or scene 1 when no saved
 * profile exists. It also finds ABHolder entries in the ABDB on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;

public class Controller : MonoBehaviour {

	public static Controller INSTANCE;

	public enum Bundle {HeroesMode, SkinsOne, SkinsTwo, SkinsThree, QuotesOne, QuotesTwo, SkinsFour, YOTR, QuotesThree, QuotesFour};
	/// <summary>
	/// Values are build indices passed to SceneManager.LoadScene.
	/// </summary>
	public enum SceneCode {MENU = 2, HEROES_MODE = 3, SKINS_MODE = 4, QUOTES_MODE = 5};

	// Localization
	public LanguageManager languageInstance;

	// Mode tracing
	public AssetBundle currentAssetBundle;
	public Bundle currentMode;

	// Profile system
	private UserProfile currentUserProfile;
	private string localizationLanguage;

	private void Awake() {
		// A duplicate still runs GetDeviceLanguage below, because the method does not return after
		// Destroy.
		if (INSTANCE != null) {
			Destroy (gameObject);
		}
		else {
			DontDestroyOnLoad (gameObject);
			INSTANCE = this;
		}

		GetDeviceLanguage ();
	}

	private void GetDeviceLanguage() {
		switch (Application.systemLanguage) {
		case SystemLanguage.English:
			localizationLanguage = "en";
			break;
		case SystemLanguage.Turkish:
			localizationLanguage = "tr";
			break;
		case SystemLanguage.French:
			localizationLanguage = "fr";
			break;
		case SystemLanguage.Spanish:
			localizationLanguage = "es";
			break;
		default:
			localizationLanguage = "en";
			break;
		}
	}

	public void DisableAds() {
		currentUserProfile.profileAdsDisabled = true;
		currentUserProfile.SaveUserData ();
	}

	private void DeviceSpecificOperations() {
		languageInstance = LanguageManager.Instance;
		languageInstance.ChangeLanguage (localizationLanguage);

		switch (Application.platform) {
			case RuntimePlatform.Android:
			break;
			case RuntimePlatform.WindowsEditor:
			break;
		}
	}

	public ABHolder GetAssetBundle(Bundle bundle) {
		// An unmatched bundle yields a fresh ABHolder with default fields rather than null.
		ABHolder finalABHolder = new ABHolder ();

		List<ABHolder> bundles = GetComponent<ABDB> ().assetBundles;

		for (int i = 0; i < bundles.Count; i++) {
			if (bundles [i].ABBundle == bundle) {
				finalABHolder = bundles [i];
				break;
			}
		}

		return finalABHolder;
	}

	public void SetCurrentAB(AssetBundle aB) {
		currentAssetBundle = aB;
	}

	/// <summary>
	/// DisableAds and GetCurrentUserProfile depend on currentUserProfile, which is only set here.
	/// </summary>
	private void Start() {
		DeviceSpecificOperations ();
		currentUserProfile = GetComponent<UserProfile> ();
		StartCoroutine (LoadFirstScene());
	}

	private IEnumerator LoadFirstScene() {
		yield return new WaitForSeconds (2f);

		if (currentUserProfile.profileExists) {
			SceneManager.LoadScene ((int)SceneCode.MENU);
		} else {
			SceneManager.LoadScene (1);
		}

	}

	public void MoveToScene(int sceneNo) {
		SceneManager.LoadScene (sceneNo);
	}

	public UserProfile GetCurrentUserProfile() {
		return currentUserProfile;
	}

}
