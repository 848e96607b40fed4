using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Guess-the-hero mode: heroes are shown one at a time in a shuffled order that is saved to disk,
/// so progress survives leaving the scene.
/// </summary>
public class HeroesMode : MonoBehaviour {

    // Hero Profiles
    [System.Serializable]
    public class HeroProfile {
        /// <summary>
        /// Serialized with BinaryFormatter. Renaming or removing a field stops older save files
        /// from loading, and Hero must stay serializable.
        /// </summary>
        public int index;
        public List<Hero> heroes;
    }

    // Lists
    public List<Hero> myHeroes;

    // Ints
    public int myHeroesIndex;

    // Bools
    public bool initialEnter;
    public bool modeComplete;

    // Images
    public Image guessContent;

    // Colors
    public Color32 defaultColor;
    public Color32 correctColor;
    public Color32 incorrectColor;

    // GameObjects
    public GameObject contentPanel;
    public GameObject numberPanel;

    // Images
	public Image hiddenImage;
    public Image shownImage;

    // InputFields
    public InputField inputField;

    // Buttons
    public Button guessButton;

    // Text
    public Text contentNumberText;

    // Sprites
    public Sprite victorySprite;

    // Strings
    public const string HERO_PROFILE_PATH  = "/heroProfile.dat";

    // MonoBehaviour Methods
    void Awake () {
        // Starts empty so the list is not null before setup or load replaces it.
        myHeroes = new List<Hero>();

        // Check if first time
        CheckFirstTime();
	}

	// Private Methods
    void CheckFirstTime() {
        // With no save file, a fresh order is shuffled and ProvideContent saves it at once.
        // Otherwise the saved order and index resume, and the victory screen shows straight away
        // if every hero was already guessed.
        if (File.Exists(Application.persistentDataPath + HERO_PROFILE_PATH) == false) {
            initialEnter = true;
            SetupHeroes();
        } else {
            LoadHeroProfile();
            CheckIfWon();
        }
    }

    // Public Methods
    public void AttemptShare() {
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("button");
        if (modeComplete == false) {
            // Shares the image at path 1 of the current hero, the same one the fill overlay hides.
            Texture2D snapshot = Controller.INSTANCE.currentAssetBundle.LoadAsset<Texture2D>(myHeroes[myHeroesIndex].GetHeroPath(1));
            string subject = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.shareSubject");
            string message = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.shareComment");
            AndroidSocialGate.StartShareIntent(subject, message, snapshot, string.Empty);
        } else {
            Texture2D snapshot = victorySprite.texture;
            string subject = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.victorySubject");
            string message = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.victoryComment");
            AndroidSocialGate.StartShareIntent(subject, message, snapshot, string.Empty);
        }
    }

    // Ad Methods
    int turnsToAd;
    /// <summary>
    /// Shows an ad on every fourth call: calls one to three raise the counter to 3, and the fourth
    /// resets it. The counter is not saved, so it restarts at 0 on each scene load.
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

    /// <summary>
    /// Resets the panels and the fill overlay for the current hero, then saves. The profile is
    /// therefore written once per hero shown, not once per guess.
    /// </summary>
    void ProvideContent() {
        CheckForAd();
        contentPanel.GetComponent<Image>().color = defaultColor;
        numberPanel.GetComponent<Image>().color = defaultColor;

        inputField.interactable = true;
        guessButton.interactable = true;
        hiddenImage.fillAmount = 1.0f;
        UpdateContentText();
        SetHiddenContent();
        SetShownContent();
        inputField.text = string.Empty;
        SaveHeroProfile();
    }

    void SetHiddenContent() {
        hiddenImage.sprite = Controller.INSTANCE.currentAssetBundle.LoadAsset<Sprite>(myHeroes[myHeroesIndex].GetHeroPath(1));
    }

    void SetShownContent() {
        shownImage.sprite = Controller.INSTANCE.currentAssetBundle.LoadAsset<Sprite>(myHeroes[myHeroesIndex].GetHeroPath(0));
    }

