using Xunit;

public class MainMenuTests {
	[Fact]
	public void TitleScreenWritesTheDefaultsAndSlidesTheButtonsIn() {
		var run = new HostRun("wait 6; gui; prefs");
		Assert.Contains("Button \"PLAY\" [PlayButton] (427, 514, 427, 142)", run.Output);
		Assert.Contains("SelectedCharacter = CoolDude", run.Output);
		Assert.Contains("SeenIntroOnce = 1", run.Output);
		Assert.Contains("FirstBootComplete = 1", run.Output);
	}
}
