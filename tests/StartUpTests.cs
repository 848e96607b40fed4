using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartUpTests : GameTest {

	[Fact]
	public void OpensProfileCreationAfterTwoSecondsAndTheMenuOnceAProfileIsSaved() {
		Game.Start();
		// At 1.9 seconds no profile screen exists yet; the next 0.1 crosses the two-second mark.
		Run("wait 1.9");
		Assert.Null(Line("Profile"));
		Run("wait 0.1");
		Assert.NotNull(Line("Profile/Create"));

		Controller first = Controller.INSTANCE;
		// Reloading the first scene must leave exactly one Controller, the same instance as
		// before.
		SceneManager.LoadScene(0);
		Run("wait 0.1");
		Assert.Single(Run("look").Split('\n'), l => l == "Controller");
		Assert.Same(first, Controller.INSTANCE);

		// Once a profile is saved, the next start shows the menu instead.
		Controller.INSTANCE.GetCurrentUserProfile().SaveUserData();
		Game.Start();
		Run("wait 2");
		Assert.NotNull(Line("Menu/Name"));
	}

	[Fact]
	public void TheDeviceLanguageSelectsTheLanguageFile() {
		// LANG is set before Game.Start so startup selects the Turkish file.
		System.Environment.SetEnvironmentVariable("LANG", "tr_TR.UTF-8");
		Game.Start();
		Assert.Equal("Evet", LanguageManager.Instance.GetTextValue("Heroes.wipeConfirm"));
	}
}
