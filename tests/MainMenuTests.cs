/*
 * Each test starts the host through HostRun with a script of commands, sometimes seeding the prefs
 * file first, then looks for text in what the host printed or in the prefs file it left behind.
 * Played marks the intro as seen and first boot as done and picks a character and control style,
 * so runs that pass it skip the first-start path. Some tests start a second run, either on the
 * first run's prefs file to carry saved state over, or with other prefs to compare the outcome.
 */
using System.IO;
using Xunit;

/// <summary>Jobs 1 to 7: the title screen and its panels (1280x720; the PLAY button rests at 427, 514).</summary>
public class MainMenuTests {
	/// <summary>
	/// HostRun turns each "; " into a line break and each " = " into a tab, giving lines such as
	/// int, SeenIntroOnce and 1 separated by tabs, the layout PlayerPrefs.Open parses back into
	/// typed values.
	/// </summary>
	const string Played = "int = SeenIntroOnce = 1; int = FirstBootComplete = 1; string = SelectedCharacter = CoolDude; string = ControlStyle = Gestures";

	[Fact]
	public void TitleScreenWritesTheDefaultsAndSlidesTheButtonsIn() {
		// At one second PLAY is listed at 427, 880; the dump after five more seconds, which After
		// finds as the text from the last Logo box on, lists it at its rest place 427, 514.
		var run = new HostRun("wait 1; gui; wait 5; gui; prefs; find Character");
		Assert.Contains("Button \"PLAY\" [PlayButton] (427, 880, 427, 142)", run.Output);
		Assert.Contains("Button \"PLAY\" [PlayButton] (427, 514, 427, 142)", run.After("Box \"\" [Logo]"));
		Assert.Contains("SelectedCharacter = CoolDude", run.Output);
		Assert.Contains("ControlStyle = Gestures", run.Output);
		Assert.Contains("SeenIntroOnce = 1", run.Output);
		Assert.Contains("FirstBootComplete = 1", run.Output);
		Assert.Contains("position=(-0.18, -1.02, -2.24)", run.Output);
	}

	[Fact]
	public void FirstBootDefaultsDoNotOverwriteASavedChoice() {
		var run = new HostRun("wait 1; prefs", "int = FirstBootComplete = 1; string = SelectedCharacter = Bear; string = ControlStyle = Button");
		Assert.Contains("SelectedCharacter = Bear", run.Output);
		Assert.Contains("ControlStyle = Button", run.Output);
	}

	[Fact]
	public void AKeySkipsTheIntroOnlyOnceItWasSeen() {
		// The first run watches the intro and quits with the back key, which saves SeenIntroOnce for the next start.
		var firstRun = new HostRun("wait 0.5; key space; wait 0.1; gui; wait 6; key escape");
		Assert.DoesNotContain("Button \"PLAY\" [PlayButton] (427, 514, 427, 142)", firstRun.Output);
		// The second run reads the prefs file the first one saved on the back key, so the same
		// space key at half a second now brings PLAY straight to rest.
		var skipped = new HostRun("wait 0.5; key space; wait 0.1; gui", prefsFile: firstRun.PrefsFile);
		Assert.Contains("Button \"PLAY\" [PlayButton] (427, 514, 427, 142)", skipped.Output);
	}

	[Fact]
	public void SettingsAreSavedByTheCloseButton() {
		var run = new HostRun("wait 6; click 1000 580; wait 0.5; click 400 330; click 400 540; wait 0.1; gui");
		Assert.Contains("Button \"FADE\\nBUTTONS: \\nOFF\" [FadeButton]", run.Output);
		// Starting from Played's Gestures style, the file written after the close click holds
		// tab-separated lines with the Button style and both mutes set.
		var closed = new HostRun("wait 6; click 1000 580; wait 0.5; click 400 330; click 570 540; click 700 540; click 1040 60; wait 0.1; gui", Played);
		string saved = File.ReadAllText(closed.PrefsFile);
		Assert.Contains("ControlStyle\tButton", saved);
		Assert.Contains("MutedMusic\t1", saved);
		Assert.Contains("MutedAll\t1", saved);
		Assert.Contains("[PlayButton]", closed.After("Box \"\" [Logo]"));
	}

