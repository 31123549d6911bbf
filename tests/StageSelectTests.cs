/*
 * Drives stage select with HostRun command scripts made of waits, clicks at screen pixels, keys
 * and drags, each over seeded prefs. It then matches the text printed by the gui, prefs, find and
 * scene steps. The tests read p[0] as the output before the find #1 step and p[k] as the output
 * after find #k. The bridge theory instead wires a StageSelectWorld by hand and calls its Start.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 11 to 16: stage select at 1280x720, reached by PLAY on the title. The map camera rests one
/// unit below the selected world, so that world is at (640, 288) and its neighbours 288 px to each
/// side (Green Hills first: Tutorial at 352, Saloon at 928). Bottom bar: character or stage button
/// at (135, 625), play at (640, 625), leaderboards at (1145, 625); home at (1235, 45).
/// </summary>
public class StageSelectTests {
	/// <summary>
	/// A pref in the "type = key = value" form that HostRun takes; several are joined with "; ".
	/// </summary>
	const string Ready = "int = CompletedTutorial = 1";
	/// <summary>
	/// Waits out the title, presses PLAY at (640, 585) and gives stage select two seconds to build.
	/// </summary>
	const string Enter = "wait 6; click 640 585; wait 2";
	/// <summary>
	/// Home, then back in through PLAY, making a fresh visit to stage select. The rate-dialog tests
	/// repeat it to count visits.
	/// </summary>
	const string Again = "click 1235 45; wait 6; click 640 585; wait 2";
	const string Details = "[StageDetails]";
	/// <summary>
	/// The top of this PlayButton sits at y 720, the bottom edge of the 720-high screen, so it is
	/// out of view. Shown is the same button raised to y 554.
	/// </summary>
	const string Hidden = "Button \"\" [PlayButton] (427, 720, 427, 142)";
	const string Shown = "Button \"\" [PlayButton] (427, 554, 427, 142)";

	[Fact]
	public void WorldsShowTheirDetailsAndAClickSelectsOne() {
		// (928, 288) picks the right-hand neighbour, Saloon. The drag moves 400 px to the left
		// over half a second.
		var run = new HostRun(Enter + "; gui; find #1; click 928 288; wait 1; gui; prefs; find #2; find Main Camera; drag 900 150 500 150 0.5; find Main Camera",
			Ready + "; int = ProgressGreen Hills = 700");
		string[] p = run.Parts();
		// 700 of Green Hills' 1000 units travelled, printed as 700/1000.
		Assert.Contains("Box \"GREEN HILLS\\n\\n\\n\\nTRAVELLED: \\n700/1000\\n\\nHIGHSCORE: \\n0\" [StageDetails]", p[0]);
		Assert.Equal(1, HostRun.Count(p[0], "[Star]"));
		Assert.Contains(Shown, p[0]);
		// Saloon is locked: its details are hidden, play goes away and the choice is not saved.
		Assert.Contains("Box \"????\\n\\n\\n\\n\" [StageDetails]", p[1]);
		Assert.Equal(2, HostRun.Count(p[1], "[Star]"));
		Assert.Contains(Hidden, p[1]);
		Assert.Contains("SelectedStage = Green Hills", p[1]);
		// The camera followed the click to Saloon, then a drag to the left panned it right.
		Assert.Contains("Main Camera: active=True position=(1.00, -1.00, 0.00)", p[2]);
		Assert.Contains("Main Camera: active=True position=(13.00, -1.00, 0.00)", p[2]);
	}

	[Fact]
	public void CharactersArePickedPreviewedAndBought() {
		// (135, 625) opens the characters and (227, 170) picks VictorianChick. (362, 170) previews
		// the locked Bear and (1000, 460) buys it. (733, 300) turns to page two and (135, 625)
		// goes back to stages.
		var run = new HostRun(Enter + "; click 135 625; wait 1; gui; find #1; click 227 170; wait 0.5; prefs; find VictorianChick(Clone); find #2; "
			+ "click 362 170; wait 0.5; gui; find #3; click 1000 460; wait 1; prefs; find #4; click 733 300; wait 0.2; gui; find #5; click 135 625; wait 0.5; gui",
			Ready + "; int = Coins = 25");
		string[] p = run.Parts();
		Assert.Contains("Box \"RICHARD BRONSON\" [CharacterLabel]", p[0]);
		Assert.DoesNotContain("[CharSelectArrow]", p[0]);
		Assert.Equal(2, HostRun.Count(p[0], "Button \"\" [button]"));
		Assert.Contains("SelectedCharacter = VictorianChick", p[1]);
		Assert.Contains("UsedCharacterSelect = 1", p[1]);
		Assert.Contains("VictorianChick(Clone): active=True", p[1]);
		// Bear is locked: previewed with its price, and play is hidden.
		Assert.Contains("Button \"BUY \t FOR\\n \t \t \t10\" [CharacterLabel]", p[2]);
		Assert.Contains(Hidden, p[2]);
		Assert.Contains("GooglePlay: achievement unlocked: achievement_retail", p[3]);
		// 25 coins less Bear's price of 10 leave 15.
		Assert.Contains("Coins = 15", p[3]);
		Assert.Contains("UnlockedBear = 1", p[3]);
		Assert.Contains("SelectedCharacter = Bear", p[3]);
		// Page two holds no one until a secret character joins.
		Assert.Equal(0, HostRun.Count(p[4], "[LockedCharacter]"));
		Assert.Contains("[CharselectRight]", p[4]);
		Assert.Contains(Details, p[5]);
		Assert.Contains(Shown, p[5]);
	}

	[Fact]
	public void PlayLoadsTheSelectedWorldAndHomeOrBackGoToTheMenu() {
		// Escape leaves to the menu, and so does home at (1235, 45). Tutorial at (352, 288), then
		// play at (640, 625), loads the Tutorial scene.
		var run = new HostRun(Enter + "; key escape; wait 0.5; scene; wait 6; click 640 585; wait 2; click 1235 45; wait 0.5; scene; wait 6; click 640 585; wait 2; "
			+ "click 352 288; wait 1; prefs; click 640 625; wait 1; scene", Ready);
		// StageSelect is in the filter, so a step that failed to leave would add an entry and
		// break the expected list.
		var scenes = run.Output.Split('\n').Select(l => l.Trim()).Where(l => l == "MainMenu" || l == "StageSelect" || l == "Tutorial" || l == "Green Hills").ToArray();
		Assert.Equal(new[] { "MainMenu", "MainMenu", "Tutorial" }, scenes);
		Assert.Contains("SelectedStage = Tutorial", run.Output);
	}

	[Fact]
	public void LeaderboardsShowOnlineAndOfflineOfferTheMenu() {
		// Leaderboards online, then home, and (209, 585) with (810, 468) sign out on the title.
		// Back in, the leaderboards open the offline popup: (397, 462) cancels it, and the second
		// time (853, 462) takes the popup's other choice.
		var run = new HostRun(Enter + "; click 1145 625; wait 0.5; find #1; click 1235 45; wait 6; click 209 585; wait 1; click 810 468; wait 1; click 640 585; wait 2; "
			+ "click 1145 625; wait 0.5; gui; find #2; click 397 462; wait 0.5; gui; find #3; click 1145 625; wait 0.5; click 853 462; wait 0.5; scene", Ready);
		string[] p = run.Parts();
		Assert.Contains("GooglePlay: showing all leaderboards: GOOGLE_LEADERBOARD_ID_GREEN_HILLS: no score yet", p[0]);
		Assert.Contains("GooglePlay: local player signed out", p[1]);
		Assert.Contains("Box \"OFFLINE\\n\\nYOU MUST BE LOGGED IN TO USE LEADERBOARDS. RETURN TO MAIN MENU AND LOGIN?\" [Popup]", p[1]);
		Assert.Contains("Button \"CANCEL\" [CancelButton]", p[1]);
		// While the popup is open the stage details are gone.
		Assert.DoesNotContain(Details, p[1]);
		Assert.DoesNotContain("[Popup]", p[2]);
		Assert.Contains(Details, p[2]);
		Assert.EndsWith("MainMenu", p[3].Trim());
	}

	[Fact]
	public void RatingTheGameUnlocksHovertankForGood() {
		// A play count of 5 opens the rate dialog on entry, and the dialog step answers RATED.
		var run = new HostRun(Enter + "; dialog RATED; wait 0.5; click 135 625; wait 1; gui; find #1; " + Again + "; prefs", Ready + "; int = AndroidPlayCount = 5");
		string[] p = run.Parts();
		Assert.Contains("RateUs: dialog open", p[0]);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.SelteRia.Hazumino", p[0]);
		// Three character buttons here, against two in the character test without the rating.
		Assert.Equal(3, HostRun.Count(p[0], "Button \"\" [button]"));
		Assert.DoesNotContain("RateUs: dialog open", p[1]);
		Assert.Contains("UnlockedHovertank = 1", p[1]);
		// Rating parks the count at -1, and the next visit opens no dialog.
		Assert.Contains("AndroidPlayCount = -1", p[1]);
	}

	[Fact]
	public void OnlineEachWorldShowsItsLeaderboardScore() {
		// Scores live in the Google Play stand-in for the run, so one comes from a run of Green Hills
		// (no input: a block ends it), then the game over view's stage button.
		var run = new HostRun(Enter + "; gui; click 352 288; wait 1; gui; find #1; click 928 288; wait 1; click 640 625; wait 30; click 995 592; wait 3; scene; gui", Ready);
		string[] p = run.Parts();
		Assert.Contains("GooglePlay: leaderboards loaded", p[0]);
		Assert.Contains("Box \"GREEN HILLS\\n\\n\\n\\nTRAVELLED: \\n0/1000\\n\\nHIGHSCORE: \\n0\" [StageDetails]", p[0]);
		Assert.DoesNotContain("LOADING...", p[0]);
		Assert.DoesNotContain("OFFLINE", p[0]);
		// The tutorial has no leaderboard.
		Assert.Contains("Box \"TUTORIAL\\n\\nLEARN HOW TO PLAY\" [StageDetails]", p[0]);
		// The group is empty when no submission line was printed, which the next assert rejects.
		string score = Regex.Match(p[1], "score (\\d+) submitted to GOOGLE_LEADERBOARD_ID_GREEN_HILLS").Groups[1].Value;
		Assert.NotEqual("", score);
		Assert.NotEqual("0", score);
		Assert.Contains("StageSelect", p[1]);
		// The score just submitted becomes the world's shown highscore.
		Assert.Contains("HIGHSCORE: \\n" + score + "\" [StageDetails]", p[1]);
	}

	// The rules under the jobs.

	[Theory]
	[InlineData(0, 0)]
	[InlineData(1, 1)]
	[InlineData(700, 3)]
	[InlineData(999, 4)]
	[InlineData(1000, 5)]
	[InlineData(4000, 5)]
	public void BridgeTilesFollowProgressAndLockedWorldsAreDark(int progress, int tiles) {
		// Builds a world by hand instead of loading the scene: a MeshRenderer for its texture and
		// a bridge of five tiles.
		var go = new GameObject("Bridge Test");
		Texture2D black = new Texture2D(1, 1);
		go.AddComponent<MeshRenderer>();
		var world = go.AddComponent<StageSelectWorld>();
		world.worldName = "Bridge Test";
		world.distanceToNext = 1000;
		world.blackTexture = black;
		world.myBridge = new GameObject("Bridge").AddComponent<StageSelectBridge>();
		world.myBridge.tiles = Enumerable.Range(0, 5).Select(i => new GameObject("Tile")).ToArray();
		// Tiles start disabled, so the count below sees only those that Start turned on.
		foreach (var tile in world.myBridge.tiles) tile.AddComponent<SpriteRenderer>().enabled = false;
		// Keys are the prefix plus the world name, here "ProgressBridge Test".
		PlayerPrefs.SetInt("ProgressBridge Test", progress);
		// Odd progress unlocks the world and even progress leaves it locked. So 0, 700, 1000 and
		// 4000 are locked, while 1 and 999 are not.
		PlayerPrefs.SetInt("UnlockedStageBridge Test", progress % 2);
		Engine.Send(world, "Start");
		// Against distanceToNext 1000, a progress of 700 lights 3 of 5 tiles and 999 lights 4. A
		// progress of 1000 or more lights all 5.
		Assert.Equal(tiles, world.myBridge.tiles.Count(t => t.GetComponent<SpriteRenderer>().enabled));
		Assert.Equal(progress % 2 == 0, world.locked);
		Assert.Equal(progress % 2 == 0, go.GetComponent<MeshRenderer>().material.mainTexture == black);
	}

	[Fact]
	public void BuyingNeedsTheFullPrice() {
		// (93, 305) picks KnightChick and (227, 305) DevilDude; (1000, 460) is buy both times.
		var run = new HostRun(Enter + "; click 135 625; wait 1; click 93 305; wait 0.5; click 1000 460; wait 1; prefs; find #1; "
			+ "click 227 305; wait 0.5; click 1000 460; wait 1; gui; prefs", Ready + "; int = Coins = 20");
		string[] p = run.Parts();
		Assert.Contains("UnlockedKnightChick = 1", p[0]);
		// 20 coins buy KnightChick at its price of 20, leaving 0.
		Assert.Contains("Coins = 0", p[0]);
		Assert.Contains("Coins = 0", p[1]);
		// DevilDude also costs 20, so with 0 coins the buy does nothing and KnightChick stays
		// selected.
		Assert.DoesNotContain("UnlockedDevilDude", p[1]);
		Assert.Contains("SelectedCharacter = KnightChick", p[1]);
		Assert.Contains("Button \"BUY \t FOR\\n \t \t \t20\" [CharacterLabel]", p[1]);
		Assert.Contains(Hidden, p[1]);
	}

	[Fact]
	public void PlayNeedsAnUnlockedWorldAndAnOwnedCharacter() {
		// (928, 288) is the locked Saloon, so play must not leave stage select.
		var lockedWorld = new HostRun(Enter + "; click 928 288; wait 1; click 640 625; wait 1; scene", Ready);
		Assert.EndsWith("StageSelect", lockedWorld.Output.Trim());
		// Bear at (362, 170) is locked; back on the stage page, play must still refuse.
		var lockedCharacter = new HostRun(Enter + "; click 135 625; wait 1; click 362 170; wait 0.5; click 135 625; wait 0.5; click 640 625; wait 1; scene", Ready);
		Assert.EndsWith("StageSelect", lockedCharacter.Output.Trim());
	}

	[Fact]
	public void TheRatePopupComesBackAfterARemindAndStopsWhenDeclined() {
		// REMIND sets the count to 2. Three more visits pass without the dialog, and the fourth
		// brings it back, where DECLINED parks the count at -1.
		var run = new HostRun(Enter + "; dialog REMIND; prefs; find #1; " + Again + "; " + Again + "; " + Again + "; find #2; " + Again + "; dialog DECLINED; "
			+ Again + "; prefs", Ready + "; int = AndroidPlayCount = 5");
		string[] p = run.Parts();
		Assert.Equal(1, HostRun.Count(p[0], "RateUs: dialog open"));
		Assert.Contains("AndroidPlayCount = 2", p[0]);
		Assert.Equal(0, HostRun.Count(p[1], "RateUs: dialog open"));
		Assert.Equal(1, HostRun.Count(p[2], "RateUs: dialog open"));
		Assert.Contains("RateUs: answered DECLINED", p[2]);
		Assert.Contains("AndroidPlayCount = -1", p[2]);
	}

	[Fact]
	public void TheSecretWorldIsHiddenUntilDasDystopiaIsUnlocked() {
		// Das Dystopia is already selected, so the camera starts there and (928, 288) is its
		// right-hand neighbour.
		const string Saved = Ready + "; int = FirstBootComplete = 1; string = SelectedCharacter = CoolDude; string = SelectedStage = Das Dystopia";
		var hidden = new HostRun(Enter + "; click 928 288; wait 1; find Main Camera", Saved);
		// While hidden, the neighbour the click reaches sits at x 13. Once Das Dystopia is
		// unlocked, the secret world takes that slot at x 17, shown as ???? with six stars.
		Assert.Contains("Main Camera: active=True position=(13.00, -1.00, 0.00)", hidden.Output);
		var shown = new HostRun(Enter + "; click 928 288; wait 1; find Main Camera; gui", Saved + "; int = UnlockedStageDas Dystopia = 1");
		Assert.Contains("Main Camera: active=True position=(17.00, -1.00, 0.00)", shown.Output);
		Assert.Contains("Box \"????\\n\\n\\n\\n\" [StageDetails]", shown.Output);
		Assert.Equal(6, HostRun.Count(shown.Output, "[Star]"));
	}
}
