/*
 * Drives the heroes mode through GameTest's helpers: a guess is typed into the input and checked
 * by clicking Guess. The assertions read back look lines, printed output and the saved
 * HeroProfile. Each test goes online and answers yes to the download prompt before the mode opens.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class HeroesTests : GameTest {

	[Fact]
	public void ARightGuessInAnyCaseRevealsAndMovesOnAWrongOneTurnsRedAndClearsAnEmptyOneDoesNothing() {
		EnterPack("HeroesMode");
		// The hero path is the shown picture's name without its last two characters, so shown x_0
		// gives hero x and hidden x_1.
		string hero = Picture("Heroes/ContentPanel/Shown")[..^2];
		Assert.Equal(hero + "_1", Picture("Heroes/ContentPanel/Hidden"));
		string before = Run("look");
		// An empty guess prints nothing and leaves every look line as it was.
		Assert.Equal("", Run("click Heroes/Guess"));
		Assert.Equal(before, Run("look"));

		// A wrong guess plays only the incorrect sound, colours the content panel and empties the
		// input; two seconds later the number panel has no colour.
		Assert.Equal("audio: incorrect", Run("type Heroes/Input nobody", "click Heroes/Guess").Trim());
		Assert.Equal("Heroes/ContentPanel color=#FF4136", Line("Heroes/ContentPanel"));
		Assert.Equal("", Text("Heroes/Input"));
		Run("wait 2");
		Assert.Equal("Heroes/NumberPanel", Line("Heroes/NumberPanel"));

		Hero right = Heroes.First(h => h.heroPath == hero);
		// The last alias, upper-cased, counts as right, so matching ignores case and accepts
		// aliases; the input then shows the hero's real name and is locked.
		Assert.Equal("audio: correct", Run("type Heroes/Input " + right.heroAlias[^1].ToUpper(), "click Heroes/Guess").Trim());
		Assert.Equal("Heroes/NumberPanel color=#2ECC40", Line("Heroes/NumberPanel"));
		Assert.Equal("Heroes/Input input=\"" + right.heroName + "\" locked", Line("Heroes/Input"));
		// Splitting the wait into 2.9 and 0.1 pins the change of round at three seconds: just
		// before it the fill is 0.0, just after it round 2 shows another hero and index 1 is
		// saved.
		Run("wait 2.9");
		Assert.EndsWith("fill=0.0", Line("Heroes/ContentPanel/Hidden"));
		Run("wait 0.1");
		Assert.Equal("2", Text("Heroes/NumberPanel/Number"));
		Assert.NotEqual(hero + "_0", Picture("Heroes/ContentPanel/Shown"));
		Assert.Equal(1, Saved<HeroesMode.HeroProfile>("heroProfile.dat").index);
	}

	[Fact]
	public void ProgressIsResumedWithHeroesAddedSinceAppendedAndHomeAndEscapeOpenTheMenu() {
		Online();
		StartWithProfile();
		// The saved order is the first 20 of 23 heroes reversed, at index 5. The menu shows 6/23,
		// round six shows older[5], and the three newer heroes are appended in the game's order.
		List<Hero> older = Heroes.Take(20).Reverse().ToList();
		Save("heroProfile.dat", new HeroesMode.HeroProfile { index = 5, heroes = older });
		Run("click Menu/Modes");
		Assert.Equal(" 6/23", Text("Menu/ModeList/HeroesMode/Progress"));
		Run("click Menu/ModeList/HeroesMode", "answer yes", "wait 0.5");
		Assert.Equal("6", Text("Heroes/NumberPanel/Number"));
		Assert.Equal(older[5].heroPath + "_0", Picture("Heroes/ContentPanel/Shown"));
		Assert.Equal(Heroes.Select(h => h.heroID).Skip(20), Saved<HeroesMode.HeroProfile>("heroProfile.dat").heroes.Select(h => h.heroID).Skip(20));

		// Both Home and Escape lead back to the menu, seen by its Name line.
		Run("click Heroes/Home");
		Assert.NotNull(Line("Menu/Name"));
		Run("click Menu/Modes", "click Menu/ModeList/HeroesMode", "key Escape");
		Assert.NotNull(Line("Menu/Name"));
	}

	[Fact]
	public void TheLastHeroEndsInVictoryShareSendsThePictureAndResetAsksThenRestarts() {
		Online();
		StartWithProfile();
		// Index 22 is the last of 23 heroes, so one right answer ends the mode. After that, Reset
		// answered no keeps round 23, while yes restarts at index 0 with an order different from
		// the game's list.
		Save("heroProfile.dat", new HeroesMode.HeroProfile { index = 22, heroes = Heroes });
		Run("click Menu/Modes", "click Menu/ModeList/HeroesMode", "answer yes", "wait 0.5");
		Assert.EndsWith("share: Who is this hero? | Can you guess this hero? Help me out! | picture 256x256", Run("click Heroes/Share"));

		Assert.Contains("audio: victory", RightAnswer());
		Assert.Equal("Heroes/Input input=\"Mode complete!\" locked", Line("Heroes/Input"));
		Assert.Equal("victory", Picture("Heroes/ContentPanel/Hidden"));
		Assert.Equal("23", Text("Heroes/NumberPanel/Number"));
		Assert.EndsWith("share: Heroes mode complete | I guessed every hero in the hero quiz! | picture 256x256", Run("click Heroes/Share"));

		Assert.EndsWith("dialog: Reset progress | Your progress in this mode will be lost. Start again? [Yes] [No]", Run("click Heroes/Reset"));
		Run("answer no");
		Assert.Equal("23", Text("Heroes/NumberPanel/Number"));
		Run("click Heroes/Reset", "answer yes");
		Assert.Equal("1", Text("Heroes/NumberPanel/Number"));
		HeroesMode.HeroProfile restarted = Saved<HeroesMode.HeroProfile>("heroProfile.dat");
		Assert.Equal(0, restarted.index);
		Assert.NotEqual(Heroes.Select(h => h.heroID), restarted.heroes.Select(h => h.heroID));
	}
}
