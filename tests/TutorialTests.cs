using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The tutorial (jobs 8-10), reached as on a first run: PLAY on the title. The run reaches a gap
/// about 13 s in (a tap on the left half jumps it), then stops for the block lesson 6 s later.
/// </summary>
public class TutorialTests {
	const string ToTutorial = "wait 6; click 640 585; ";
	const string ToLesson = ToTutorial + "wait 13; tap 200 360; wait 6; ";
	static string Keys(string key, int times) { return string.Concat(Enumerable.Repeat("key " + key + "; ", times)); }

	/// <summary>The lines `find NAME` printed, in order.</summary>
	static string[] Finds(HostRun run, string name) {
		return Regex.Matches(run.Output, "^" + name + ": .*$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Value).ToArray();
	}

	[Fact]
	public void WalkThroughTeachesTheBlocksAndEndsInStageSelect() {
		var run = new HostRun(ToTutorial + "wait 1.1; gui; wait 11.9; tap 200 360; wait 6; "
			+ "drag 1000 400 1000 300 0.5; drag 1000 300 1000 400 0.5; tap 1000 360; wait 0.1; drag 1100 360 900 360 0.1; "
			+ "wait 9; find CoinPickupText; wait 5; scene; prefs");
		const string greeting = "WELCOME TO HAZUMINO! MY NAME IS CHIP!";
		string typed = Regex.Match(run.Output, "Box \"([^\"]*)\" \\[Guide\\]").Groups[1].Value;
		Assert.True(typed.Length > 0 && typed.Length < greeting.Length && greeting.StartsWith(typed), "typing: " + typed);
		string[] messages = { greeting, "GRAB THE COINS!", "TAP THE LEFT SIDE TO JUMP!", "THE POWER OF BLOCKS! :D",
			"DRAG UP AND DOWN TO MOVE THE BLOCK", "TAP TO ROTATE BLOCK", "SWIPE TO SLAM BLOCK",
			"BUILD A BRIDGE WITH THE BLOCKS TO RUN AS FAR AS YOU CAN!", "CONGRATULATIONS YOU'VE COMPLETED THE TUTORIAL!" };
		var at = messages.Select(m => run.Output.IndexOf(m + "\n", System.StringComparison.Ordinal)).ToArray();
		Assert.True(at.All(i => i >= 0) && at.SequenceEqual(at.OrderBy(i => i)), string.Join(", ", at));
		// The "+1" rose from above the runner (x -15, z 0.5) after the coins.
		Assert.Matches(@"CoinPickupText: active=True position=\(-15\.00, [2-9]\.\d\d, 0\.50\).* text=""\+1""", Finds(run, "CoinPickupText")[0]);
		Assert.Contains("StageSelect\n", run.After("CONGRATULATIONS"));
		Assert.Contains("Coins = 1\n", run.Output);
		Assert.Contains("CompletedTutorial = 1\n", run.Output);
	}

	[Fact]
	public void FallingIntoTheGapSavesACheckpointAndRetriesFromIt() {
		var run = new HostRun(ToTutorial + "wait 20; scene; prefs; find StartingBlocks; gui; wait 2.4; gui");
		Assert.Matches(@"\n(OUCH|OW|OH DEAR|WHOOPS)!\n", run.Output);
		Assert.Contains("checkpoint -51\n", run.Output);
		Assert.Contains("\nTutorial\n", run.Output.Substring(run.Output.IndexOf("checkpoint")));
		Assert.Contains("TutorialCheckpointX = -51\n", run.Output);
		// Reloaded with the ground put back at the checkpoint, two seconds before; then the same messages.
		Assert.Matches(@"StartingBlocks: active=True position=\(-5[1-3]\.\d\d", Finds(run, "StartingBlocks")[0]);
		Assert.Contains("Box \"LET'S TRY AGAIN :)\" [Guide]", run.Output);
		Assert.Contains("Box \"TAP THE LEFT SIDE TO JUMP!\" [Guide]", run.Output);
	}

	[Fact]
	public void PauseButtonStopsTheRunAndQuitGoesToTheMainMenu() {
		var run = new HostRun(ToTutorial + "wait 3; click 35 35; find StartingBlocks; wait 2; find StartingBlocks; gui; "
			+ "click 35 35; wait 1; find StartingBlocks; click 35 35; click 640 360; wait 1; scene");
		var ground = Finds(run, "StartingBlocks");
		Assert.Equal(ground[0], ground[1]);
		Assert.NotEqual(ground[1], ground[2]);
		Assert.Contains("Box \"\" [PauseBackground] (0, 0, 1280, 720)", run.Output);
		Assert.Contains("Button \"\" [QuitButton] (480, 280, 320, 160)", run.Output);
		Assert.EndsWith("MainMenu\n", run.Output);
	}

	// The rules under the jobs.

	[Fact]
	public void BlockLessonHoldsTheRunUntilAllFourActionsWereUsed() {
		// Up, down and a slam high over the runner, but no rotation yet.
		var run = new HostRun(ToLesson + Keys("up", 8) + "key down; key left; wait 3; find StartingBlocks; wait 2; find StartingBlocks; "
			+ "key right; wait 3; find StartingBlocks");
		var ground = Finds(run, "StartingBlocks");
		Assert.Equal(ground[0], ground[1]);
		Assert.DoesNotContain("BUILD A BRIDGE", run.Output.Substring(0, run.Output.IndexOf(ground[1])));
		Assert.NotEqual(ground[1], ground[2]);
		Assert.Contains("BUILD A BRIDGE WITH THE BLOCKS TO RUN AS FAR AS YOU CAN!\n", run.Output);
	}

	[Fact]
	public void AJumpOnceTheBlocksAreInUseEasesTheRunBackFromItsPeak() {
		var run = new HostRun(ToLesson + "drag 1000 400 1000 300 0.5; drag 1000 300 1000 400 0.5; tap 1000 360; wait 0.1; drag 1100 360 900 360 0.1; wait 2; "
			+ "tap 200 360; wait 0.04; find StartingBlocks; wait 0.12; find StartingBlocks; wait 0.28; find StartingBlocks; wait 0.12; find StartingBlocks");
		float[] x = Finds(run, "StartingBlocks").Select(l => float.Parse(Regex.Match(l, @"position=\((-?[\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		float rising = x[0] - x[1], falling = x[2] - x[3];
		Assert.InRange(rising, 0.3f, 0.4f);
		Assert.True(falling < rising / 2, rising + " then " + falling);
	}

	[Fact]
	public void ABlockHittingTheRunnerKillsIt() {
		// The block to row 3 whatever its shape, slammed, and the runner jumps into its path.
		var run = new HostRun(ToLesson + Keys("down", 15) + Keys("up", 14) + "key left; hold space 0.1; wait 1; prefs; wait 4; scene; gui");
		Assert.Contains("killed yourself\n", run.Output);
		// The lesson message that the death message cut off comes back after it.
		Assert.Matches(@"\n(OUCH|OW|OH DEAR|WHOOPS)!\n(sound: .*\n)*DRAG UP AND DOWN TO MOVE THE BLOCK\n", run.Output);
		Assert.Contains("TutorialCheckpointX = -51\n", run.Output);
		Assert.Contains("Tutorial\n", run.After("TutorialCheckpointX"));
		Assert.Contains("Box \"LET'S TRY AGAIN :)\" [Guide]", run.After("Tutorial\n"));
	}
}
