/*
 * Checks the profile screen and the menu without a network check URL. It covers creating a
 * profile, the mode list with each pack's progress, wiping, buying ad removal, muting and the
 * legal message in the device language. Tests that need a profile or pack progress write those
 * files into the data dir before starting the game.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	/// <summary>
	/// Avatars are addressed by an index in brackets after the clone name.
	/// </summary>
	const string Avatar = "Profile/Avatars/Avatar(Clone)";

	[Fact]
	public void ProfileCreationOfflineSavesTheUpperCasedNameAndAvatarAsNotSent() {
		Game.Start();
		Run("wait 2");
		// Index 3 is shown but 4 is not.
		Assert.Equal(Avatar + "[3] image=avatar_dawnrunner button", Line(Avatar + "[3]"));
		Assert.Null(Line(Avatar + "[4]"));
		// With a name typed but no avatar chosen, Create stays off.
		Run("type Profile/Name ada lovelace");
		Assert.Equal("Profile/Create button(off)", Line("Profile/Create"));
		// After clicking 1 and then 2, button 2 is off and 1 is clickable again, so the chosen
		// avatar is the one turned off. Clearing the name turns Create off again.
		Run("click " + Avatar + "[1]", "click " + Avatar + "[2]", "type Profile/Name");
		Assert.EndsWith(" button", Line(Avatar + "[1]"));
		Assert.EndsWith("button(off)", Line(Avatar + "[2]"));
		Assert.Equal("Profile/Create button(off)", Line("Profile/Create"));

		// The name is shown and saved upper-cased with avatar ID 2 from the last click. It is
		// marked not sent, since no check URL is set.
		Run("type Profile/Name ada lovelace", "click Profile/Create");
		Assert.Equal("Menu/Name text=\"ADA LOVELACE\"", Line("Menu/Name"));
		UserProfile.UserData saved = SavedProfile();
		Assert.Equal(("ADA LOVELACE", 2, false), (saved.profileName, saved.profileAvatarID, saved.profileSentOnline));
	}

	[Fact]
	public void MenuShowsTheProfileTheModeListAndEachPacksProgressAndWipeQuits() {
		// QuotesTwo reads its progress from this file, and index 4 shows as 5/23 because progress
		// is shown as index plus one; packs with no file show 1.
		Save("quotesTwoPath.dat", new QuotesMode.QuotesProfile { index = 4, quotes = new System.Collections.Generic.List<Quote>(new Quote[23]) });
		StartWithProfile();
		Assert.Equal("Menu/Avatar image=avatar_copperjack", Line("Menu/Avatar"));
		Assert.Equal("Menu/Name text=\"ADA\"", Line("Menu/Name"));
		Assert.Null(Line("Menu/ModeList"));

		Run("click Menu/Modes");
		Assert.Equal("Menu/Modes", Line("Menu/Modes"));
		string[] expected = { "HeroesMode 1/23", "SkinsOne 1/31", "SkinsTwo 1/31", "SkinsThree 1/33", "SkinsFour 1/33", "YOTR 1/13", "QuotesOne 1/23", "QuotesTwo 5/23" };
		foreach (string mode in expected) {
			string[] parts = mode.Split(' ');
			Assert.Equal("Menu/ModeList/" + parts[0] + "/Progress text=\" " + parts[1] + "\"", Line("Menu/ModeList/" + parts[0] + "/Progress"));
		}
		Run("click Menu/ModeList/Close");
		Assert.Null(Line("Menu/ModeList"));
		Assert.Equal("Menu/Modes button", Line("Menu/Modes"));

		// An empty heroProfile.dat lets the test see that Wipe deletes mode files as well as
		// userData.dat before quitting. The next start returns to profile creation.
		File.WriteAllText(Path.Combine(dataDir, "heroProfile.dat"), "");
		Assert.Contains("application: quit", Run("click Menu/Wipe"));
		Assert.False(File.Exists(Path.Combine(dataDir, "userData.dat")));
		Assert.False(File.Exists(Path.Combine(dataDir, "heroProfile.dat")));
		Game.Start();
		Run("wait 2");
		Assert.NotNull(Line("Profile/Create"));
	}

	[Fact]
	public void RemoveAdsIsUnpaidUntilATestPaysThenTheButtonIsHidden() {
		StartWithProfile();
		// Without PayNextPurchase the purchase is logged unpaid and ads stay on. A paid one saves
		// the flag, and the next start hides RemoveAds but keeps Wipe.
		Assert.Contains("billing: purchase gtow_hide_ads unpaid", Run("click Menu/RemoveAds"));
		Assert.False(SavedProfile().profileAdsDisabled);

		AndroidInAppPurchaseManager.PayNextPurchase = true;
		Run("click Menu/RemoveAds");
		Assert.True(SavedProfile().profileAdsDisabled);
		Game.Start();
		Run("wait 2");
		Assert.Null(Line("Menu/RemoveAds"));
		Assert.NotNull(Line("Menu/Wipe"));
	}

	[Fact]
	public void AudioButtonMutesAndUnmutesAndSwapsItsIcon() {
		StartWithProfile();
		// Clicks play the button sound only while unmuted, and the icon reads unmute while muted.
		Assert.Contains("audio: button", Run("click Menu/Modes"));
		Run("click Menu/Audio");
		Assert.Equal("Menu/Audio image=unmute button", Line("Menu/Audio"));
		Assert.DoesNotContain("audio: button", Run("click Menu/ModeList/Close"));
		Run("click Menu/Audio");
		Assert.Equal("Menu/Audio image=mute button", Line("Menu/Audio"));
		Assert.Contains("audio: button", Run("click Menu/Modes"));
	}

	[Fact]
	public void InfoShowsTheLegalMessage() {
		StartWithProfile();
		Run("click Menu/Info");
		Assert.EndsWith("open message: Legal information | This is a fan-made quiz. All characters and names in it are invented; no pictures or names belong to any other game. [I understand]", Run("look"));
	}

	[Theory]
	[InlineData("es_ES.UTF-8", "Modos", "Borrar perfil", "Información legal")]
	[InlineData("de_DE.UTF-8", "Modes", "Wipe profile", "Legal information")]
	public void LabelsAndMessagesFollowTheDeviceLanguageAndOthersGetEnglish(string lang, string modes, string wipe, string legal) {
		// LANG must be set before the game starts. Spanish gets its own labels and legal title,
		// while German falls back to English.
		System.Environment.SetEnvironmentVariable("LANG", lang);
		StartWithProfile();
		Assert.Equal("Menu/Modes/Text text=\"" + modes + "\"", Line("Menu/Modes/Text"));
		Assert.Equal("Menu/Wipe/Text text=\"" + wipe + "\"", Line("Menu/Wipe/Text"));
		Assert.StartsWith("message: " + legal + " |", Run("click Menu/Info").Split('\n')[^1]);
	}
}
