// The scene builders: each makes a scene's objects with the fields their inspector would hold,
// and wires the buttons as the scenes do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each public builder runs inside Engine.Load while Engine.building is set, so every field and
/// listener below is in place before any Awake or Start of the scene's behaviours runs. Awake then
/// reaches only active roots and their active children.
/// </summary>
public static class Scenes {

	/// <summary>
	/// 255/255 gives exactly 1, so White converts to a Color equal to Color.white, and Engine.Look
	/// prints no color for an image left at it.
	/// </summary>
	static readonly Color32 White = new Color32(255, 255, 255, 255);
	static readonly Color32 Green = new Color32(46, 204, 64, 255);
	static readonly Color32 Red = new Color32(255, 65, 54, 255);
	static readonly Color32 Grey = new Color32(221, 221, 221, 255);

	static T Data<T>(string file) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)),
		new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } });

	/// <summary>
	/// The component takes the object's name. A null parent makes a scene root, which Load destroys
	/// at the next scene change unless it is kept.
	/// </summary>
	static T Add<T>(string name, Transform parent) where T : Component, new() => new GameObject(name, parent).AddComponent<T>();

	static Text Label(string name, Transform parent, string text = "") {
		Text label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	static Image Panel(string name, Transform parent) => Add<Image>(name, parent);

	/// <summary>A button with its image, wired to onClick, and a label that TextedUI fills from key.</summary>
	static Button Btn(string name, Transform parent, UnityAction onClick, string key = null) {
		// The Button shares the Image's object, so look lists both on one path. onClick may be
		// null where the handler is a behaviour added to the button afterwards and wired by the
		// caller.
		Button button = Panel(name, parent).gameObject.AddComponent<Button>();
		if (onClick != null) button.onClick.AddListener(onClick);
		// The label is a child named Text, so its path is the button's path plus /Text.
		if (key != null) Label("Text", button.transform).gameObject.AddComponent<TextedUI>().key = key;
		return button;
	}

	/// <summary>
	/// A named clip is all that is used here: AudioSource.PlayOneShot prints only the clip's name.
	/// </summary>
	static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>
	/// Every component sits on the one Controller object except the reachability verifier, which
	/// gets its own root. The databases are filled from JSON before any Awake, because Awake waits
	/// until the builder returns.
	/// </summary>
	public static void ControllerScene() {
		new GameObject("Verifier").AddComponent<InternetReachabilityVerifier>();
		var go = new GameObject("Controller");
		go.AddComponent<Controller>();
		AudioController audio = go.AddComponent<AudioController>();
		audio.buttonSound = Clip("button");
		audio.correctSound = Clip("correct");
		audio.incorrectSound = Clip("incorrect");
		audio.victorySound = Clip("victory");
		go.AddComponent<AudioSource>();
		go.AddComponent<ABDB>().assetBundles = Data<List<ABHolder>>("bundles.json");
		go.AddComponent<HeroesDB>().heroes = Data<List<Hero>>("heroes.json");
		go.AddComponent<AvatarsDB>().avatars = Data<List<Avatars>>("avatars.json");
		go.AddComponent<UserProfile>();
		go.AddComponent<InAppBilling>();
		go.AddComponent<AdsController>();
	}

	public static void ProfileScene() {
		ProfileCreationUI ui = Add<ProfileCreationUI>("Profile", null);
		Transform root = ui.transform;
		Label("Title", root).gameObject.AddComponent<TextedUI>().key = "Profile.title";
		ui.profileName = Add<InputField>("Name", root);
		ui.profileAvatarPanel = new GameObject("Avatars", root);
		// The object is marked as an asset before its components are added. It is never awoken,
		// and never shown by look or found by click. Instantiate copies it into unmarked objects,
		// which do get Awake.
		ui.profileAvatarPrefab = Engine.Asset(new GameObject("Avatar"));
		ui.profileAvatarPrefab.AddComponent<Image>();
		ui.profileAvatarPrefab.AddComponent<Button>();
		ui.profileAvatarPrefab.AddComponent<AvatarUI>();
		ui.profileCreateButton = Btn("Create", root, ui.CreateProfile);
		// The create button gets its label here, with LocalizedText rather than TextedUI, since no
		// key was passed to Btn.
		Label("Text", ui.profileCreateButton.transform).gameObject.AddComponent<LocalizedText>().localizedKey = "Profile.create";
	}

	public static void MenuScene() {
		MenuUI menu = Add<MenuUI>("Menu", null);
		Transform root = menu.transform;
		menu.profileImage = Panel("Avatar", root);
		menu.profileNameText = Label("Name", root);
		// Btn gets no listener because the AudioUI whose method handles the click exists only
		// after Btn returns; the next line wires it. The Info, RemoveAds and Modes buttons follow
		// the same pattern.
		AudioUI audio = Btn("Audio", root, null).gameObject.AddComponent<AudioUI>();
		audio.GetComponent<Button>().onClick.AddListener(audio.ButtonClicked);
		audio.mute = Sprite.Blank("mute");
		audio.unmute = Sprite.Blank("unmute");
		audio.image = audio.GetComponent<Image>();
		// The mute sprite is shown first.
		audio.image.sprite = audio.mute;
		InfoButtonUI info = Btn("Info", root, null).gameObject.AddComponent<InfoButtonUI>();
		info.GetComponent<Button>().onClick.AddListener(info.ClickButton);
		DisableAdsUI ads = Btn("RemoveAds", root, null, "Menu.removeAds").gameObject.AddComponent<DisableAdsUI>();
		ads.GetComponent<Button>().onClick.AddListener(ads.ButtonClicked);
		Button wipe = Btn("Wipe", root, menu.WipeProfile);
		Label("Text", wipe.transform).gameObject.AddComponent<LocalizedText>().localizedKey = "Menu.wipe";

		ModeListed modes = Btn("Modes", root, null, "Menu.modes").gameObject.AddComponent<ModeListed>();
		modes.GetComponent<Button>().onClick.AddListener(modes.ToggleModes);
		// Finds the Text child that Btn added for the Menu.modes key. The search starts at the
		// button itself, which has no Text.
		modes.modeText = modes.GetComponentInChildren<Text>();
		ModeChoicesUI list = Add<ModeChoicesUI>("ModeList", root);
		modes.modeScroller = list.gameObject;
		// The list is inactive at load, so Load does not awaken it or its buttons. They get Awake
		// when SetActive(true) runs after the build.
		list.gameObject.SetActive(false);
		Btn("Close", list.transform, modes.ToggleModes, "Menu.close");
		// One button per Controller.Bundle value, named by the value, so each path is
		// Menu/ModeList/<name>. Each button gets its own empty ABHolder.
		foreach (Controller.Bundle bundle in Enum.GetValues<Controller.Bundle>()) {
			ModeButtonUI mode = Btn(bundle.ToString(), list.transform, null).gameObject.AddComponent<ModeButtonUI>();
			mode.GetComponent<Button>().onClick.AddListener(mode.EnterMode);
			mode.modeType = bundle;
			mode.ABH = new ABHolder();
			mode.myImage = mode.GetComponent<Image>();
			mode.progressText = Label("Progress", mode.transform);
			mode.downloadText = Label("Download", mode.transform, bundle.ToString());
		}
	}

	/// <summary>Share, Reset and Home, which every mode has.</summary>
	static void ModeButtons(Transform root, UnityAction share, UnityAction reset, UnityAction home) {
		// The paths end in Share, Reset and Home under the mode's root, for example Heroes/Share.
		Btn("Share", root, share, "All.share");
		Btn("Reset", root, reset, "All.reset");
		Btn("Home", root, home, "All.home");
	}

	public static void HeroesScene() {
		HeroesMode mode = Add<HeroesMode>("Heroes", null);
		Transform root = mode.transform;
		(mode.defaultColor, mode.correctColor, mode.incorrectColor) = (White, Green, Red);
		mode.contentPanel = Panel("ContentPanel", root).gameObject;
		mode.shownImage = Panel("Shown", mode.contentPanel.transform);
		// The Hidden image is both hiddenImage and guessContent: one Image held in two fields.
		mode.hiddenImage = mode.guessContent = Panel("Hidden", mode.contentPanel.transform);
		mode.numberPanel = Panel("NumberPanel", root).gameObject;
		mode.contentNumberText = Label("Number", mode.numberPanel.transform);
		mode.inputField = Add<InputField>("Input", root);
		mode.guessButton = Btn("Guess", root, mode.AttemptGuess, "Heroes.guess");
		mode.victorySprite = Sprite.Blank("victory");
		ModeButtons(root, mode.AttemptShare, mode.ConfirmResetMode, mode.BackToHome);
	}

	public static void SkinsScene() {
		SkinsMode mode = Add<SkinsMode>("Skins", null);
		Transform root = mode.transform;
		(mode.defaultColor, mode.correctColor, mode.incorrectColor, mode.buttonColor) = (White, Green, Red, Grey);
		mode.skinsModeText = Label("Title", root);
		mode.contentPanel = Panel("ContentPanel", root).gameObject;
		mode.guessContent = Panel("Picture", mode.contentPanel.transform);
		mode.numberPanel = Panel("NumberPanel", root).gameObject;
		mode.contentNumberText = Label("Number", mode.numberPanel.transform);
		// option copies i so each lambda keeps its own index, 0, 1 or 2; a lambda capturing i
		// would see 3 after the loop. mode.options must already have at least three slots.
		for (int i = 0; i < 3; i++) {
			int option = i;
			mode.options[i] = Btn("Option" + i, root, () => mode.GuessInput(option));
			Label("Text", mode.options[i].transform);
		}
		mode.correctText = Label("Correct", root);
		mode.incorrectText = Label("Incorrect", root);
		mode.modeCompleteText = Label("Complete", root);
		// Complete starts hidden. With building set, SetActive(false) awakens nothing.
		mode.modeCompleteText.gameObject.SetActive(false);
		mode.victorySprite = Sprite.Blank("victory");
		ModeButtons(root, mode.AttemptShare, mode.ConfirmResetMode, mode.BackToHome);
	}

	public static void QuotesScene() {
		QuotesMode mode = Add<QuotesMode>("Quotes", null);
		Transform root = mode.transform;
		(mode.defaultColor, mode.correctColor, mode.incorrectColor) = (White, Green, Red);
		mode.quotesModeText = Label("Title", root);
		mode.contentPanel = Panel("ContentPanel", root).gameObject;
		mode.quoteContent = Label("Quote", mode.contentPanel.transform);
		mode.contentNumberText = Label("Number", root);
		mode.correctText = Label("Correct", root);
		mode.incorrectText = Label("Incorrect", root);
		var heroes = new GameObject("Heroes", root);
		var buttons = new List<Button>();
		// Controller.INSTANCE must already be set when this builder runs, so the Controller scene
		// has to be loaded first. Buttons follow heroes.json order; two heroes with the same name
		// get the paths Quotes/Heroes/<name>[0] and [1].
		foreach (Hero hero in Controller.INSTANCE.GetComponent<HeroesDB>().heroes) {
			Button button = Btn(hero.heroName, heroes.transform, null);
			HeroGuessUI guess = button.gameObject.AddComponent<HeroGuessUI>();
			(guess.heroID, guess.qM) = (hero.heroID, mode);
			Label("Text", button.transform, hero.heroName);
			buttons.Add(button);
		}
		mode.buttons = buttons.ToArray();
		mode.victorySprite = Sprite.Blank("victory");
		ModeButtons(root, mode.AttemptShare, mode.ConfirmResetMode, mode.BackToHome);
	}
}
