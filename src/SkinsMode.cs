/*
 * Runs a skin-guessing round: it builds a shuffled list of hero skins for the bundle chosen in the
 * Controller, shows one skin image with three shuffled names, and scores each guess. Awake picks a
 * per-bundle save file and either builds a fresh list or restores index, list and tallies from it.
 * Progress is written back after each new question, each wrong guess and the win. A correct guess
 * waits two seconds, advances the index and shows the next skin or ends the mode, while a wrong
 * guess keeps the same skin and re-enables the buttons. An ad is offered every fourth question
 * unless the profile has ads disabled, and both in-progress and finished states can be shared as
 * images.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using SmartLocalization;

public class SkinsMode : MonoBehaviour {

	public List<Hero> myHeroes;
	public List<HeroSkin> mySkins;
	/// <summary>
	/// Position in mySkins of the skin on screen; reaching mySkins.Count means every skin has been
	/// answered correctly.
	/// </summary>
	public int mySkinsIndex;
	public int correctGuesses;
	public int incorrectGuesses;
	/// <summary>
	/// Set only when no save file exists for this bundle.
	/// </summary>
	public bool initialEnter;
	public bool modeComplete;
	public Image guessContent;
	public Color32 defaultColor;
	public Color32 correctColor;
	public Color32 incorrectColor;
	public Color32 buttonColor;
	/// <summary>
	/// The three answer buttons; button i shows guessOptions[i], so the id passed to GuessInput
	/// indexes both arrays.
	/// </summary>
	public Button[] options = new Button[3];
	public GameObject contentPanel;
	public GameObject numberPanel;
	public Text contentNumberText;
	public Text skinsModeText;
	public Text correctText;
	public Text incorrectText;
	public Text modeCompleteText;
	public Sprite victorySprite;
	 
	/// <summary>
	/// Questions shown since the last ad check. It isn't saved, so it starts at zero on each scene
	/// load.
	/// </summary>
	private int turnsToAd;
	private string skinProfilePath;
	/// <summary>
	/// Shuffled aliases of the current skin, rebuilt for every question.
	/// </summary>
	private string[] guessOptions;
	private string skinModeNumber;
	private Controller.Bundle modeType;
	private Button buttonPressed;
	 
	/// <summary>
	/// Save record written with BinaryFormatter, so it and the skins it holds must be serializable
	/// for saving to work.
	/// </summary>
	[Serializable]
	public class SkinProfile {
		public int index;
		public List<HeroSkin> skins;
		public int correct;
		public int incorrect;
	}
	 
	/// <summary>
	/// Order matters: GetProfilePath sets skinProfilePath and modeType, which CheckFirstTime needs
	/// to find the save file and build the skin list.
	/// </summary>
	private void Awake(){
		myHeroes = new List<Hero>();
		mySkins = new List<HeroSkin>();
		GetProfilePath();
		CheckFirstTime();
	}
	 
	/// <summary>
	/// Each bundle gets its own file, so progress in one bundle never overwrites another.
	/// </summary>
	private void GetProfilePath(){
		modeType = Controller.INSTANCE.currentMode;
		 
		switch(modeType){
		case Controller.Bundle.SkinsOne:
			skinProfilePath = "/skinsOnePath.dat";
			break;
		case Controller.Bundle.SkinsTwo:
			skinProfilePath = "/skinsTwoPath.dat";
			break;
		case Controller.Bundle.SkinsThree:
			skinProfilePath = "/skinsThreePath.dat";
			break;
		case Controller.Bundle.SkinsFour:
			skinProfilePath = "/skinsFourPath.dat";
			break;
		case Controller.Bundle.YOTR:
			skinProfilePath = "/skinsYOTR.dat";
			break;
		}
	}
	 
	/// <summary>
	/// Buttons are locked first so a second tap can't score twice while the result shows. Alias 0
	/// is always the right answer, but SetButtons shuffles the aliases onto the buttons. Example:
	/// aliases [A,B,C] shuffled to [C,A,B]; tapping id 1 picks A and counts as correct.
	/// </summary>
	public void GuessInput(int id){
		DisableGuesses();
		 
		string guess = guessOptions[id];
		 
		// Kept so the result colors, and a later reset, apply to the tapped button.
		buttonPressed = options[id];
		 
		if(guess.Equals(mySkins[mySkinsIndex].skinAlias[0])){
			CorrectGuess();
		}else{
			IncorrectGuess();
		}
	}
	 
	/// <summary>
	/// Buttons stay locked here; WaitWinning moves on after two seconds and ProvideContent unlocks
	/// them and saves the advanced index.
	/// </summary>
	private void CorrectGuess(){
		Controller.INSTANCE.GetComponent<AudioController>().PlaySound("correct");
		buttonPressed.GetComponent<Image>().color = correctColor;
		contentPanel.GetComponent<Image>().color = correctColor;
		numberPanel.GetComponent<Image>().color = correctColor;
		correctGuesses++;
		UpdateStats();
		StartCoroutine(WaitWinning());
	}
	 
	/// <summary>
	/// Called once per question. turnsToAd goes 0→1, 1→2 and 2→3 on the first three calls, so the
	/// fourth takes the else branch and resets. An ad is therefore tried on the 4th, 8th and later
	/// questions, and the counter resets even when ads are disabled.
	/// </summary>
	private void CheckForAd(){
		if(turnsToAd <= 2){
			turnsToAd++;
		}else{
			if(!Controller.INSTANCE.GetCurrentUserProfile().profileAdsDisabled){
				Controller.INSTANCE.GetComponent<AdsController>().ShowAd();
			}
			 
			turnsToAd = 0;
		}
	}
	 
	/// <summary>
	/// The index doesn't change, so the buttons are unlocked at once for another try on the same
	/// skin. The tally is saved now because ProvideContent won't run.
	/// </summary>
	private void IncorrectGuess(){
		Controller.INSTANCE.GetComponent<AudioController>().PlaySound("incorrect");
		contentPanel.GetComponent<Image>().color = incorrectColor;
		numberPanel.GetComponent<Image>().color = incorrectColor;
		buttonPressed.GetComponent<Image>().color = incorrectColor;
		incorrectGuesses++;
		UpdateStats();
		EnableGuesses();
		SaveSkinProfile();
		StartCoroutine(ResetColor(buttonPressed));
	}
	 
	/// <summary>
	/// Undoes the red only if nothing recolored in the meantime. If a correct guess or a new
	/// question painted the panels or button during the two seconds, their colors are left alone.
	/// </summary>
	private IEnumerator ResetColor(Button pressed){
		yield return new WaitForSeconds(2f);
		 
		if(contentPanel.GetComponent<Image>().color == incorrectColor && numberPanel.GetComponent<Image>().color == incorrectColor){
			contentPanel.GetComponent<Image>().color = defaultColor;
			numberPanel.GetComponent<Image>().color = defaultColor;
		}
		if(pressed.GetComponent<Image>().color == incorrectColor){
			pressed.GetComponent<Image>().color = buttonColor;
		}
	}
	 
	/// <summary>
	/// The delay keeps the green feedback on screen. Incrementing before CheckIfWon makes the last
	/// skin push the index to Count, which triggers WinMode.
	/// </summary>
	private IEnumerator WaitWinning(){
		yield return new WaitForSeconds(2f);
		 
		mySkinsIndex++;
		CheckIfWon();
	}
	 
	private void DisableGuesses(){
		for(int i = 0; i < options.Length; i++){
			options[i].interactable = false;
		}
	}
	 
	private void EnableGuesses(){
		for(int i = 0; i < options.Length; i++){
			options[i].interactable = true;
		}
	}
	 
	/// <summary>
	/// YOTR keeps only skins tagged with the Year of the Rooster event from all heroes; other
	/// bundles take every skin of their heroes. The list is shuffled once, so order differs between
	/// fresh starts but is then fixed by the save.
	/// </summary>
	private void ProcessSkins(){
		switch(modeType){
		case Controller.Bundle.YOTR:
			for(int i = 0; i < myHeroes.Count; i++){
				for(int j = 0; j < myHeroes[i].heroSkins.Count; j++){
					if(myHeroes[i].heroSkins[j].skinEvent == HeroSkin.Event.YearOfTheRooster){
						mySkins.Add(myHeroes[i].heroSkins[j]);
					}
				}
			}
			break;
		default:
			for(int i = 0; i < myHeroes.Count; i++){
				for(int j = 0; j < myHeroes[i].heroSkins.Count; j++){
					mySkins.Add(myHeroes[i].heroSkins[j]);
				}
			}
			break;
		}
		 
		ObjectShuffler.Shuffle(mySkins);
	}
	 
	/// <summary>
	/// Also runs on load, so a save whose index already equals the count reopens straight into the
	/// completed screen.
	/// </summary>
	private void CheckIfWon(){
		if(mySkinsIndex >= mySkins.Count){
			WinMode();
		}else{
			ProvideContent();
		}
	}
	 
	/// <summary>
	/// A save file means a round in progress or finished. Loading replaces the list instead of
	/// rebuilding it, so the saved shuffle order is kept and myHeroes stays empty.
	/// </summary>
	private void CheckFirstTime(){
		if(!File.Exists(Application.persistentDataPath + skinProfilePath)){
			initialEnter = true;
			SetupSkins();
		}else{
			LoadSkinProfile();
			CheckIfWon();
		}
		 
		// The title and the number used in the share text follow the current bundle; any other
		// value leaves both unchanged.
		switch(Controller.INSTANCE.currentMode){
		case Controller.Bundle.SkinsOne:
			skinsModeText.text = "Skins One";
			skinModeNumber = "1";
			break;
		case Controller.Bundle.SkinsTwo:
			skinsModeText.text = "Skins Two";
			skinModeNumber = "2";
			break;
		case Controller.Bundle.SkinsThree:
			skinsModeText.text = "Skins Three";
			skinModeNumber = "3";
			break;
		case Controller.Bundle.SkinsFour:
			skinsModeText.text = "Skins Four";
			skinModeNumber = "4";
			break;
		case Controller.Bundle.YOTR:
			skinsModeText.text = "YoTR";
			skinModeNumber = "YoTR";
			break;
		}
	}
	 
	/// <summary>
	/// Unity reports the Android back button as Escape, so back returns to the menu.
	/// </summary>
	private void LateUpdate(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.MENU);
		}
	}
	 
	/// <summary>
	/// Deleting the save and reloading the scene makes Awake find no file and build a fresh
	/// shuffled list; without a save file nothing happens.
	/// </summary>
	private void ResetMode(){	
		if(File.Exists(Application.persistentDataPath + skinProfilePath)){
			File.Delete(Application.persistentDataPath + skinProfilePath);
			Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.SKINS_MODE);
		}
	}
	 
	/// <summary>
	/// The reset runs only from the dialog callback, and only on a YES result.
	/// </summary>
	public void ConfirmResetMode(){
		string title = LanguageManager.Instance.GetTextValue("Heroes.wipeTitle");
		string message = LanguageManager.Instance.GetTextValue("Heroes.wipeComment");
		string confirm = LanguageManager.Instance.GetTextValue("Heroes.wipeConfirm");
		string deny = LanguageManager.Instance.GetTextValue("Heroes.wipeDeny");
		AndroidDialog dialog = AndroidDialog.Create(title, message, confirm, deny);
		dialog.ActionComplete += onConfirmWipe;
	}
	 
	public void BackToHome(){
		Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.MENU);
	}
	 
	private void onConfirmWipe(AndroidDialogResult result){
		switch(result) {
		case AndroidDialogResult.YES:
			ResetMode();
			break;
		} 
	}
	 
	/// <summary>
	/// While playing, this shares just the current skin: the sprite's region is copied from its
	/// texture into a new one, which requires the source texture to be readable. Once the mode is
	/// complete, it shares a full screenshot with the score instead.
	/// </summary>
	public void AttemptShare(){
		Controller.INSTANCE.GetComponent<AudioController>().PlaySound("button");
		if(!modeComplete){
			Sprite sprite = guessContent.sprite;
			Texture2D snapshot = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
			Color[] pixels = sprite.texture.GetPixels((int)sprite.textureRect.x, (int)sprite.textureRect.y, (int)sprite.textureRect.width, (int)sprite.textureRect.height);         
			snapshot.SetPixels(pixels);
			snapshot.Apply();
			string shareSubject = LanguageManager.Instance.GetTextValue("Skins.shareSubject");
			string shareComment = LanguageManager.Instance.GetTextValue("Skins.shareComment");
			AndroidSocialGate.StartShareIntent(shareSubject, shareComment, snapshot, string.Empty);		
		}else{
			StartCoroutine(TakeSnapshot(Screen.width, Screen.height));
		}
	}
	 
	/// <summary>
	/// Example message: with skinModeNumber "2", 10 correct and 3 wrong, the middle reads "2 W:
	/// 10/L: 3", between the two localized parts.
	/// </summary>
	public IEnumerator TakeSnapshot(int width, int height){
		string subject = LanguageManager.Instance.GetTextValue("Skins.modeCompleteSubject");
		 
		string message = LanguageManager.Instance.GetTextValue("Skins.modeCompleteCommentOne") + skinModeNumber + 
			" W: " + correctGuesses + "/L: " +  incorrectGuesses + 
				LanguageManager.Instance.GetTextValue("Skins.modeCompleteCommentTwo");
		 
		// Waiting for the end of the frame lets it render before ReadPixels reads the screen.
		yield return new WaitForEndOfFrame ();
		 
		// The rect at the origin with the screen size captures the whole screen; RGB24 leaves out
		// alpha.
		Texture2D texture= new Texture2D(width, height, TextureFormat.RGB24, true);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();
		 
		AndroidSocialGate.StartShareIntent(subject, message, texture, string.Empty);
	}
	 
	/// <summary>
	/// Hides the answer buttons and shows the victory sprite, and the number panel shows the total
	/// skin count. modeComplete isn't saved, but on reload CheckIfWon calls this again and sets it.
	/// </summary>
	private void WinMode(){
		Controller.INSTANCE.GetComponent<AudioController>().PlaySound("victory");
		modeComplete = true;
		DisableGuesses();
		modeCompleteText.text = LanguageManager.Instance.GetTextValue("Heroes.modeComplete");
		 
		for(int i = 0; i < options.Length; i++){
			options[i].gameObject.SetActive(false);
		}
		modeCompleteText.gameObject.SetActive(true);
		guessContent.sprite = victorySprite;
		contentPanel.GetComponent<Image>().color = correctColor;
		numberPanel.GetComponent<Image>().color = correctColor;
		contentNumberText.text = mySkins.Count.ToString();
		UpdateStats();
		SaveSkinProfile();
	}
	 
	/// <summary>
	/// Skins One to Four each take a fixed block of four heroes from HeroesDB (0–3, 4–7, 8–11,
	/// 12–15), so Skins Four needs at least 16 heroes. YOTR takes every hero and filters by event
	/// in ProcessSkins.
	/// </summary>
	private void SetupSkins(){
		switch(Controller.INSTANCE.currentMode){
		case Controller.Bundle.SkinsOne:
			for(int i = 0; i < 4; i++){
				myHeroes.Add(Controller.INSTANCE.GetComponent<HeroesDB>().heroes[i]);
			}
			break;
		case Controller.Bundle.SkinsTwo:
			for(int i = 4; i < 8; i++){
				myHeroes.Add(Controller.INSTANCE.GetComponent<HeroesDB>().heroes[i]);
			}
			break;
		case Controller.Bundle.SkinsThree:
			for(int i = 8; i < 12; i++){
				myHeroes.Add(Controller.INSTANCE.GetComponent<HeroesDB>().heroes[i]);
			}
			break;
		case Controller.Bundle.SkinsFour:
			for(int i = 12; i < 16; i++){
				myHeroes.Add(Controller.INSTANCE.GetComponent<HeroesDB>().heroes[i]);
			}
			break;
		case Controller.Bundle.YOTR:
			for(int i = 0; i < Controller.INSTANCE.GetComponent<HeroesDB>().heroes.Count; i++){
				myHeroes.Add(Controller.INSTANCE.GetComponent<HeroesDB>().heroes[i]);
			}
			break;
		}
		 
		mySkinsIndex = 0;
		ProcessSkins();
		ProvideContent();
	}
	 
	private void UpdateStats(){
		correctText.text = correctGuesses.ToString();
		incorrectText.text = incorrectGuesses.ToString();
	}
	 
	/// <summary>
	/// Needs mySkinsIndex below mySkins.Count, which CheckIfWon ensures. It resets button and panel
	/// colors, unlocks the buttons and loads the skin's sprite from the Controller's current asset
	/// bundle by its path. It then saves, so a restart resumes at this question.
	/// </summary>
	private void ProvideContent(){
		CheckForAd();
		for(int i = 0; i < options.Length; i++){
			options[i].GetComponent<Image>().color = buttonColor;
		}
		contentPanel.GetComponent<Image>().color = defaultColor;
		numberPanel.GetComponent<Image>().color = defaultColor;
		for(int i = 0; i < options.Length; i++){
			options[i].interactable = true;
		}
		guessContent.sprite = Controller.INSTANCE.currentAssetBundle.LoadAsset<Sprite>(mySkins[mySkinsIndex].skinPath);
		SetButtons();
		UpdateContentText();
		UpdateStats();
		SaveSkinProfile();
	}
	 
	/// <summary>
	/// Each skin needs at least three aliases. Only the first three are shown, and alias 0 is the
	/// answer GuessInput checks against.
	/// </summary>
	private void SetButtons(){
		guessOptions = new string[3];
		for(int i = 0; i < guessOptions.Length; i++){
			guessOptions[i] = mySkins[mySkinsIndex].skinAlias[i];
		}
		ObjectShuffler.Shuffle(guessOptions);
		 
		for(int i = 0; i < guessOptions.Length; i++){
			options[i].GetComponentInChildren<Text>().text = guessOptions[i];
		}
	}
	 
	private void UpdateContentText(){
		// Shown 1-based: index 0 displays "1".
		contentNumberText.text = (mySkinsIndex + 1).ToString();
	}
	 
	/// <summary>
	/// Restores the list in its saved order, so the index points at the same skin as before.
	/// </summary>
	private void LoadSkinProfile(){
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		using FileStream file = File.Open(Application.persistentDataPath + skinProfilePath, FileMode.Open);
		 
		SkinProfile profileData = (SkinProfile)binaryFormatter.Deserialize(file);
		file.Close();
		 
		mySkinsIndex = profileData.index;
		mySkins = profileData.skins;
		correctGuesses = profileData.correct;
		incorrectGuesses = profileData.incorrect;
	}
	 
	/// <summary>
	/// File.Create replaces any earlier save, so the file holds only the latest state.
	/// </summary>
	private void SaveSkinProfile(){
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + skinProfilePath);
		 
		SkinProfile profileData = new SkinProfile();
		profileData.index = mySkinsIndex;
		profileData.skins = mySkins;
		profileData.correct = correctGuesses;
		profileData.incorrect = incorrectGuesses;
		binaryFormatter.Serialize(file, profileData);
		file.Close();
	}
}