    void UpdateContentText() {
        // The index is zero-based and the label is one-based, so index 0 shows "1".
        contentNumberText.text = "" + (myHeroesIndex + 1);
    }

    void SetupHeroes() {
        myHeroesIndex = 0;
        // Copies the database list so that shuffling does not reorder the database.
        myHeroes = new List<Hero>(Controller.INSTANCE.GetComponent<HeroesDB>().heroes);
        ObjectShuffler.Shuffle(myHeroes);
        ProvideContent();
    }

    public void AttemptGuess() {
        // Disable the inputfield and guess button
        guessButton.interactable = false;
        inputField.interactable = false;

        // Get the hero at the current index
        Hero guessHero = myHeroes[myHeroesIndex];

        // Get the guessed string
        string guessedString = inputField.text.ToLower();

        // Check if the guessed string is not empty
        if (guessedString.Length > 0) {
            // Input is lower-cased but not trimmed, so aliases must be stored in lower case, and a
            // trailing space makes a guess not match.
            bool isGuessCorrect = false;

            // Loop through the hero's alias list
            for (int i = 0; i < guessHero.heroAlias.Count; i++) {
                // If the guessed string is equal to the alias, it's correct
                if (guessedString.Equals(guessHero.heroAlias[i])) {
                    isGuessCorrect = true;
                    break;
                }
            }

            // Check if the guess is correct
            if (isGuessCorrect) {
                CorrectGuess();
            } else {
                IncorrectGuess();
            }
        } else {
            // Empty input only re-enables the controls: no sound, no colour change and no ad turn.
            inputField.text = string.Empty;
            guessButton.interactable = true;
            inputField.interactable = true;
        }
    }

    void CorrectGuess() {
        // Play the correct sound
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("correct");
        
        // Fill in the inputfield with the hero's name
        inputField.text = myHeroes[myHeroesIndex].heroName;
        
        // Set the panels to the correct color
        contentPanel.GetComponent<Image>().color = correctColor;
        numberPanel.GetComponent<Image>().color = correctColor;

        // Controls stay disabled after a correct guess until the next ProvideContent re-enables
        // them. The 3 second wait outlasts the reveal of about one second.
        StartCoroutine(WaitWinning());
        StartCoroutine(RemoveFill());
    }

    IEnumerator WaitWinning() {
        // Wait 3 seconds
        yield return new WaitForSeconds(3.0f);

        // Increase our index
        myHeroesIndex ++;

        // Check if we won
        CheckIfWon();
    }

    /// <summary>
    /// Lowers the overlay fill by 0.1 every 0.1 seconds, so a full overlay clears in about ten
    /// steps. It stops once the fill is no longer above zero.
    /// </summary>
    IEnumerator RemoveFill() {
        // Change this to adjust the reveal speed
        float waitSeconds = 0.1f;
        
        // Wait for the specified time
        yield return new WaitForSeconds(waitSeconds);
        if (hiddenImage.fillAmount > 0) {
            hiddenImage.fillAmount -= 0.1f;
            StartCoroutine(RemoveFill());
        }
    }

    void WinMode() {
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("victory");
        modeComplete = true;

        inputField.interactable = false;
        guessButton.interactable = false;
        inputField.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Heroes.modeComplete");
        hiddenImage.sprite = victorySprite;
        shownImage.sprite = victorySprite;
        contentPanel.GetComponent<Image>().color = correctColor;
        numberPanel.GetComponent<Image>().color = correctColor;
        // Shows the total rather than index + 1, because the index now equals the count.
        contentNumberText.text = "" + myHeroes.Count;
        // Saving with the index equal to the count makes the next load go straight to WinMode.
        SaveHeroProfile();
    }

