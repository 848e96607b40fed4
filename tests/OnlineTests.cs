/*
 * Covers what depends on the network: uploading the profile at creation or at a later start, and
 * downloading packs, including their cache and failures. Online() starts the local game server and
 * points NET_CHECK_URL and HTTP_PROXY at it. Clearing those variables or stopping the server takes
 * the network away between steps.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest {

	[Fact]
	public void ProfileCreationOnlineUploadsTheProfileThenOpensTheMenu() {
		Online();
		Game.Start();
		// Creating a profile online uploads the name and avatar ID, saves the profile as sent and
		// opens the menu.
		Run("wait 2", "type Profile/Name bob", "click Profile/Avatars/Avatar(Clone)[1]", "click Profile/Create", "wait 0.1");
		Assert.Equal(new[] { "profile: BOB picture 1" }, server.Profiles);
		Assert.True(SavedProfile().profileSentOnline);
		Assert.NotNull(Line("Menu/Name"));

		// The server goes away after the network check answered: the upload fails.
		File.Delete(Path.Combine(dataDir, "userData.dat"));
		Game.Start();
		Run("wait 2", "type Profile/Name cy", "click Profile/Avatars/Avatar(Clone)[3]");
		server.Stop();
		// A failed upload prints ERROR but still opens the menu, with the profile saved as unsent.
		Assert.Contains("ERROR: ", Run("click Profile/Create", "wait 0.1"));
		Assert.NotNull(Line("Menu/Name"));
		Assert.False(SavedProfile().profileSentOnline);
	}

	[Fact]
	public void AProfileSavedOfflineIsUploadedOnceTheNetworkIsVerifiedAtTheNextStart() {
		StartWithProfile(sent: false);
		Assert.False(SavedProfile().profileSentOnline);
		Online();
		// With no proxy the check on this machine still answers, but the upload cannot reach the profile server.
		Environment.SetEnvironmentVariable("HTTP_PROXY", null);
		Game.Start();
		// A start with a saved, unsent profile tries the upload within half a second; here it
		// fails and the flag stays false.
		Assert.Contains("ERROR: ", Run("wait 0.5"));
		Assert.False(SavedProfile().profileSentOnline);

		server.Stop();
		// A fresh server with the proxy set gets the upload at the next start, and the flag turns
		// true.
		Online();
		Game.Start();
		Run("wait 0.5");
		Assert.Equal(new[] { "profile: ADA picture 2" }, server.Profiles);
		Assert.True(SavedProfile().profileSentOnline);
	}

	[Fact]
	public void PacksOpenAtOnceOrAskWithTheirSizeThenDownloadAndOpenCachedWithoutNetwork() {
		Online();
		StartWithProfile();
		// QuotesOne opens at once with no prompt.
		Run("click Menu/Modes", "click Menu/ModeList/QuotesOne");
		Assert.NotNull(Line("Quotes/Title"));

		Run("click Quotes/Home", "click Menu/Modes");
		// SkinsOne asks first, giving its size, and its button is off while the dialog is up.
		// Cancel gives the button back, and the label shows the pack name.
		Assert.EndsWith("dialog: Download pack | This pack needs about 9.5 MB. Download it now? [Download] [Cancel]", Run("click Menu/ModeList/SkinsOne"));
		Assert.Equal("Menu/ModeList/SkinsOne button(off)", Line("Menu/ModeList/SkinsOne"));
		Run("answer no");
		Assert.Equal("Menu/ModeList/SkinsOne button", Line("Menu/ModeList/SkinsOne"));
		Assert.Equal("Menu/ModeList/SkinsOne/Download text=\"SkinsOne\"", Line("Menu/ModeList/SkinsOne/Download"));

		// During the download the label shows a whole percent; half a second later the skins mode
		// shows a skin picture.
		Run("click Menu/ModeList/SkinsOne", "answer yes");
		Assert.Matches("Download text=\"[0-9]+%\"$", Line("Menu/ModeList/SkinsOne/Download"));
		Run("wait 0.5");
		Assert.Matches("^Skins/ContentPanel/Picture image=[a-z]+_skin[0-9]$", Line("Skins/ContentPanel/Picture"));

		// On a non-Android platform SkinsTwo opens with no download dialog to answer.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Run("click Skins/Home", "click Menu/Modes", "click Menu/ModeList/SkinsTwo", "wait 0.5");
		Assert.NotNull(Line("Skins/Title"));
		Application.platform = RuntimePlatform.Android;

		// With the check URL cleared, SkinsOne still opens from what it downloaded before.
		Environment.SetEnvironmentVariable("NET_CHECK_URL", null);
		Run("wait 3", "click Skins/Home", "click Menu/Modes", "click Menu/ModeList/SkinsOne");
		Assert.NotNull(Line("Skins/Title"));
	}

	[Fact]
	public void WithNoNetworkOrAFailedDownloadThePlayerStaysInTheMenuAndALaterTrySucceeds() {
		StartWithProfile();
		Run("click Menu/Modes");
		// Without a check URL no download is offered: a No connection message shows and the button
		// stays clickable.
		Assert.EndsWith("message: No connection | Connect to the internet to download this pack. [OK]", Run("click Menu/ModeList/HeroesMode"));
		Assert.Equal("Menu/ModeList/HeroesMode button", Line("Menu/ModeList/HeroesMode"));

		Online();
		// The wait lets the network check answer before the server stops, so the download is
		// offered and then fails, showing ERR and giving the button back. A new server and another
		// try open the mode.
		Run("wait 3");
		server.Stop();
		Run("click Menu/ModeList/HeroesMode", "answer yes", "wait 0.5");
		Assert.Equal("Menu/ModeList/HeroesMode/Progress text=\"ERR\"", Line("Menu/ModeList/HeroesMode/Progress"));
		Assert.Equal("Menu/ModeList/HeroesMode button", Line("Menu/ModeList/HeroesMode"));

		Online();
		Run("wait 3", "click Menu/ModeList/HeroesMode", "answer yes", "wait 0.5");
		Assert.Matches("^Heroes/ContentPanel/Hidden image=[a-z]+_1$", Line("Heroes/ContentPanel/Hidden"));
	}
}
