/*
 * Runs one mode button on the mode menu. Awake reads that mode's saved progress file and writes a
 * 'current/total' label. A press either moves straight to the quotes scene or fetches the mode's
 * asset bundle through an ABH holder taken from Controller. A cached bundle version downloads at
 * once; otherwise VerifyDownload checks the connection and, on Android, asks the player to confirm
 * with a size estimate. LateUpdate polls the holder's downloading, error and ready flags every
 * frame to show progress, restore the button on failure, or hand the bundle to Controller and
 * change scene. The parent ModeChoicesUI disables all buttons on entry and re-enables them on the
 * cancel and failure paths.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class ModeButtonUI : MonoBehaviour {

    /// <summary>
    /// Decides which save file GetModeData reads, whether EnterMode skips the download, and which
    /// scene LateUpdate loads once the bundle is ready.
    /// </summary>
    public Controller.Bundle modeType;
    /// <summary>
    /// Read every frame by LateUpdate; StartMode replaces it with the holder Controller returns for
    /// modeType.
    /// </summary>
    public ABHolder ABH;
    /// <summary>
    /// progressText holds the ' current/total' label and becomes 'ERR' after a failed download;
    /// downloadText shows the download percentage.
    /// </summary>
    public Text progressText, downloadText;
    public Image myImage;

    private bool dlStarted = false;
    /// <summary>
    /// True when no downloadText is assigned; progress is then shown by filling myImage instead of
    /// writing a percentage.
    /// </summary>
    private bool hasGraphic = false;
    private Button myButton;
    /// <summary>
    /// Label captured in Awake so the cancel and failure paths can put it back after percentages
    /// overwrote it.
    /// </summary>
    private string originalText;

    private ModeChoicesUI mCUI;

    //awake!
    void Awake () {
		if (downloadText) {
			originalText = downloadText.text;
		} else {
			hasGraphic = true;
		}

		myButton = GetComponent<Button>();

		// Runs once here, so the counts reflect the save files as they were when the button
		// loaded.
		GetModeData();

		// The enter, cancel and failure paths all call this parent, so the button must sit under a
		// ModeChoicesUI.
		mCUI = GetComponentInParent<ModeChoicesUI>();
	}

	// begin download for mode
	private void StartMode() {
		Controller.INSTANCE.currentMode = modeType;
		ABH = Controller.INSTANCE.GetAssetBundle(modeType);

		string bundlePath = string.Empty;

		// Windows editor and player use the PC path, Android the Android path; the chosen path is
		// the key for the cache lookup below.
		switch (Application.platform) {
			case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
				bundlePath = ABH.ABPathPC;
				break;
			case RuntimePlatform.Android:
				bundlePath = ABH.ABPathAndroid;
				break;
		}

		// A bundle whose version is already in Unity's cache loads straight away, skipping the
		// connection check and the confirmation dialog.
		if (Caching.IsVersionCached(bundlePath, ABH.ABVersion)) {
			StartCoroutine(ABH.DownloadAndCache());
		} else {
			VerifyDownload();
		}
	}

	// called when this mode is selected by the player
	public void EnterMode() {
		Controller.INSTANCE.GetComponent<AudioController>().PlaySound("button");

		// Buttons are locked before anything loads so a second mode cannot be started; they come
		// back through the cancel, no-network or error paths.
		mCUI.DisableButtons();

		// The four quotes bundles need no download, so these switch scene directly; every other
		// mode goes through StartMode.
		switch (modeType) {
 			case Controller.Bundle.QuotesOne:
 			case Controller.Bundle.QuotesTwo:
 			case Controller.Bundle.QuotesThree:
 			case Controller.Bundle.QuotesFour:
 				Controller.INSTANCE.currentMode = modeType;
 				Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.QUOTES_MODE);
 				break;
			default:
				StartMode();
				break;
		}
	}

	// check connection before the start of a download
	public void VerifyDownload(){
		// Only the NetVerified status counts as online; any other status takes the error branch.
		if(InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified){
			if(Application.platform == RuntimePlatform.Android){
				string title = LanguageManager.Instance.GetTextValue("Menu.downloadTitle");
				string commentOne = LanguageManager.Instance.GetTextValue("Menu.downloadCommentOne");
				string commentTwo = LanguageManager.Instance.GetTextValue("Menu.downloadCommentTwo");
				string buttonOne = LanguageManager.Instance.GetTextValue("Menu.downloadConfirm");
				string buttonTwo = LanguageManager.Instance.GetTextValue("Menu.downloadDeny");

				// The message joins commentOne, the bundle's size estimate and commentTwo; the
				// player's choice arrives later in DownloadDialogResult.
				AndroidDialog dialog = AndroidDialog.Create(title, commentOne + ABH.ABEstimateMB + commentTwo, buttonOne, buttonTwo);
				dialog.ActionComplete += DownloadDialogResult;
			} else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer){
                // On Windows the download starts without asking.
                StartCoroutine(ABH.DownloadAndCache());
            }
		}else{
			//networking error
			if(Application.platform == RuntimePlatform.Android){
				string title = LanguageManager.Instance.GetTextValue("Menu.internetErrorTitle");
				string content = LanguageManager.Instance.GetTextValue("Menu.internetErrorComment");

				AndroidMessage.Create(title, content);
			} else {
				Debug.Log("CANNOT DOWNLOAD PACK DUE TO LACK OF INTERNET CONNECTION");
			}

			// Undoes what EnterMode locked: this button, its label or a full fill, and the sibling
			// buttons.
			myButton.interactable = true;
			if(!hasGraphic){
				downloadText.text = originalText;
			} else {
				myImage.fillAmount = 1;
			}

			mCUI.EnableButtons();
		}
	}

	// mode choice
	private void DownloadDialogResult(AndroidDialogResult result){
		// Only YES and NO are handled: YES starts the download, NO restores the button the same
		// way the no-network branch does.
		switch(result){
			//starting download
			case AndroidDialogResult.YES:
				StartCoroutine(ABH.DownloadAndCache());
				break;

			//cancel download
			case AndroidDialogResult.NO:
				myButton.interactable = true;
				if(!hasGraphic){
					downloadText.text = originalText;
				} else {
					myImage.fillAmount = 1;
				}

				mCUI.EnableButtons();
				break;
		}
	}

	// lateUpdate is called at the end of the frame, allowing to verify if a running download has finished or not
	void LateUpdate() {
		//verify if the ABH is downloading
		if (ABH.ABDownloading) {
			// ABwww.progress runs from 0 to 1; e.g. 0.374 becomes 37.4, shown as '37%' with F0, or
			// as a fill of 0.374.
			float progress = ABH.ABwww.progress * 100;

			if (!hasGraphic) {
				downloadText.text = progress.ToString("F0") + "%";
			} else {
				myImage.fillAmount = progress / 100;
			}
		}

		//verify if the ABH has an error
		if (ABH.ABError) {
			CancelDownload();
		}

		//verify if the ABH has finished downloading properly
		if (ABH.ABReady) {
			dlStarted = false;
			Controller.INSTANCE.SetCurrentAB(ABH.assetBundle);

			switch (modeType) {
				case Controller.Bundle.HeroesMode:
					Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.HEROES_MODE);
					break;
				case Controller.Bundle.SkinsOne:
				case Controller.Bundle.SkinsTwo:
				case Controller.Bundle.SkinsThree:
				case Controller.Bundle.SkinsFour:
				case Controller.Bundle.YOTR:
					Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.SKINS_MODE);
					break;
			}
		}
	}

	// called by LateUpdate, the download was either cancelled or there was network issue
	private void CancelDownload(){
		// Re-enables the siblings locked in EnterMode and this button, then replaces the progress
		// count with 'ERR'.
		mCUI.EnableButtons();
		dlStarted = false;

		myButton.interactable = true;
		if(!hasGraphic){
			downloadText.text = originalText;
		} else {
			myImage.fillAmount = 1;
		}
		progressText.text = "ERR";
	}

	/// <summary>
	/// Builds the ' current/total' label: each mode reads its own binary save from
	/// persistentDataPath and shows a 1-based position clamped to the saved count, e.g. index 4
	/// with 10 entries gives '5/10' and index 10 or more gives '10/10'. With no save file it shows
	/// '1' over a fixed total; a mode with no case keeps ' 0' for both.
	/// </summary>
	private void GetModeData(){
		string current = " 0";
		string total = current;

		switch(modeType){
			case Controller.Bundle.HeroesMode:
				if (File.Exists(Application.persistentDataPath + "/heroProfile.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/heroProfile.dat", FileMode.Open);
					HeroesMode.HeroProfile hp = (HeroesMode.HeroProfile)bf.Deserialize(file);
					file.Close();

					// An index at or past the end means the list is finished, so the count itself
					// is shown rather than index + 1.
					if(hp.index >= hp.heroes.Count){
						current = hp.heroes.Count.ToString();
					}else{
						current = (hp.index + 1).ToString();
					}

					// Saved heroes plus those still to make equals the database count; e.g. 8
					// saved and 12 in the database gives toMake 4 and a total of 12.
					int toMake = Controller.INSTANCE.GetComponent<HeroesDB>().heroes.Count - hp.heroes.Count;
					total = (hp.heroes.Count + toMake).ToString();
				}else{
					// No save yet: the player starts at the first hero out of every hero in the
					// database.
					current = "1";
					total = Controller.INSTANCE.GetComponent<HeroesDB>().heroes.Count.ToString();
				}
			break;

			case Controller.Bundle.SkinsOne:
				if (File.Exists(Application.persistentDataPath + "/skinsOnePath.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/skinsOnePath.dat", FileMode.Open);
					SkinsMode.SkinProfile sp = (SkinsMode.SkinProfile)bf.Deserialize(file);
					file.Close();

					if(sp.index >= sp.skins.Count){
						current = sp.skins.Count.ToString();
					}else{
						current = (sp.index + 1).ToString();
					}

					total = sp.skins.Count.ToString();
				}else{
					// No save yet: start at 1 over this pack's fixed total.
					current = "1";
					total = "31";
				}
			break;

			case Controller.Bundle.SkinsTwo:
				if (File.Exists(Application.persistentDataPath + "/skinsTwoPath.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/skinsTwoPath.dat", FileMode.Open);
					SkinsMode.SkinProfile sp = (SkinsMode.SkinProfile)bf.Deserialize(file);
					file.Close();

					if(sp.index >= sp.skins.Count){
						current = sp.skins.Count.ToString();
					}else{
						current = (sp.index + 1).ToString();
					}

					total = sp.skins.Count.ToString();
				}else{
					current = "1";
					total = "31";
				}
			break;

			case Controller.Bundle.SkinsThree:
				if (File.Exists(Application.persistentDataPath + "/skinsThreePath.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/skinsThreePath.dat", FileMode.Open);
					SkinsMode.SkinProfile sp = (SkinsMode.SkinProfile)bf.Deserialize(file);
					file.Close();

					if(sp.index >= sp.skins.Count){
						current = sp.skins.Count.ToString();
					}else{
						current = (sp.index + 1).ToString();
					}

					total = sp.skins.Count.ToString();
				}else{
					current = "1";
					total = "33";
				}
			break;

			case Controller.Bundle.SkinsFour:
				if (File.Exists(Application.persistentDataPath + "/skinsFourPath.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/skinsFourPath.dat", FileMode.Open);
					SkinsMode.SkinProfile sp = (SkinsMode.SkinProfile)bf.Deserialize(file);
					file.Close();

					if(sp.index >= sp.skins.Count){
						current = sp.skins.Count.ToString();
					}else{
						current = (sp.index + 1).ToString();
					}

					total = sp.skins.Count.ToString();
				}else{
					current = "1";
					total = "33";
				}
			break;

			case Controller.Bundle.YOTR:
				if (File.Exists(Application.persistentDataPath + "/skinsYOTR.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/skinsYOTR.dat", FileMode.Open);
					SkinsMode.SkinProfile sp = (SkinsMode.SkinProfile)bf.Deserialize(file);
					file.Close();

					if(sp.index >= sp.skins.Count){
						current = sp.skins.Count.ToString();
					}else{
						current = (sp.index + 1).ToString();
					}

					total = sp.skins.Count.ToString();
				}else{
					current = "1";
					total = "13";
				}
			break;

			case Controller.Bundle.QuotesOne:
				if (File.Exists(Application.persistentDataPath + "/quotesOnePath.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/quotesOnePath.dat", FileMode.Open);
					QuotesMode.QuotesProfile qp = (QuotesMode.QuotesProfile)bf.Deserialize(file);
					file.Close();

					if(qp.index >= qp.quotes.Count){
						current = qp.quotes.Count.ToString();
					}else{
						current = (qp.index + 1).ToString();
					}

					total = qp.quotes.Count.ToString();
				}else{
					// Same fallback as the skins packs, with the quotes packs' own fixed total.
					current = "1";
					total = "23";
				}
			break;

			case Controller.Bundle.QuotesTwo:
				if (File.Exists(Application.persistentDataPath + "/quotesTwoPath.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/quotesTwoPath.dat", FileMode.Open);
					QuotesMode.QuotesProfile qp = (QuotesMode.QuotesProfile)bf.Deserialize(file);
					file.Close();

					if(qp.index >= qp.quotes.Count){
						current = qp.quotes.Count.ToString();
					}else{
						current = (qp.index + 1).ToString();
					}

					total = qp.quotes.Count.ToString();
				}else{
					current = "1";
					total = "23";
				}
			break;

			case Controller.Bundle.QuotesThree:
				if (File.Exists(Application.persistentDataPath + "/quotesThreePath.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/quotesThreePath.dat", FileMode.Open);
					QuotesMode.QuotesProfile qp = (QuotesMode.QuotesProfile)bf.Deserialize(file);
					file.Close();

					if(qp.index >= qp.quotes.Count){
						current = qp.quotes.Count.ToString();
					}else{
						current = (qp.index + 1).ToString();
					}

					total = qp.quotes.Count.ToString();
				}else{
					current = "1";
					total = "23";
				}
			break;

			case Controller.Bundle.QuotesFour:
				if (File.Exists(Application.persistentDataPath + "/quotesFourPath.dat")){
					BinaryFormatter bf = new BinaryFormatter();
					using FileStream file = File.Open(Application.persistentDataPath + "/quotesFourPath.dat", FileMode.Open);
					QuotesMode.QuotesProfile qp = (QuotesMode.QuotesProfile)bf.Deserialize(file);
					file.Close();

					if(qp.index >= qp.quotes.Count){
						current = qp.quotes.Count.ToString();
					}else{
						current = (qp.index + 1).ToString();
					}

					total = qp.quotes.Count.ToString();
				}else{
					current = "1";
					total = "23";
				}
			break;
		}

		// The leading space plus current's own leading space gives '  0/ 0' when no case matched.
		progressText.text = " " + current + "/" + total;
	}
}