    void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Controller.INSTANCE.MoveToScene((int) Controller.SceneCode.MENU);
        }
    }

    void ResetMode() {
        // After the delete, reloading the scene makes Awake find no file and build a new shuffled
        // order. Nothing happens if there is no save.
        if (File.Exists(Application.persistentDataPath + HERO_PROFILE_PATH)) {
            File.Delete(Application.persistentDataPath + HERO_PROFILE_PATH);
            Controller.INSTANCE.MoveToScene((int) Controller.SceneCode.HEROES_MODE);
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
            // Only YES wipes the save; any other result leaves it as it is.
            case AndroidDialogResult.YES:
                ResetMode();
                break;
        }
    }

    void CheckIfWon() {
        // An index at or past the count means every hero has been guessed.
        if (myHeroesIndex >= myHeroes.Count) {
            WinMode();
        } else {
            ProvideContent();
        }
    }


    // Button to return back to Main Menu
    public void BackToHome() {
        Controller.INSTANCE.MoveToScene((int)Controller.SceneCode.MENU);
    }

    void IncorrectGuess() {
        // Play the incorrect sound
        Controller.INSTANCE.GetComponent<AudioController>().PlaySound("incorrect");

        // Set the panels to the incorrect color
        contentPanel.GetComponent<Image>().color = incorrectColor;
        numberPanel.GetComponent<Image>().color = incorrectColor;

        // Clear the inputfield
        inputField.text = string.Empty;

        // Enable the inputfield and guess button
        inputField.interactable = true;
        guessButton.interactable = true;

        StartCoroutine(ResetColor());
    }

    IEnumerator ResetColor() {
        // Wait 2 seconds
        yield return new WaitForSeconds(2.0f);

        // If the panels are still incorrect color
        bool panelColoursAreEqual = (contentPanel.GetComponent<Image>().color == incorrectColor) && (numberPanel.GetComponent<Image>().color == incorrectColor);
        // Only restores the default if nothing recoloured the panels during the wait, such as a
        // correct guess.
        if (panelColoursAreEqual) {
            // Switch the panels back to their default colors
            contentPanel.GetComponent<Image>().color = defaultColor;
            numberPanel.GetComponent<Image>().color = defaultColor;
        }
    }

    // We check if there's an update for Heroes Mode (If a user is playing after an update pushes new Heroes)
    public void CheckForUpdate() {
        // Check if the user has less heroes than the current Heroes DB
        Debug.Log(Controller.INSTANCE.GetComponent<HeroesDB>().heroes.Count);
        if (myHeroes.Count < Controller.INSTANCE.GetComponent<HeroesDB>().heroes.Count) {
            // Find how many hero ids we need to get
            int newHeroesAmount = Controller.INSTANCE.GetComponent<HeroesDB>().heroes.Count - myHeroes.Count;
            List<int> newHeroesIDs = new List<int>();

            // Add the ids we need
            for (int i = 0; i < newHeroesAmount; i++) {
                // This equals myHeroes.Count + i. With 10 saved and 12 in the database, entries 10
                // and 11 are appended after the shuffled part, in database order.
                newHeroesIDs.Add((myHeroes.Count - 1) + (i + 1));
            }

            // Add the new heroes to the hero list
            for (int i = 0; i < newHeroesIDs.Count; i++) {
                myHeroes.Add(Controller.INSTANCE.GetComponent<HeroesDB>().heroes[newHeroesIDs[i]]);
            }
        }
    }

    void LoadHeroProfile() {
        BinaryFormatter bf = new BinaryFormatter();
        using FileStream file = File.Open(Application.persistentDataPath + HERO_PROFILE_PATH, FileMode.Open);
        HeroProfile heroProfile = (HeroProfile)bf.Deserialize(file);
        file.Close();

        // Set the saved variables
        myHeroesIndex = heroProfile.index;
        // If a finished profile's list grows here, its index falls below the count again, so
        // CheckIfWon shows the new heroes instead of the victory screen.
        myHeroes = heroProfile.heroes;
        // Check for any new heroes
        CheckForUpdate();
    }

    void SaveHeroProfile() {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create overwrites the previous save.
        FileStream file = File.Create(Application.persistentDataPath + HERO_PROFILE_PATH);

        HeroProfile heroProfile = new HeroProfile();
        heroProfile.index = myHeroesIndex;
        heroProfile.heroes = myHeroes;

        bf.Serialize(file, heroProfile);
        file.Close();
    }
}
