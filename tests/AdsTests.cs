/*
 * Checks that the interstitial ad line is logged only once in three right answers, on the third,
 * in each pack tried. No ad line appears when the saved profile has ads disabled.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest {

	[Theory]
	[InlineData("HeroesMode")]
	[InlineData("SkinsOne")]
	[InlineData("QuotesOne")]
	public void AnInterstitialShowsAtEveryFourthRound(string pack) {
		EnterPack(pack);
		RightAnswer();
		RightAnswer();
		Assert.DoesNotContain("ad: interstitial shown", Engine.Log);
		// The third right answer and its wait move play to round four, and their output carries
		// the ad line.
		Assert.Contains("ad: interstitial shown", RightAnswer());
		Assert.Single(Engine.Log, "ad: interstitial shown");
	}

	[Fact]
	public void NoAdShowsOnceAdsAreRemoved() {
		EnterPack("QuotesOne", adsDisabled: true);
		RightAnswer();
		RightAnswer();
		RightAnswer();
		Assert.DoesNotContain("ad: interstitial shown", Engine.Log);
	}
}
