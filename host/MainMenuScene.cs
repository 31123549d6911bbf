/*
 * Builds the title screen: a camera, the menu script with blank skins, and a music object whose
 * intro and looping sources share one GameObject. It adds the kept shared objects, both wipes
 * starting on opposite sides, a character spawner in main-menu mode, and six rotating blocks.
 */
using UnityEngine;

public static partial class Scenes {
	/// <summary>The title screen: menu, its music, the wipes, the character and the falling blocks.</summary>
	static void MainMenu() {
		MainCamera(0, 0, -10);
		var menu = Add<MainMenu>(Obj("MainMenu"));
		menu.mainMenuSkin = new GUISkin();
		menu.mainHUDSkin = new GUISkin();
		menu.customiseSkin = new GUISkin();
		menu.settingsSkin = new GUISkin();
		menu.touchSkin = new GUISkin();
		menu.gameOverSkin = new GUISkin();
		menu.whiteFlash = Texture("whiteFlash");

		var musicObject = Obj("MainMenuMusic");
		var music = Add<MainMenuMusic>(musicObject);
		music.intro = Clip("menu intro", 6f);
		music.loop = Clip("menu loop", 30f);
		music.login = Clip("login", 0.5f);
		music.logout = Clip("logout", 0.5f);
		music.introSource = Source(musicObject);
		music.loopSource = Source(musicObject);
		music.loopSource.loop = true;

		Kept();
		Wipe("INTROWIPE", true, 0.5f);
		Wipe("OUTROWIPE", true, -0.5f);

		var character = Obj("Character", -8f, -1.02f, -2.24f);
		Add<CharacterSpawner>(character).mainMenu = true;
		Source(character, Clip("poke", 0.3f));

		for (int i = 0; i < 6; i++) {
			var block = Obj("MainMenuBlock" + i, 0, 2, 6);
			Body(block, 1f, false).fixedAngle = false;
			// Tiers repeat 0, 1, 2, so each tier gets two of the six blocks.
			Add<MainMenuBlock>(block).tier = i % 3;
		}
	}
}
