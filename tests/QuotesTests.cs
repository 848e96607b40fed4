/*
 * Checks the quotes modes: a round is answered by clicking the hero who said the shown quote, and
 * correct and incorrect answers are counted. Each pack keeps its own QuotesProfile file, and the
 * tests read state through look lines and that file.
 */
using System.Linq;
using Xunit;

public class QuotesTests : GameTest {

	[Fact]
	public void TheRightHeroCountsAndMovesOnAWrongOneCountsAndGivesTheButtonsBack() {
		StartWithProfile();
		Run("click Menu/Modes", "click Menu/ModeList/QuotesTwo");
		string quote = Text("Quotes/ContentPanel/Quote");
		// QuotesTwo draws from each hero's second quote, so the shown text is matched against
		// heroQuotes[1] in quote marks.
		Hero hero = Heroes.First(h => "\"" + h.heroQuotes[1].quoteName + "\"" == quote);
		Hero other = Heroes.First(h => h != hero);
		// Every hero has a clickable button at the start of a round.
		Assert.All(Heroes, h => Assert.Equal("Quotes/Heroes/" + h.heroName + " button", Line("Quotes/Heroes/" + h.heroName)));

		// A wrong hero counts one incorrect and leaves its button clickable. The right one turns
		// the buttons off, and two seconds later round 2 begins with index 1 saved.
		Assert.Contains("audio: incorrect", Run("click Quotes/Heroes/" + other.heroName));
		Assert.Equal("Quotes/ContentPanel color=#FF4136", Line("Quotes/ContentPanel"));
		Assert.Equal(("0", "1"), (Text("Quotes/Correct"), Text("Quotes/Incorrect")));
		Assert.EndsWith(" button", Line("Quotes/Heroes/" + other.heroName));

		Assert.Contains("audio: correct", Run("click Quotes/Heroes/" + hero.heroName));
		Assert.Equal("Quotes/ContentPanel color=#2ECC40", Line("Quotes/ContentPanel"));
		Assert.EndsWith("button(off)", Line("Quotes/Heroes/" + other.heroName));
		Run("wait 2");
		Assert.Equal(("2", "1"), (Text("Quotes/Number"), Text("Quotes/Correct")));
		Assert.Equal(1, Saved<QuotesMode.QuotesProfile>("quotesTwoPath.dat").index);
	}

	[Fact]
	public void EachPackResumesFromItsOwnFileEndsInVictorySharesAndResets() {
		StartWithProfile();
		// At index 22 with 20 correct and 1 incorrect, pack three shows 23/23 while pack four,
		// which has no file, shows 1/23. The last right answer makes the share read W: 21/L: 1.
		Save("quotesThreePath.dat", new QuotesMode.QuotesProfile { index = 22, correct = 20, incorrect = 1, quotes = Heroes.Select(h => h.heroQuotes[2]).ToList() });
		Run("click Menu/Modes");
		Assert.Equal((" 23/23", " 1/23"), (Text("Menu/ModeList/QuotesThree/Progress"), Text("Menu/ModeList/QuotesFour/Progress")));
		Run("click Menu/ModeList/QuotesThree");
		Assert.Equal(("Quotes Three", "23", "\"" + Heroes[22].heroQuotes[2].quoteName + "\""), (Text("Quotes/Title"), Text("Quotes/Number"), Text("Quotes/ContentPanel/Quote")));
		Assert.EndsWith("share: Which one is it? | Who said this? Help me out! | picture 720x1280", Run("click Quotes/Share"));

		Assert.Contains("audio: victory", RightAnswer());
		Assert.Equal("Mode complete!", Text("Quotes/ContentPanel/Quote"));
		Assert.EndsWith("share: Pack complete | I completed Quotes pack 3 W: 21/L: 1 in the hero quiz! | picture 720x1280", Run("click Quotes/Share"));

		// Reset answered yes restarts at round 1 with no correct answers, and Escape from pack
		// four returns to the menu.
		Run("click Quotes/Reset", "answer yes");
		Assert.Equal(("1", "0"), (Text("Quotes/Number"), Text("Quotes/Correct")));
		Run("click Quotes/Home", "click Menu/Modes", "click Menu/ModeList/QuotesFour", "key Escape");
		Assert.NotNull(Line("Menu/Name"));
	}
}
