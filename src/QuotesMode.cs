using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Guess-the-hero-from-a-quote mode. Each of the four quote bundles keeps its own save file, quote
/// order and win/loss counts.
/// </summary>
public class QuotesMode : MonoBehaviour {

    // Quotes Profiles
    [System.Serializable]
    public class QuotesProfile {
        /// <summary>
        /// Serialized with BinaryFormatter. Renaming or removing a field stops older saves from
        /// loading, and Quote must stay serializable.
        /// </summary>
        public int index;
        public List<Quote> quotes;
        public int correct;
        public int incorrect;
    }

    // Lists
    public List<Hero> myHeroes;
    public List<Quote> myQuotes;

    // Ints
    public int myQuotesIndex;
    public int correct;
    public int incorrect;

    // Bools
    public bool initialEnter;
    public bool modeComplete;

    // Text
	public Text quoteContent;

    // GameObjects
    public GameObject contentPanel;
    public Text contentNumberText;
    public Text quotesModeText; 
    public Text correctText;
    public Text incorrectText;

    // Colors
    public Color32 defaultColor;
    public Color32 correctColor;
    public Color32 incorrectColor;

    // Sprites
    public Sprite victorySprite;

    // Strings
    string quoteProfilePath;
    string quoteModeNumber;
    const string quotationMarks = "\"";

    // Enums
    public Controller.Bundle quotesMode;

    // Hero Variables
    Hero heroContext;
    Quote quoteContext;

    // Buttons
    public Button[] buttons;

    // MonoBehaviour Methods
    void Awake () {
        myQuotes = new List<Quote>();

        // Get the profile file path
        GetProfilePath();

        // Now check for the first time, which will either create the profile or load the previous one
        CheckFirstTime();
	}

    /// <summary>
    /// Must run before CheckFirstTime, which builds the save path from quoteProfilePath. Only the
    /// four quote bundles set a path.
    /// </summary>
    void GetProfilePath() {
        quotesMode = Controller.INSTANCE.currentMode;
        switch (quotesMode) {
            case Controller.Bundle.QuotesOne:
                quoteProfilePath = "/quotesOnePath.dat";
                break;
            case Controller.Bundle.QuotesTwo:
                quoteProfilePath = "/quotesTwoPath.dat";
                break;
            case Controller.Bundle.QuotesThree:
                quoteProfilePath = "/quotesThreePath.dat";
                break;
            case Controller.Bundle.QuotesFour:
                quoteProfilePath = "/quotesFourPath.dat";
                break;
        }
    }

    // Ad Methods
    int turnsToAd;
    /// <summary>
    /// Shows an ad on every fourth call. The counter restarts at 0 on each scene load.
    /// </summary>
    void CheckForAd() {
        if (turnsToAd > 2) {
            if (Controller.INSTANCE.GetCurrentUserProfile().profileAdsDisabled == false) {
                Controller.INSTANCE.GetComponent<AdsController>().ShowAd();
            }
            turnsToAd = 0;
        } else {
            turnsToAd++;
        }
    }

    void CheckFirstTime() {
        // Grab our hero list
        myHeroes = Controller.INSTANCE.GetComponent<HeroesDB>().heroes;

        // ProvideContent saves a fresh profile at once. A loaded profile resumes, or shows the
        // victory screen if all quotes were already answered.
        if (File.Exists(Application.persistentDataPath + quoteProfilePath) == false) {
            // Setup all Quotes
            initialEnter = true;
            SetupQuotes();
        } else {
            LoadQuoteProfile();
            CheckIfWon();
        }

        // Runs after the content is loaded. quoteModeNumber is only read later, in the
        // completed-mode share message.
        switch (Controller.INSTANCE.currentMode) {
            case Controller.Bundle.QuotesOne:
                quotesModeText.text = "Quotes One";
                quoteModeNumber = "1";
                break;
            case Controller.Bundle.QuotesTwo:
                quotesModeText.text = "Quotes Two";
                quoteModeNumber = "2";
                break;
            case Controller.Bundle.QuotesThree:
                quotesModeText.text = "Quotes Three";
                quoteModeNumber = "3";
                break;
            case Controller.Bundle.QuotesFour:
                quotesModeText.text = "Quotes Four";
                quoteModeNumber = "4";
                break;
        }
    }