	[Fact]
	public void TheFadeToggleIsOnlyForButtonControls() {
		var run = new HostRun("wait 6; click 1000 580; wait 0.5; gui", Played);
		Assert.DoesNotContain("[FadeButton]", run.Output);
	}

	[Fact]
	public void InfoPanelOpensLinksCreditsAndSiteAndClosesOnNews() {
		var run = new HostRun("wait 6; click 1140 580; wait 0.5; click 1000 300; wait 0.1; click 200 290; click 450 290; "
			+ "click 1000 450; wait 0.1; gui; click 1000 580; click 1200 60; wait 0.1; click 1140 580; wait 0.5; gui", Played);
		Assert.Contains("OpenURL: https://www.facebook.com/brightforgegames", run.Output);
		Assert.Contains("OpenURL: https://twitter.com/BrightforgeCo", run.Output);
		Assert.Contains("Label \"BRIGHTFORGE PRESENTS\\nHAZUMINO", run.Output);
		Assert.Contains("OpenURL: http://www.brightforge.example", run.Output);
		Assert.Contains("Label \"24/08/14", run.After("Box \"INFO\""));
		// Left from links by the back key, it opens on news alone too.
		var back = new HostRun("wait 6; click 1140 580; wait 0.5; click 1000 300; wait 0.1; key escape; click 1140 580; wait 0.5; gui", Played);
		Assert.Contains("Label \"24/08/14", back.After("Box \"INFO\""));
		Assert.DoesNotContain("[InfoFB]", back.After("Box \"INFO\""));
	}

	[Fact]
	public void TheCreditsAchievementIsReportedOnceAndNotWhileOffline() {
		var online = new HostRun("wait 6; click 1140 580; wait 0.5; click 1000 450; wait 0.1; click 1000 450", Played);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(online.Output, "achievement unlocked: achievement_credits"));
		var offline = new HostRun("wait 6; click 200 585; wait 0.1; click 800 460; click 1140 580; wait 0.5; click 1000 450", Played);
		Assert.DoesNotContain("achievement_credits", offline.Output);
	}

	[Fact]
	public void OnlineButtonLogsOutAfterConfirmingAndLogsBackIn() {
		var run = new HostRun("wait 6; click 200 585; wait 0.1; gui; click 400 460; wait 0.1; gui; click 200 585; wait 0.1; click 800 460; wait 0.1; gui", Played);
		// Everything printed before the logout messages holds the prompt and, in its last dump, a
		// button still reading ONLINE, so answering at 400 460 does not log out while 800 460
		// later does.
		string beforeLogout = run.Output.Split("Twitter: logged out")[0];
		Assert.Contains("LOG OUT OF SOCIAL SERVICES?", beforeLogout);
		Assert.Contains("Button \"ONLINE\"", beforeLogout.Substring(beforeLogout.LastIndexOf("[Logo]")));
		Assert.Contains("GooglePlay: local player signed out", run.Output);
		Assert.Contains("Facebook: logged out", run.Output);
		Assert.Contains("Button \"OFFLINE\"", run.After("Box \"\" [Logo]"));
		var back = new HostRun("wait 6; click 200 585; wait 0.1; click 800 460; click 200 585; wait 0.1; gui", Played);
		Assert.Contains("Button \"ONLINE\"", back.After("Box \"\" [Logo]"));
	}

	[Fact]
	public void PlayGoesToTheTutorialUntilItIsCompleted() {
		// After gives the text following the last FB.Init line, so only the scene printed at the
		// end counts; CompletedTutorial decides between Tutorial and StageSelect.
		Assert.Contains("Tutorial", new HostRun("wait 6; click 640 585; wait 1; scene", Played).After("FB.Init"));
		Assert.Contains("StageSelect", new HostRun("wait 6; click 640 585; wait 1; scene", Played + "; int = CompletedTutorial = 1").After("FB.Init"));
	}

	[Fact]
	public void BackKeyReturnsToTheTitleThenQuits() {
		// The first back key leaves the panel for the title, which prints PlayButton; the second
		// quits, so the later scene command no longer prints MainMenu.
		var run = new HostRun("wait 6; click 1000 580; wait 0.5; key escape; gui; key escape; scene", Played);
		Assert.Contains("[PlayButton]", run.Output);
		Assert.DoesNotContain("MainMenu", run.After("[PlayButton]"));
	}
}
