/*
 * Runs whole stages through HostRun scripts that enter from the title with Play, or with Logout to
 * sign out first, over prefs built by Prefs. AimedY, Positions and Score parse the printed find,
 * gui and prefs lines into block heights, positions and scores, which the tests compare across the
 * parts split at find #N steps. Kill drops the first block onto the player, for tests that need a
 * death before the run ends on its own. The nested InProcess class starts the host inside the test
 * process and reads BlockManager's fields directly. Since it shares one engine, it sits in a
 * collection with parallel runs turned off.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The stages (jobs 17 to 30) at 1280x720, reached as a player does: PLAY on the title, then PLAY in
/// stage select. With no input the run lasts about 6 s (score 580 on Green Hills): the starting
/// platform scrolls away and the player falls onto the bound. Fourteen key presses down and eleven up
/// put any first block at y 0, level with the player's head, and a slam then kills (score about 150).
/// Blocks rest at x 15.5 while aimed; the pause button is at (640, 35); in the game over view the
/// ranking, retry and stage buttons are at x 1000, y 120, 360 and 600.
/// </summary>
public class StageTests {
	/// <summary>
	/// Title PLAY, then stage select PLAY, then 1.5 s for the stage to load and spawn the first
	/// block.
	/// </summary>
	const string Play = "wait 6; click 640 585; wait 2; click 640 625; wait 1.5; ";
	/// <summary>
	/// On the title, (209, 585) and (810, 468) sign the player out before the same path into the
	/// stage.
	/// </summary>
	const string Logout = "wait 6; click 209 585; wait 0.5; click 810 468; wait 0.5; click 640 585; wait 2; click 640 625; wait 1.5; ";
	const string Blocks = "find IBlock; find LBlock; find JBlock; find SBlock; find ZBlock; find TBlock; find OBlock; ";
	/// <summary>
	/// Built by Keys, so static readonly rather than const. 14 downs reach the bottom row at -11,
	/// 11 ups bring the block back to 0, and left slams it.
	/// </summary>
	static readonly string Kill = Keys("down", 14) + Keys("up", 11) + "key left; ";

	/// <summary>
	/// Keys("up", 2) gives "key up; key up; ", ready to be joined to more commands.
	/// </summary>
	static string Keys(string key, int times) { return string.Concat(Enumerable.Repeat("key " + key + "; ", times)); }

	/// <summary>
	/// Marks the tutorial, first boot and first login attempt done, and the stage and character as
	/// owned. Secret World also gets Das Dystopia's unlock key. The online test strips
	/// FirstLoginAttempt from this string.
	/// </summary>
	static string Prefs(string stage = "Green Hills", string control = "Gestures", string character = "CoolDude") {
		return "int = CompletedTutorial = 1; int = FirstBootComplete = 1; int = FirstLoginAttempt = 1; string = SelectedStage = " + stage
			+ "; int = UnlockedStage" + stage + " = 1; string = ControlStyle = " + control + "; string = SelectedCharacter = " + character
			+ "; int = Unlocked" + character + " = 1" + (stage == "Secret World" ? "; int = UnlockedStageDas Dystopia = 1" : "");
	}

	/// <summary>The y of every block that `find` showed aimed at x 15.5, in order.</summary>
	static float[] AimedY(string text) {
		// Only active blocks at exactly x 15.50 count, so a slammed block drops out of the list;
		// the y group allows a minus sign.
		return Regex.Matches(text, "Block: active=True position=\\(15\\.50, (-?[\\d.]+),").Cast<Match>()
			.Select(m => Num(m.Groups[1].Value)).ToArray();
	}

	/// <summary>The numbers (x, y) of each `find NAME` line, in order.</summary>
	static float[][] Positions(string text, string name) {
		// Anchored at a line start in multiline mode, so a short name cannot match inside a longer
		// one such as "IBlock:". The name is escaped.
		return Regex.Matches(text, "^" + Regex.Escape(name) + ": active=\\w+ position=\\((-?[\\d.]+), (-?[\\d.]+),", RegexOptions.Multiline).Cast<Match>()
			.Select(m => new[] { Num(m.Groups[1].Value), Num(m.Groups[2].Value) }).ToArray();
	}

	/// <summary>
	/// Invariant culture, so "15.50" parses the same under any locale.
	/// </summary>
	static float Num(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	/// <summary>
	/// Takes the last ScoreText value in the text; Last throws when no ScoreText line was printed.
	/// </summary>
	static int Score(string text) { return int.Parse(Regex.Matches(text, "ScoreText: .* text=\"(\\d+)\"").Cast<Match>().Last().Groups[1].Value); }

	[Fact]
	public void RunScoresScrollsOneBlockAtATimeAndFlashesLightning() {
		var run = new HostRun(Play + "scene; find ScoreText; find Ground1; find Background1; find Lightning; " + Blocks + "find #1; wait 5; find ScoreText; find Ground1; find Background1; find Lightning; find IBlock",
			Prefs("Das Dystopia"));
		string[] p = run.Parts();
		Assert.Contains("Das Dystopia", run.Output);
		Assert.Single(AimedY(p[0]));
		// Over the 5 s wait the score grows by more than 400.
		Assert.True(Score(p[1]) > Score(p[0]) + 400);
		Assert.True(Positions(p[1], "Ground1")[0][0] < Positions(p[0], "Ground1")[0][0] - 10);
		// The background's threshold of 5 is half the ground's 10.
		Assert.True(Positions(p[1], "Background1")[0][0] < Positions(p[0], "Background1")[0][0] - 5);
		Assert.NotEqual(Positions(p[0], "Lightning")[0][0], Positions(p[1], "Lightning")[0][0]);
		// The blocks' shared material shifts hue as the run goes.
		Assert.NotEqual(Regex.Match(p[0], "IBlock: .* color=(.*)").Groups[1].Value, Regex.Match(p[1], "IBlock: .* color=(.*)").Groups[1].Value);
	}

	[Fact]
	public void KeysMoveSlamAndRotateTheBlock() {
		// Two ups, then three downs and right. After find #1 come fourteen downs and left, to
		// slam.
		var run = new HostRun(Play + Blocks + "key up; key up; " + Blocks + "key down; key down; key down; key right; " + Blocks + "find #1; " + Keys("down", 14) + "key left; wait 0.1; " + Blocks, Prefs());
		float[] y = AimedY(run.Output);
		// Fourteen more steps down pass the bottom row: the invalid sound, and only then.
		Assert.DoesNotContain("sound: invalid", run.Parts()[0]);
		Assert.Contains("sound: invalid", run.Parts()[1]);
		Assert.Equal(3, y.Length);
		// Two ups give y0 + 2, and three downs from there give y0 - 1.
		Assert.Equal(y[0] + 2, y[1]);
		Assert.Equal(y[0] - 1, y[2]);
		// Rotations of aimed blocks only, in the same order as their y values.
		int[] turn = Regex.Matches(run.Output, "position=\\(15\\.50, [^)]*\\) rotation=(\\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		Assert.Equal(turn[0], turn[1]);
		// Right turns the block 270 degrees mod 360, so 90 becomes 0 and 0 becomes 270.
		Assert.Equal((turn[0] + 270) % 360, turn[2]);
	}

	[Fact]
	public void TouchButtonsMoveRotateSlamAndJump() {
		// Taps at x 1170 hit the right-hand column: y 180 is Up, 600 is Down and 400 is Rotate.
		// (900, 400) falls in Slam, which spans x 747 to 1067. The press at (300, 360) on the left
		// jumps.
		var run = new HostRun(Play + "gui; " + Blocks + "tap 1170 180; " + Blocks + "tap 1170 600; tap 1170 600; " + Blocks + "tap 1170 400; tap 900 400; wait 0.1; "
			+ Blocks + "find #1; press 300 360 0.2; find PlayerCharacter; wait 0.5; gui; wait 3; gui", Prefs(control: "Button"));
		string[] p = run.Parts();
		// The buttons fade in from the run's start, then out again (always show is off).
		const string Down = "Box \"\" [Down] (1067, 507, 213, 213)";
		Assert.Contains(Down + " alpha=0.0", p[0]);
		// After find #1 the first gui shows Down with no alpha suffix, and the second, 3 s later,
		// shows it at 0.00.
		Assert.Equal(new[] { Down, Down + " alpha=0.00" }, p[1].Split('\n').Where(l => l.StartsWith(Down)));
		Assert.Contains("Box \"\" [Slam] (747, 80, 320, 640)", p[0]);
		Assert.Contains("Box \"\" [Up] (1067, 80, 213, 213)", p[0]);
		Assert.Contains("Box \"\" [Rotate] (1067, 293, 213, 213)", p[0]);
		Assert.Contains("Box \"\" [Down] (1067, 507, 213, 213)", p[0]);
		float[] y = AimedY(p[0]);
		// One up, then two downs.
		Assert.Equal(new[] { y[0], y[0] + 1, y[0] - 1 }, y);
		Assert.True(Positions(p[1], "PlayerCharacter")[0][1] > 0);
	}

	[Fact]
	public void GesturesDragTapSwipeAndJump() {
		// A 150 px drag up and a 100 px drag down move 3 and 2 rows, about 50 px a row. The tap
		// rotates, and the 200 px sideways drag in 0.06 s slams.
		var run = new HostRun(Play + "gui; " + Blocks + "drag 900 400 900 250 0.3; " + Blocks + "drag 900 250 900 350 0.3; tap 900 400; " + Blocks
			+ "drag 1000 400 800 400 0.06; wait 0.1; " + Blocks + "find #1; press 300 600 0.2; find PlayerCharacter", Prefs());
		string[] p = run.Parts();
		// Gestures mode draws no slam button.
		Assert.DoesNotContain("[Slam]", p[0]);
		float[] y = AimedY(p[0]);
		Assert.Equal(new[] { y[0], y[0] + 3, y[0] + 1 }, y);
		Assert.True(Positions(p[1], "PlayerCharacter")[0][1] > 0);
	}

	/// <summary>A touch held 12 frames (Began, 10 held, Ended) takes off once and rises as high as space held 12 frames.</summary>
	[Theory]
	[InlineData("Button", 360)]
	[InlineData("Gestures", 600)]
	public void ATouchJumpRisesAsHighAsASpaceJumpHeldAsLong(string control, int y) {
		// Reads the height 0.3 s after a 0.2 s touch, waits 1.2 s to land, then reads it again
		// after space is held 0.24 s.
		var run = new HostRun(Play + "press 300 " + y + " 0.2; wait 0.3; find PlayerCharacter; wait 1.2; hold space 0.24; wait 0.3; find PlayerCharacter", Prefs(control: control));
		float[][] peaks = Positions(run.Output, "PlayerCharacter");
		// The two heights must agree within 0.3 units.
		Assert.Equal(peaks[1][1], peaks[0][1], 0.3f);
	}

	[Fact]
	public void JumpRisesHigherWhenHeldAndSpeedsTheWorldUntilLanding() {
		// Ground1 is sampled 0.1 s apart while walking, then right after a tap of space. After
		// find #1 it is sampled again once landed, before a 0.3 s held jump.
		var run = new HostRun(Play + "find Ground1; wait 0.1; find Ground1; key space; wait 0.1; find Ground1; wait 0.1; find Ground1; find PlayerCharacter; wait 0.5; "
			+ "find #1; wait 0.5; find Ground1; wait 0.1; find Ground1; hold space 0.3; wait 0.1; find PlayerCharacter", Prefs());
		string[] p = run.Parts();
		float[][] before = Positions(p[0], "Ground1"), after = Positions(p[1], "Ground1");
		// Ground travel per 0.1 s is 0.2 to 0.24 units while walking and 0.31 to 0.35 just after
		// the jump.
		float walk = before[0][0] - before[1][0], boosted = before[2][0] - before[3][0];
		Assert.InRange(walk, 0.2f, 0.24f);
		Assert.InRange(boosted, 0.31f, 0.35f);
		// Once landed, the travel per step matches walking to two decimals.
		Assert.Equal(walk, after[0][0] - after[1][0], 2);
		float tapped = Positions(p[0], "PlayerCharacter")[0][1], held = Positions(p[1], "PlayerCharacter")[0][1];
		Assert.InRange(tapped, -0.5f, 1.5f);
		// A 0.3 s hold climbs more than 3 units above the tapped jump.
		Assert.True(held > tapped + 3);
	}

	[Fact]
	public void DeathByABlockSubmitsTheScoreExplodesTheBlocksAndShowsTheResults() {
		var run = new HostRun(Play + "find StartingBlock2; " + Kill + "wait 0.7; gui; find #1; wait 1.5; find StartingBlock2; wait 2; gui; prefs",
			Prefs() + "; int = Coins = 7");
		string[] p = run.Parts();
		Assert.Contains("killed yourself", p[0]);
		Assert.Matches("GooglePlay: score \\d+ submitted to GOOGLE_LEADERBOARD_ID_GREEN_HILLS", p[0]);
		Assert.DoesNotContain("RUN OVER", p[0]);
		// StartingBlock2 is at exactly -3 just after the death and has moved 1.5 s later, once the
		// blocks explode.
		Assert.Equal(-3f, Positions(p[0], "StartingBlock2")[0][1]);
		Assert.NotEqual(-3f, Positions(p[1], "StartingBlock2")[0][1]);
		Assert.Contains("Box \"RUN OVER\" [PauseTitle]", p[1]);
		// No coin was picked up, so the seeded 7 stay.
		Assert.Contains("Coins = 7", p[1]);
	}

	[Fact]
	public void GameOverViewCountsDownAndOffersRankingSharingRetryAndStageSelect() {
		// At 10.5 s the roughly 6 s run is over and the count-down is under way; space skips it.
		// Then (1000, 120) opens the ranking, (45, 450) and (45, 600) share, and (640, 380) closes
		// the popup. (1000, 360) retries, and (1000, 600) goes to stage select.
		var run = new HostRun(Play + "wait 10.5; gui; find #1; key space; wait 0.1; gui; find #2; click 1000 120; click 45 450; click 45 600; wait 1; gui; find #3; "
			+ "click 640 380; wait 0.1; click 1000 360; wait 0.1; find ScoreText; wait 10; click 1000 600; wait 0.5; scene", Prefs());
		string[] p = run.Parts();
		Assert.Contains("Box \"580\" [box] (487, 180, 320, 90)", p[0]);
		Assert.Contains("Box \"NEW HIGHSCORE\" [ScoreLabel]", p[0]);
		Assert.Contains("Box \"TOTAL\" [ScoreLabel]", p[0]);
		// Before the skip, the distance-left row is not yet shown.
		Assert.DoesNotContain("Box \"420\" [box] (487, 270, 320, 90)", p[0]);
		// 1000 - 580 = 420 left to unlock the next world.
		Assert.Contains("Box \"420\" [box] (487, 270, 320, 90)", p[1]);
		// 20 pieces span 1000 units, so 20 * 580 / 1000 = 11.6, rounded down to 11.
		Assert.Equal(11, HostRun.Count(p[1], "[BridgePiece]"));
		Assert.Contains("GooglePlay: showing leaderboard GOOGLE_LEADERBOARD_ID_GREEN_HILLS: 1. Player 580", p[2]);
		Assert.Contains("Facebook: feed post: I just scored 580 on Green Hills in Hazumino!", p[2]);
		Assert.Contains("Twitter: posted \"I just scored 580 on Green Hills in #Hazumino!\"", p[2]);
		Assert.Contains("Box \"SCORE POSTED TO TWITTER!\" [Popup]", p[2]);
		// The retry restarted the score.
		Assert.True(Score(p[3]) < 100);
		Assert.EndsWith("StageSelect", p[3].Trim());
	}

	[Fact]
	public void ReachingTheDistanceUnlocksTheNextWorldWithCoinsAndGoLoadsIt() {
		// 13 s holds the whole run and its count-down; (1000, 360) is GO.
		var run = new HostRun(Play + "wait 13; gui; prefs; find #1; click 496 740; click 496 664; click 1000 360; wait 1; scene",
			Prefs() + "; int = ProgressGreen Hills = 950; int = Coins = 5");
		string[] p = run.Parts();
		Assert.Contains("Box \"NEW WORLD UNLOCKED\" [Subtitle]", p[0]);
		Assert.Contains("Box \"SALOON\" [box]", p[0]);
		Assert.Contains("Box \"+10\" [CoinsUnlock]", p[0]);
		// 950 + 580 = 1530, past the 1000 needed.
		Assert.Contains("ProgressGreen Hills = 1530", p[0]);
		Assert.Contains("UnlockedStageSaloon = 1", p[0]);
		Assert.Contains("Coins = 15", p[0]);
		// The saved prefs file holds the same 15, tab-separated.
		Assert.Contains("int\tCoins\t15", File.ReadAllText(run.PrefsFile));
		Assert.Contains("Facebook: feed post: I just unlocked Saloon in Hazumino!", p[1]);
		Assert.EndsWith("Saloon", p[1].Trim());
	}

	[Fact]
	public void PauseShowsTheRunMutesAndResumesRetriesOrLeaves() {
		// (640, 35) pauses, and the score is read twice 1 s apart. (290, 580) and (450, 580) mute
		// music and all sound, and (1000, 360) resumes. Escape pauses again and (1000, 120)
		// restarts; escape and (1000, 600) then leave.
		var run = new HostRun(Play + "click 640 35; wait 0.2; gui; find ScoreText; wait 1; find ScoreText; click 290 580; click 450 580; prefs; find #1; click 1000 360; wait 1; find ScoreText; "
			+ "find #2; key escape; wait 0.1; gui; click 1000 120; wait 0.3; find ScoreText; find #3; key escape; click 1000 600; wait 0.5; scene; find AUDIOMANAGER", Prefs());
		string[] p = run.Parts();
		Assert.Contains("Box \"PAUSED\" [PauseTitle]", p[0]);
		Assert.Contains("Box \"0\" [box] (487, 270, 320, 90)", p[0]);
		Assert.Contains("Box \"1000\" [box] (487, 360, 320, 90)", p[0]);
		var scores = Regex.Matches(p[0], "text=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		// Both ScoreText values, taken 1 s apart while paused, match.
		Assert.Equal(scores[0], scores[1]);
		Assert.Contains("MutedMusic = 1", p[0]);
		Assert.Contains("MutedAll = 1", p[0]);
		Assert.True(Score(p[1]) > int.Parse(scores[0]) + 50);
		Assert.Contains("Box \"PAUSED\" [PauseTitle]", p[2]);
		// The restart puts the score below the paused one.
		Assert.True(Score(p[2]) < int.Parse(scores[0]));
		Assert.Contains("[MusicMutedButton]", p[2]);
		// The audio manager is gone once stage select has loaded.
		Assert.EndsWith("StageSelect\nAUDIOMANAGER: not in the scene", p[3].Trim());
	}

	[Fact]
	public void OnlineTheBestScoreIsToldAndPassingItShowsTheNewHighscoreText() {
		var run = new HostRun(Play + Kill + "wait 5; click 1000 360; find #1; wait 2.5; gui; find HighscoreText; wait 0.5; find HighscoreText; wait 0.5; find HighscoreText; wait 0.5; find HighscoreText",
			Prefs().Replace("int = FirstLoginAttempt = 1; ", ""));
		string[] p = run.Parts();
		// The score submitted at the first run's death, before the retry at (1000, 360).
		string score = Regex.Match(p[0], "score (\\d+) submitted").Groups[1].Value;
		Assert.Contains("Box \"YOU HAVE THE HIGHSCORE OF " + score + "\" [Guide]", p[1]);
		// At least one of the four samples has slid into x -10 to 40.
		Assert.Contains(Positions(p[1], "HighscoreText"), q => q[0] > -10 && q[0] < 40);
	}

	[Fact]
	public void AnAchievementIsReportedOncePerDevice() {
		// Two deaths in two runs, the second after the retry at (1000, 360).
		var run = new HostRun(Play + Kill + "wait 5; click 1000 360; wait 1; " + Kill + "wait 1; prefs", Prefs());
		Assert.Equal(2, HostRun.Count(run.Output, "killed yourself"));
		// Reported once, and then remembered under the achievement's own prefs key.
		Assert.Equal(1, HostRun.Count(run.Output, "GooglePlay: achievement unlocked: achievement_whoops"));
		Assert.Contains("achievement_whoops = 1", run.Output);
	}

	[Fact]
	public void UnityChanSpeaksWithItsAchievementAndShowsFaceButtons() {
		// (100, 10) is smile and (100, 32) is angry; the press at (1000, 300) holds a touch.
		var run = new HostRun(Play + "wait 1; key space; wait 0.2; gui; click 100 10; find Model; click 100 32; press 1000 300 0.2; find Model", Prefs(character: "UnityChan"));
		Assert.Contains("GooglePlay: achievement unlocked: achievement_unitychan", run.Output);
		Assert.Contains("sound: start run", run.Output);
		Assert.Matches("sound: jump [123]", run.Output);
		Assert.Contains("play jump", run.Output);
		// Smile, then angry with the face layer up while the touch is held.
		Assert.Matches("Model: .* state=smile ", run.Output);
		Assert.Matches("Model: .* state=angry .*layer1=0\\.9", run.Output);
		Assert.Contains("Button \"smile\" [button] (0, 0, 200, 20)", run.Output);
		Assert.Contains("Button \"angry\" [button] (0, 22, 200, 20)", run.Output);
	}

	[Fact]
	public void FpsCounterIsDrawn() {
		var run = new HostRun(Play + "wait 1; gui", Prefs());
		// A 100 by 50 box at (590, 670) ends at x 690 and y 720, centred on the bottom edge.
		Assert.Contains("Box \"50\" [box] (590, 670, 100, 50)", run.Output);
	}

	[Fact]
	public void ReturnReloadsTheLevelAndHShowsTheHighscoreText() {
		// Return reloads the level, and h brings in the highscore text.
		var run = new HostRun(Play + "wait 2; find ScoreText; find HighscoreText; key return; wait 0.1; find ScoreText; key h; wait 0.2; find HighscoreText", Prefs());
		float[][] text = Positions(run.Output, "HighscoreText");
		Assert.True(Score(run.Output) < 20);
		// One spawn line per load: the start and the reload.
		Assert.Equal(2, HostRun.Count(run.Output, "spawn 5"));
		// Before h, the text waits off-screen at x -50.
		Assert.Equal(-50f, text[0][0]);
		Assert.InRange(text[1][0], -10f, 40f);
	}

	// The rules the stage jobs rest on.

	[Fact]
	public void ProgressUnlocksDasDystopiasSecretButSecretWorldUnlocksNothing() {
		// 4990 units already travelled; (1250, 30) closes the unlock view.
		var dystopia = new HostRun(Play + "wait 13; gui; prefs; find #1; click 1250 30; wait 0.1; gui", Prefs("Das Dystopia") + "; int = ProgressDas Dystopia = 4990");
		string[] p = dystopia.Parts();
		Assert.Contains("Box \"SECRET WORLD\" [box]", p[0]);
		Assert.Contains("GooglePlay: achievement unlocked: achievement_secretworld", p[0]);
		Assert.Contains("UnlockedFinalStageEarly = 1", p[0]);
		Assert.Contains("UnlockedUnityChan = 1", p[0]);
		Assert.Contains("Box \"RUN OVER\" [PauseTitle]", p[1]);

		// 5990 + 410 = 6400 over the 14 s run.
		var secret = new HostRun(Play + "wait 14; gui; prefs", Prefs("Secret World") + "; int = ProgressSecret World = 5990");
		Assert.Contains("Secret World", secret.Output);
		Assert.Contains("ProgressSecret World = 6400", secret.Output);
		Assert.Contains("Box \"0\" [box] (487, 270, 320, 90)", secret.Output);
		Assert.DoesNotContain("NEW WORLD UNLOCKED", secret.Output);
		Assert.DoesNotContain("UnlockedFinalStageEarly", secret.Output);
		Assert.DoesNotContain("UnlockedUnityChan", secret.Output);
		// Nor when its count-down is skipped.
		var skipped = new HostRun(Play + "wait 9; key space; wait 1.5; gui; prefs", Prefs("Secret World") + "; int = ProgressSecret World = 5600");
		Assert.Contains("ProgressSecret World = 6010", skipped.Output);
		Assert.DoesNotContain("NEW WORLD UNLOCKED", skipped.Output);
	}

	[Fact]
	public void TheBridgeGrowsWithTheCountdownOrTheSkipAlike() {
		string prefs = Prefs() + "; int = ProgressGreen Hills = 200";
		// The same death, once with the count-down running out and once skipped at 4.5 s.
		var counted = new HostRun(Play + Kill + "wait 9; gui", prefs);
		var skipped = new HostRun(Play + Kill + "wait 4.5; key space; gui", prefs);
		int score = int.Parse(Regex.Match(counted.Output, "score (\\d+) submitted").Groups[1].Value);
		// With 200 of 1000 units travelled, 1000 - 200 - score remain, for example 650 for a score
		// of 150.
		string left = "Box \"" + (800 - score) + "\" [box] (487, 270, 320, 90)";
		// Integer division: a score of 150 gives 20 * 350 / 1000 = 7 pieces.
		int pieces = 20 * (200 + score) / 1000;
		Assert.Contains(left, counted.Output);
		Assert.Contains(left, skipped.Output);
		// Only the text after the results title is counted, so pieces from earlier views are left
		// out.
		Assert.Equal(pieces, HostRun.Count(counted.After("[PauseTitle]"), "[BridgePiece]"));
		Assert.Equal(pieces, HostRun.Count(skipped.After("[PauseTitle]"), "[BridgePiece]"));
	}

	[Fact]
	public void ClosingTheUnlockViewASkipOpenedReturnsToTheResults() {
		// 950 + 580 passes 1000, so the skip opens the unlock view; (1250, 30) closes it.
		var run = new HostRun(Play + "wait 10.5; key space; click 1250 30; wait 0.5; gui", Prefs() + "; int = ProgressGreen Hills = 950");
		Assert.Contains("Box \"0\" [box] (487, 270, 320, 90)", run.After("[PauseTitle]"));
		// The full 20 pieces and 0 left.
		Assert.Equal(20, HostRun.Count(run.After("[PauseTitle]"), "[BridgePiece]"));
	}

	[Fact]
	public void AHeldMoveButtonRepeatsOnlyAfterItsDelay() {
		// Each press at (1170, 180) holds Up.
		var run = new HostRun(Play + Blocks + "press 1170 180 0.35; " + Blocks + "press 1170 180 1; " + Blocks + "press 1170 180 0.35; " + Blocks, Prefs(control: "Button"));
		float[] y = AimedY(run.Output);
		// A 0.35 s hold moves one row and a 1 s hold moves six, giving y0, +1, +7 and +8.
		Assert.Equal(new[] { y[0], y[0] + 1, y[0] + 7, y[0] + 8 }, y);
	}

	[Fact]
	public void OfflineNoAchievementIsReportedAndRankingOffersTheMenu() {
		// (1000, 120) asks for the ranking offline, then (810, 477) takes the popup's menu choice.
		var run = new HostRun(Logout + Kill + "wait 4; click 1000 120; wait 0.1; gui; click 810 477; wait 0.5; scene; prefs", Prefs());
		Assert.Contains("killed yourself", run.Output);
		Assert.DoesNotContain("achievement_whoops", run.Output);
		Assert.Contains("Box \"OFFLINE\\n\\nYOU MUST BE LOGGED IN TO USE LEADERBOARDS. RETURN TO MAIN MENU AND LOGIN?\" [Popup]", run.Output);
		// Newlines on both sides, so only a whole MainMenu line matches.
		Assert.Contains("\nMainMenu\n", run.Output);
	}

	/// <summary>
	/// Rules read from the scripts' own state, in this process: the host's start and commands, then
	/// the block manager's fields. The engine is one per process, so these run alone.
	/// </summary>
	[Collection("Stage engine")]
	public class InProcess {
		/// <summary>
		/// Captures console output for one in-process host run. Disposing restores the console and
		/// fails the test on any printed exception.
		/// </summary>
		sealed class Live : IDisposable {
			readonly StringWriter _out = new StringWriter();
			readonly TextWriter _console = Console.Out;

			public Live(string prefs) {
				// A fresh temp file per run, so runs never share prefs.
				string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
				// "int = Coins = 7; ..." becomes lines such as "int\tCoins\t7".
				File.WriteAllText(file, prefs.Replace("; ", "\n").Replace(" = ", "\t"));
				Console.SetOut(_out);
				// The time scale and random state belong to the one engine in the process, so each
				// run resets them.
				Time.timeScale = 1f;
				UnityEngine.Random.Seed(1);
				Host.Start(file);
				Do(Play);
			}
			/// <summary>
			/// Reads the singleton on every call, so it follows a reload.
			/// </summary>
			public BlockManager Manager { get { return BlockManager.Instance; } }
			public void Do(string commands) {
				// The same "; " split as the scripts, with each step run in order.
				foreach (string c in commands.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries)) Host.Execute(c.Trim());
			}
			public void Dispose() {
				Console.SetOut(_console);
				Assert.DoesNotContain("Exception:", _out.ToString());
			}
		}

		/// <summary>
		/// For each score, sets _score, lets 0.1 s pass so the manager can recompute, then reads
		/// globalVelocity.
		/// </summary>
		static float[] Speeds(string stage, params int[] scores) {
			using (var live = new Live(Prefs(stage))) {
				Assert.Equal(stage, Application.loadedLevelName);
				return scores.Select(s => {
					live.Manager._score = s;
					live.Do("wait 0.1");
					return live.Manager.globalVelocity;
				}).ToArray();
			}
		}

		static void Near(float[] expected, float[] actual) {
			Assert.Equal(expected.Length, actual.Length);
			for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 3);
		}

		[Fact]
		public void SpeedRisesAtEachThousandSlowsPast6000AndEachStageKeepsItsStep() {
			// Green Hills: -4.4 past 1000 and -5.0 past 6000, then only 0.2 more by 8000.
			Near(new[] { -4.4f, -5.0f, -5.2f }, Speeds("Green Hills", 1001, 6001, 8001));
			// Trip: -5/3 ≈ -1.667 at 334. Past 1000 it is (-1.667 - 0.4) * 2 ≈ -4.133, and past
			// 2000 (-4.133 - 0.4) / 3 ≈ -1.511.
			Near(new[] { -5f / 3, (-5f / 3 - 0.4f) * 2, ((-5f / 3 - 0.4f) * 2 - 0.4f) / 3 }, Speeds("Trip", 334, 1001, 2001));
			// Das Dystopia steps 0.25 per thousand; Secret World holds -6.4 at both.
			Near(new[] { -5.9f, -6.15f }, Speeds("Das Dystopia", 1001, 2001));
			Near(new[] { -6.4f, -6.4f }, Speeds("Secret World", 1001, 2001));
		}

		/// <summary>The boost and its ease as the player's jump and peak ask for them, with the player on the ground.</summary>
		[Fact]
		public void AJumpBoostEasesBackToTheBaseSpeedAndTheBlocksFollowEachStep() {
			using (var live = new Live(Prefs())) {
				var manager = live.Manager;
				float cruising = manager.globalVelocity;
				// The boost and its easing are started by hand, with no jump.
				manager.JumpSpeedBoostOn();
				manager.speedDecreasing = true;
				live.Do("wait 0.1");
				// Velocities are negative, so the boost is 0.1 to 1.9 faster than cruising.
				Assert.InRange(Block.velocity, cruising - 1.9f, cruising - 0.1f);
				Assert.Equal(manager.globalVelocity, Block.velocity);
				live.Do("wait 1");
				// Within 1 s the easing has ended.
				Assert.False(manager.speedDecreasing);
				Assert.Equal(cruising, Block.velocity);
			}
		}

		[Fact]
		public void BlocksStopAtElevenWithTheInvalidSoundAndCoinsCapAt9999() {
			using (var live = new Live(Prefs())) {
				var manager = live.Manager;
				var block = manager.activeBlock.GetComponent<Block>();
				// 15 ups reach the top row at 11, and the extra presses play the invalid sound.
				live.Do(Keys("up", 15));
				Assert.Equal(11f, block._fixedY);
				Assert.Same(manager.invalidSound, manager.audio.clip);
				live.Do(Keys("down", 1));
				Assert.Equal(10f, block._fixedY);
				Assert.Same(manager.blockActionSound, manager.audio.clip);
				// 25 downs from 10 stop at -11.
				live.Do(Keys("down", 25));
				Assert.Equal(-11f, block._fixedY);
				Assert.Same(manager.invalidSound, manager.audio.clip);

				// Coins sit at the 9999 cap, with the round's count one short.
				manager.coins = 9999;
				manager.coinsCollectedThisRound = 9998;
				// The coin is two units ahead of the player, in its path.
				manager.SpawnNewCoin(GameObject.Find("PlayerCharacter").transform.position + Vector3.right * 2);
				live.Do("wait 1");
				Assert.Equal(9999, manager.coins);
				Assert.Equal(9999, manager.coinsCollectedThisRound);
				// The pickup text still reads +1 or +10, though the totals did not grow.
				Assert.Matches("^\\+(1|10)$", GameObject.Find("CoinPickupText").GetComponent<TextMesh>().text);
				live.Do("wait 8");
				Assert.True(manager.gameOver);
				// The capped total is what game over saves.
				Assert.Equal(9999, PlayerPrefs.GetInt("Coins"));
			}
		}

		[Fact]
		public void HazardStagesSendAHazardAtThePlayerPastTheirInterval() {
			using (var live = new Live(Prefs("Starfield"))) {
				var player = GameObject.Find("PlayerCharacter");
				// A score past the 1500 interval.
				live.Manager._score = 1501;
				live.Do("wait 0.02");
				var hazard = live.Manager.inUseContainer.transform.Find("Hazard");
				Assert.NotNull(hazard);
				// The hazard comes at the player's height plus 0.5.
				Assert.Equal(player.transform.position.y + 0.5f, hazard.position.y, 3);
				live.Do("wait 3.5");
				Assert.False(player.GetComponent<PlayerCharacter>().alive);
				// The dead player rests near -1.5.
				Assert.Equal(-1.5f, player.transform.position.y, 1);
			}
			// Green Hills sends no hazard at the same score.
			using (var live = new Live(Prefs())) {
				live.Manager._score = 1501;
				live.Do("wait 0.02");
				Assert.Null(live.Manager.inUseContainer.transform.Find("Hazard"));
			}
		}
	}
}

/// <summary>
/// Tests in this collection share the one engine and run one at a time.
/// </summary>
[CollectionDefinition("Stage engine", DisableParallelization = true)]
public class StageEngineCollection {
}