    void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Controller.INSTANCE.MoveToScene((int) Controller.SceneCode.MENU);
        }
    }

    void SetupQuotes() {
        // Get the type of mode we are playing, this will populate the quote list with quotes from
        // the current hero list
        int number = 0;
        switch (quotesMode) {
            case Controller.Bundle.QuotesOne:
                number = 0;
                break;
            case Controller.Bundle.QuotesTwo:
                number = 1;
                break;
            case Controller.Bundle.QuotesThree:
                number = 2;
                break;
            case Controller.Bundle.QuotesFour:
                number = 3;
                break;
        }
        
        // Populate the quote list
        for (int i = 0; i < myHeroes.Count; i++) {
            // number picks the same quote slot from every hero, e.g. QuotesThree takes
            // heroQuotes[2]. Every hero therefore needs at least number + 1 quotes.
            myQuotes.Add(myHeroes[i].heroQuotes[number]);
        }

        // Set the quote index to 0
        myQuotesIndex = 0;
        
        // Shuffle the quote list
        ObjectShuffler.Shuffle(myQuotes);

        // Start the quotes mode!
        ProvideContent();
    }

    // This will wipe the users current quotes mode save file
    void ResetMode() {
        // After the delete, reloading the scene builds a new shuffled list and starts the counts
        // from zero. Nothing happens if there is no save.
        if (File.Exists(Application.persistentDataPath + quoteProfilePath)) {
            File.Delete(Application.persistentDataPath + quoteProfilePath);
            // Move to quotes mode
            Controller.INSTANCE.MoveToScene((int) Controller.SceneCode.QUOTES_MODE);
        }
    }

    public void ConfirmResetMode() {
        string dialogTitle = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.wipeTitle");
        string dialogComment = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.wipeComment");
        string confirmButton = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.wipeConfirm");
        string denyButton = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.wipeDeny");
        AndroidDialog popup = AndroidDialog.Create(dialogTitle, dialogComment, confirmButton, denyButton);
        popup.ActionComplete += onConfirmWipe; 
    }

    void onConfirmWipe(AndroidDialogResult result) {
        switch (result) {
            case AndroidDialogResult.YES:
                ResetMode();
                break;
            case AndroidDialogResult.NO:
                break;
        }
    }

    // Button to return back to Main Menu
    public void BackToHome() {
        Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.MENU);
    }

    // Attempt a guess -> passes in a hero id which relates to the index in the list
    public void ButtonClicked(int heroID) {
        // Buttons are turned off first so repeated taps cannot score twice. A wrong guess turns
        // them back on at once, and a correct one leaves them off until the next quote is
        // provided.
        DisableGuesses();

        // Check to see if the passed in heroID is equal to the heroID of the current quote
        if (myQuotes[myQuotesIndex].heroID == heroID) {
            // Guessed correctly!
            CorrectGuess();
        } else {
            // Incorrect!
            IncorrectGuess();
        }
    }

    IEnumerator WaitWinning() {
        yield return new WaitForSeconds(2.0f);

        // Increase our index
        myQuotesIndex++;
        // ProvideContent does not reset the panel colour, so it is cleared here; WinMode sets its
        // own colour afterwards.
        contentPanel.GetComponent<Image>().color = defaultColor;
        CheckIfWon();
    }

    void CheckIfWon() {
        // An index at or past the count means every quote has been answered.
        if (myQuotesIndex >= myQuotes.Count) {
            WinMode();
        } else {
            ProvideContent();
        }
    }

    void WinMode() {
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("victory");
        modeComplete = true;
        DisableGuesses();
        quoteContent.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.modeComplete");
        contentPanel.GetComponent<Image>().color = correctColor;
        // Shows the total rather than index + 1, because the index now equals the count.
        contentNumberText.text = "" + myQuotes.Count;
        UpdateStats();
        SaveQuoteProfile();
    }

    IEnumerator ResetColor() {
        // Wait 2 seconds
        yield return new WaitForSeconds(2.0f);

        // If the panels are still incorrect color
        if (contentPanel.GetComponent<Image>().color == incorrectColor) {
            // Switch the panels back to their default colors
            contentPanel.GetComponent<Image>().color = defaultColor;
        }
    }

    void IncorrectGuess() {
        // Play the incorrect sound
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("incorrect");

        // Set the panels to the incorrect color
        contentPanel.GetComponent<Image>().color = incorrectColor;

        // Increase the incorrect counter
        incorrect ++;

        // Update the stats
        UpdateStats();

        // Enable the guess buttons
        EnableGuesses();
        // Saved here so the incorrect count persists. A correct count is saved once the next quote
        // is provided or WinMode runs.
        SaveQuoteProfile();

        StartCoroutine(ResetColor());
    }

    void CorrectGuess() {
        // Play the correct sound
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("correct");

        // Switch the panels to be the correct color
        contentPanel.GetComponent<Image>().color = correctColor;

        // Increase the correct counter
        correct ++;

        // Update the stats
        UpdateStats();

        StartCoroutine(WaitWinning());
    }

    // Public Methods
    public void AttemptShare() {
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("button");
        if (modeComplete) {
            StartCoroutine(TakeSnapshotWon(Screen.width, Screen.height));
        } else {
            StartCoroutine(TakeSnapshot(Screen.width, Screen.height));
        }
    }

	// Sharing Methods
    public IEnumerator TakeSnapshotWon(int width, int height) {

        string subject = SmartLocalization.LanguageManager.Instance.GetTextValue("Skins.modeCompleteSubject");
        // Combines the mode number and the counts: mode 2 with 15 right and 3 wrong puts "2 W:
        // 15/L: 3" between the two localized parts.
        string message = SmartLocalization.LanguageManager.Instance.GetTextValue("Quotes.modeCompleteCommentOne") + quoteModeNumber + " W: " + correct + "/L: " + incorrect + SmartLocalization.LanguageManager.Instance.GetTextValue("Skins.modeCompleteCommentTwo");

        // ReadPixels copies from the current render target, so waiting for the end of the frame
        // captures the fully rendered screen.
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, true);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();

        AndroidSocialGate.StartShareIntent(subject, message, texture, string.Empty);
    }
    
    public IEnumerator TakeSnapshot(int width, int height) {

        string subject = SmartLocalization.LanguageManager.Instance.GetTextValue("Skins.shareSubject");
        string message = SmartLocalization.LanguageManager.Instance.GetTextValue("Quotes.shareComment");

        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, true);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();

        AndroidSocialGate.StartShareIntent(subject, message, texture, string.Empty);
    }

    // This will disable all of the hero guess buttons
    void DisableGuesses() {
        for (int i = 0; i < buttons.Length; i ++) {
            if (buttons[i].interactable == true) {
                buttons[i].interactable = false;
            }
        }
    }

    // This will enable all of the hero guess buttons
    void EnableGuesses() {
        for (int i = 0; i < buttons.Length; i ++) {
            if (buttons[i].interactable == false) {
                buttons[i].interactable = true;
            }
        }
    }

    void UpdateStats() {
        correctText.text = correct.ToString();
        incorrectText.text = incorrect.ToString();
    }

    // This will update our content text
    void UpdateContentText() {
        // The index is zero-based and the label is one-based, so index 0 shows "1".
        contentNumberText.text = "" + (myQuotesIndex + 1);
    }

    // Provide Content in timeframe
    void ProvideContent() {
        EnableGuesses();

        CheckForAd();

        // Get the hero for this quote
        heroContext = Controller.INSTANCE.GetComponent<HeroesDB>().GetHeroByID(myQuotes[myQuotesIndex].heroID);
        quoteContext = myQuotes[myQuotesIndex];

        quoteContent.text = quotationMarks + myQuotes[myQuotesIndex].quoteName + quotationMarks;
        UpdateContentText();
        UpdateStats();
        // Saved once per quote shown, keeping the index and counters in step on disk.
        SaveQuoteProfile();
    }

    // Load and Save Profile Methods
    void LoadQuoteProfile() {
        BinaryFormatter bf = new BinaryFormatter();
        using FileStream file = File.Open(Application.persistentDataPath + quoteProfilePath, FileMode.Open);
        QuotesProfile quotesProfile = (QuotesProfile)bf.Deserialize(file);
        file.Close();

        // Set the saved variables
        myQuotesIndex = quotesProfile.index;
        // The counters are restored along with the list, so UpdateStats in ProvideContent shows
        // the saved totals.
        myQuotes = quotesProfile.quotes;
        correct = quotesProfile.correct;
        incorrect = quotesProfile.incorrect;
    }

    void SaveQuoteProfile() {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + quoteProfilePath);

        QuotesProfile quotesProfile = new QuotesProfile();
        quotesProfile.index = myQuotesIndex;
        quotesProfile.quotes = myQuotes;
        quotesProfile.correct = correct;
        quotesProfile.incorrect = incorrect;

        bf.Serialize(file, quotesProfile);
        file.Close();
    }
}
