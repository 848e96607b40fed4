/*
 * Checks the skins modes: a round shows a skin picture and three name buttons, and the right name
 * is found by matching the picture to a hero skin. Each pack saves its own SkinProfile file. Its
 * skins come from its own heroes or event, whichever mode was played before.
 */
using System.Linq;
using Xunit;

public class SkinsTests : GameTest {

	[Fact]
	public void TheRightNameCountsAndMovesOnAWrongOneTurnsItsButtonRedAndKeepsThePicture() {
		EnterPack("SkinsOne");
		string picture = Picture("Skins/ContentPanel/Picture");
		HeroSkin skin = Heroes.SelectMany(h => h.heroSkins).First(s => s.skinPath == picture);
		string[] options = Enumerable.Range(0, 3).Select(i => Text("Skins/Option" + i + "/Text")).ToArray();
		// The options are the skin's first three aliases in any order, and one of them is the
		// skin's name.
		Assert.Equal(skin.skinAlias.Take(3).OrderBy(a => a), options.OrderBy(a => a));
		// The wrong option is the next after the right one, wrapping from 2 to 0.
		int right = System.Array.IndexOf(options, skin.skinName), wrong = (right + 1) % 3;

		// A wrong pick colours only that button and keeps the picture. The right pick turns its
		// button off, and two seconds later round 2 starts with index 1, one correct and one
		// incorrect saved out of 31 skins.
		Assert.Contains("audio: incorrect", Run("click Skins/Option" + wrong));
		Assert.Equal("Skins/Option" + wrong + " color=#FF4136 button", Line("Skins/Option" + wrong));
		Assert.Equal(("0", "1", picture), (Text("Skins/Correct"), Text("Skins/Incorrect"), Picture("Skins/ContentPanel/Picture")));

		Assert.Contains("audio: correct", Run("click Skins/Option" + right));
		Assert.Equal("Skins/Option" + right + " color=#2ECC40 button(off)", Line("Skins/Option" + right));
		Assert.Equal("1", Text("Skins/Correct"));
		Run("wait 2");
		Assert.Equal("2", Text("Skins/NumberPanel/Number"));
		SkinsMode.SkinProfile saved = Saved<SkinsMode.SkinProfile>("skinsOnePath.dat");
		Assert.Equal((1, 1, 1, 31), (saved.index, saved.correct, saved.incorrect, saved.skins.Count));
	}

	[Fact]
	public void EachPackTakesItsOwnSkinsEvenAfterHeroesModeAndResumesFromItsOwnFile() {
		EnterPack("HeroesMode");
		Run("click Heroes/Home", "click Menu/Modes", "click Menu/ModeList/SkinsTwo", "answer yes", "wait 0.5");
		SkinsMode.SkinProfile two = Saved<SkinsMode.SkinProfile>("skinsTwoPath.dat");
		// SkinsTwo takes exactly the skins of heroes with IDs 4 to 7, compared as sorted paths.
		Assert.Equal(Heroes.Where(h => h.heroID >= 4 && h.heroID < 8).SelectMany(h => h.heroSkins).Select(s => s.skinPath).OrderBy(p => p), two.skins.Select(s => s.skinPath).OrderBy(p => p));
		RightAnswer();

		Run("click Skins/Home", "click Menu/Modes", "click Menu/ModeList/YOTR", "answer yes", "wait 0.5");
		SkinsMode.SkinProfile rooster = Saved<SkinsMode.SkinProfile>("skinsYOTR.dat");
		// YOTR holds 13 skins, every one from its event.
		Assert.Equal(13, rooster.skins.Count);
		Assert.All(rooster.skins, s => Assert.Equal(HeroSkin.Event.YearOfTheRooster, s.skinEvent));

		Run("key Escape", "click Menu/Modes");
		// The one right answer in SkinsTwo shows as 2/31, and reopening it resumes at the second
		// saved skin.
		Assert.Equal(" 2/31", Text("Menu/ModeList/SkinsTwo/Progress"));
		Run("click Menu/ModeList/SkinsTwo");
		Assert.Equal(("2", two.skins[1].skinPath), (Text("Skins/NumberPanel/Number"), Picture("Skins/ContentPanel/Picture")));
	}

	[Fact]
	public void TheLastSkinEndsInVictoryShareSendsThePictureOrTheScreenAndResetRestarts() {
		Online();
		StartWithProfile();
		// Index 30 makes round 31 the last. Finishing hides the options and shows the complete
		// label, the victory picture and W: 31/L: 2. Share then sends a 720x1280 picture instead
		// of 256x256.
		Save("skinsOnePath.dat", new SkinsMode.SkinProfile { index = 30, correct = 30, incorrect = 2, skins = Heroes.Take(4).SelectMany(h => h.heroSkins).ToList() });
		Run("click Menu/Modes", "click Menu/ModeList/SkinsOne", "answer yes", "wait 0.5");
		Assert.EndsWith("share: Which one is it? | Which skin is this? Help me out! | picture 256x256", Run("click Skins/Share"));

		Assert.Contains("audio: victory", RightAnswer());
		Assert.Null(Line("Skins/Option0"));
		Assert.Equal(("Mode complete!", "31", "victory"), (Text("Skins/Complete"), Text("Skins/NumberPanel/Number"), Picture("Skins/ContentPanel/Picture")));
		Assert.EndsWith("share: Pack complete | I completed Skins pack 1 W: 31/L: 2 in the hero quiz! | picture 720x1280", Run("click Skins/Share"));

		// Reset answered yes brings the options back at round 1 with no correct answers.
		Run("click Skins/Reset", "answer yes");
		Assert.Equal(("1", "0"), (Text("Skins/NumberPanel/Number"), Text("Skins/Correct")));
		Assert.NotNull(Line("Skins/Option0"));
	}
}
