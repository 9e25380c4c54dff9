/*
 * Drives a built level scene frame by frame and checks how the level manager, the in-level menu
 * and the HUD react to saved PlayerPrefs, button calls and elapsed game time. Each test saves a
 * slot with Level.Save, builds the scene objects with Level.Build, then advances time with
 * Host.Step or Host.Run and asserts through the LevelScene handles. The level runs at a time scale
 * of 1.1, so Scaled turns game seconds into real ones, and all timings traced below are game
 * seconds unless Host.Run is called directly. PlayerPrefs outlive Host.Reset, which is how the
 * tests check what the next start of a scene remembers.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level manager (GameSrc), the in-level menu (MenuSrc) and the HUD (HudSrc).</summary>
public class LevelTests : SceneTest
{
	public LevelTests() : base("Level_B") { }

	/// <summary>Runs frames until that many game (scaled) seconds have passed at the level's speed.</summary>
	static void Scaled(float seconds) => Host.Run(seconds / Time.timeScale);

	/// <summary>A game in slot 1, played until the controls are on (after GO).</summary>
	static LevelScene Started(int players = 1)
	{
		Level.Save(slot: 1, players: players);
		var s = Level.Build();
		Host.Step();
		// 5.2 game seconds gets past READY (up by 2.1 s) and GO (up by about 4.1 s) to the point,
		// near 5.1 s, where the first test sees the controls switched on.
		Scaled(5.2f);
		return s;
	}

	/// <summary>
	/// Reads the mixer's exposed "Volume" parameter in decibels; the tests treat -80 as effects off
	/// and 0 as effects on.
	/// </summary>
	static float SfxVolume(LevelScene s) { s.Mixer.GetFloat("Volume", out float v); return v; }

	// ---- 1. Level start ----

	[Fact]
	public void LevelStartPutsTheSavedCharacterInWithThePreviousLevelsStats()
	{
		// Character 2 shows up as the PlayerB prefab, and the four stats under the A level keys
		// are the previous level's values that level B must load.
		Level.Save(slot: 1, players: 1, char1: 2);
		PlayerPrefs.SetInt("P1_1_A_CONTINUES", 2);
		PlayerPrefs.SetInt("P1_1_A_LIFES", 4);
		PlayerPrefs.SetInt("P1_1_A_SPECIALS", 3);
		PlayerPrefs.SetInt("P1_1_A_POINTS", 1500);
		var s = Level.Build();
		Assert.Equal(("1", 1, "B"), (s.Game.slot, s.Game.plrs, s.Game.level));

		// The first frame sets the 1.1 time scale, spawns the player and binds the single-player
		// control object to it, before any stats are read.
		Host.Step();
		Assert.Equal(1.1f, Time.timeScale);
		Assert.Equal("PlayerB(Clone)", s.P1.name);
		Assert.Same(s.ControlX, s.Game.control1);
		Assert.Same(s.P1, s.ControlX.GetComponent<ControlSrc>().player);

		// At 2.1 s the stats are in and READY is shown; at 4.1 s GO replaces it while controls
		// stay off; at 5.1 s controls come on, GO hides and the go arrow appears.
		Scaled(2.1f);
		var p = s.P1Src;
		Assert.Equal((2, 4, 3, 1500), (p.continues, p.lifes, p.especiais, p.pontos));
		Assert.True(s.Hud.ready.activeSelf);
		Assert.False(s.Hud.go.activeSelf);

		Scaled(2f);
		Assert.True(s.Hud.go.activeSelf);
		Assert.False(s.Hud.ready.activeSelf);
		Assert.False(s.ControlX.activeSelf);

		Scaled(1f);
		Assert.True(s.ControlX.activeSelf);
		Assert.False(s.Hud.go.activeSelf);
		Assert.True(s.Go.activeSelf);
		// The skull counter shows the specials loaded above, 3.
		Assert.Equal("3", s.Hud.skull1.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FirstLevelSeedsStatsAndShowsTheTutorialOncePerSlot()
	{
		// Level A is the first level, so no previous stats exist and it writes starting ones, 3
		// continues, 0 lives, 1 special and 0 points, for both players of slot 3.
		Host.Reset("Level_A");
		Level.Save(slot: 3, players: 1, char1: 1);
		var s = Level.Build();
		Host.Step();
		Scaled(5.2f);
		Assert.Equal((3, 0, 1, 0), (PlayerPrefs.GetInt("P1_3_A_CONTINUES"), PlayerPrefs.GetInt("P1_3_A_LIFES"),
			PlayerPrefs.GetInt("P1_3_A_SPECIALS"), PlayerPrefs.GetInt("P1_3_A_POINTS")));
		Assert.Equal(3, PlayerPrefs.GetInt("P2_3_A_CONTINUES"));
		Assert.Equal((3, 0), (s.P1Src.continues, s.P1Src.lifes));
		// The TUTORIAL flag is keyed by slot number; once set, the tutorial holds the HUD and
		// controls off until BackTutorial.
		Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL3"));
		Assert.True(s.Menu.tutorial.activeSelf);
		Assert.False(s.Hud.gameObject.activeSelf);
		Assert.False(s.ControlX.activeSelf);

		s.Menu.BackTutorial();
		Assert.False(s.Menu.tutorial.activeSelf);
		Assert.True(s.Hud.gameObject.activeSelf);
		Assert.True(s.ControlX.activeSelf);
		Assert.True(s.Go.activeSelf);

		// Same slot after a reset: the flag saved above skips the tutorial, so controls and the go
		// arrow come on as in a normal start.
		Host.Reset("Level_A");
		var again = Level.Build();
		Host.Step();
		Scaled(5.2f);
		Assert.False(again.Menu.tutorial.activeSelf);
		Assert.True(again.ControlX.activeSelf);
		Assert.True(again.Go.activeSelf);

		// With two players the tutorial hides, and its back brings back, both players' controls.
		Host.Reset("Level_A");
		Level.Save(slot: 9, players: 2);
		var two = Level.Build();
		Host.Step();
		Scaled(5.2f);
		Assert.True(two.Menu.tutorial.activeSelf);
		Assert.Equal((false, false, false), (two.Control1.activeSelf, two.Control2.activeSelf, two.ControlX.activeSelf));
		two.Menu.BackTutorial();
		// A frame is needed after BackTutorial here before both two-player controls read as active
		// again; the single-player ControlX stays off.
		Host.Step();
		Assert.Equal((true, true, false), (two.Control1.activeSelf, two.Control2.activeSelf, two.ControlX.activeSelf));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CaveLevelsSkipTheGoArrow()
	{
		// Level C counts as a cave level for this test: controls come on but the go arrow never
		// does.
		Host.Reset("Level_C");
		var s = Started();
		Assert.True(s.ControlX.activeSelf);
		Assert.False(s.Go.activeSelf);
	}

	// ---- 2. Pause and options ----

	[Fact]
	public void PauseSilencesAndOptionsSwitchMusicAndEffectsUntilContinue()
	{
		var s = Started();
		var music = s.Music.GetComponent<AudioSource>();
		// Pause stops time, mutes music, drops effects to -80 and hides the HUD and controls.
		s.Game.Pause();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(s.Menu.menulive.activeSelf);
		Assert.True(s.Menu.background.activeSelf);
		Assert.True(music.mute);
		Assert.Equal(-80f, SfxVolume(s));
		Assert.False(s.Hud.gameObject.activeSelf);
		Assert.False(s.ControlX.activeSelf);

		s.Menu.BtnOptions();
		Assert.True(s.Menu.options.activeSelf);
		Assert.False(s.Menu.menulive.activeSelf);
		s.Menu.BtnMusic();
		// BtnMusic toggles the saved OFF_MUSIC flag and switches the music between volume 0 and
		// 0.12, the level's normal music volume.
		Assert.Equal(1, PlayerPrefs.GetInt("OFF_MUSIC"));
		Assert.Equal(0f, music.volume);
		Assert.True(s.Menu.imgOffMsc.activeSelf);
		s.Menu.BtnMusic();
		Assert.Equal(0, PlayerPrefs.GetInt("OFF_MUSIC"));
		Assert.Equal(0.12f, music.volume);
		Assert.False(s.Menu.imgOffMsc.activeSelf);
		s.Menu.BtnSfx();
		Assert.Equal(1, PlayerPrefs.GetInt("OFF_SFX"));
		Assert.True(s.Menu.imgOffSfx.activeSelf);
		s.Game.Qualidade(2);
		Assert.Equal(2, Host.QualityLevel);
		s.Menu.BtnOK();
		Assert.False(s.Menu.options.activeSelf);
		Assert.True(s.Menu.menulive.activeSelf);

		// Continue restores the 1.1 scale and unmutes music, but effects stay at -80 because
		// OFF_SFX was set in options; only a second BtnSfx brings them to 0.
		s.Game.Continue();
		Assert.Equal(1.1f, Time.timeScale);
		Assert.False(music.mute);
		Assert.Equal(-80f, SfxVolume(s));
		Assert.False(s.Menu.menulive.activeSelf);
		Assert.True(s.Hud.gameObject.activeSelf);
		Assert.True(s.ControlX.activeSelf);
		s.Menu.BtnSfx();
		Assert.Equal(0f, SfxVolume(s));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SpeakerMutesAllAndIsRememberedAtTheNextStart()
	{
		var s = Started();
		var music = s.Music.GetComponent<AudioSource>();
		// Audio is a master switch: it saves OFF_ALL, swaps the speaker sprite, and mutes both
		// music and effects.
		s.Game.Audio();
		Assert.Equal(1, PlayerPrefs.GetInt("OFF_ALL"));
		Assert.Same(s.Game.spk_off, s.Game.spk.sprite);
		Assert.True(music.mute);
		Assert.Equal(-80f, SfxVolume(s));

		// After a reload the saved OFF_ALL is applied at start; pressing the speaker again clears
		// it and restores sound.
		Host.Reset("Level_B");
		s = Started();
		Assert.Same(s.Game.spk_off, s.Game.spk.sprite);
		Assert.True(s.Music.GetComponent<AudioSource>().mute);
		s.Game.Audio();
		Assert.Equal(0, PlayerPrefs.GetInt("OFF_ALL"));
		Assert.Same(s.Game.spk_on, s.Game.spk.sprite);
		Assert.False(s.Music.GetComponent<AudioSource>().mute);
		Assert.Equal(0f, SfxVolume(s));
	}

	[Fact]
	public void RestartAndExitAskFirstThenReloadOrLeave()
	{
		var s = Started();
		s.Game.Pause();
		// Restart and Exit each open a yes/no panel; No returns to the pause menu without side
		// effects.
		s.Menu.BtnRestart();
		Assert.True(s.Menu.restart.activeSelf);
		Assert.False(s.Menu.menulive.activeSelf);
		s.Menu.BtnRstNo();
		Assert.False(s.Menu.restart.activeSelf);
		Assert.True(s.Menu.menulive.activeSelf);
		s.Menu.BtnExit();
		Assert.True(s.Menu.exit.activeSelf);
		s.Menu.BtnExitNo();
		Assert.False(s.Menu.exit.activeSelf);
		Assert.True(s.Menu.menulive.activeSelf);

		s.Menu.BtnRestart();
		// Yes resets time scale to 1 and disables the camera, then reloads the same scene between
		// 0.3 and 0.42 real seconds; the destroyed manager compares equal to null by the engine's
		// overloaded equality.
		s.Menu.BtnRstYes();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(s.Cam.GetComponent<Camera>().enabled);
		Host.Run(0.3f);
		Assert.True(s.Game != null);
		Host.Run(0.12f);
		Assert.True(s.Game == null);
		Assert.Equal("Level_B", ActiveScene);

		Host.Reset("Level_B");
		s = Started();
		s.Game.Pause();
		s.Menu.BtnExit();
		// Exit yes loads the Menu scene within 0.42 s.
		s.Menu.BtnExitYes();
		Host.Run(0.42f);
		Assert.Equal("Menu", ActiveScene);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AfterGameOverTheMenuReturnsToTheDeadPanelAndRestartsAtOnce()
	{
		var s = Started();
		// Activating these two panels by hand stands for the game-over state the menu checks.
		s.Menu.overall.SetActive(true);
		s.Menu.menudead.SetActive(true);
		s.Menu.BtnOptions();
		Assert.False(s.Menu.menudead.activeSelf);
		// In that state options, and exit no, return to the dead panel, not the pause menu.
		s.Menu.BtnOK();
		Assert.True(s.Menu.menudead.activeSelf);
		s.Menu.BtnExit();
		s.Menu.BtnExitNo();
		Assert.True(s.Menu.menudead.activeSelf);
		Assert.False(s.Menu.menulive.activeSelf);

		// Restart skips the confirmation panel after game over and reloads within 0.42 s.
		s.Menu.BtnRestart();
		Assert.False(s.Menu.restart.activeSelf);
		Host.Run(0.42f);
		Assert.True(s.Game == null);
	}

	[Fact]
	public void DuringTheBossFightItsOwnMusicIsSwitched()
	{
		var s = Started();
		// With the boss and its enemy active, pause mutes the boss's own AudioSource instead of
		// the level music, and BtnMusic toggles that mute while the level music keeps 0.12.
		s.Mestre.gameObject.SetActive(true);
		s.Mestre.inimigo.SetActive(true);
		var bossMusic = s.Mestre.GetComponent<AudioSource>();
		var music = s.Music.GetComponent<AudioSource>();
		s.Game.Pause();
		Assert.True(bossMusic.mute);
		Assert.False(music.mute);
		s.Menu.BtnMusic();
		Assert.True(bossMusic.mute);
		s.Menu.BtnMusic();
		Assert.False(bossMusic.mute);
		Assert.Equal(0.12f, music.volume);
	}

	// ---- 3. Timer and waves ----

	[Fact]
	public void TimerCountsDownEveryTenSecondsAndStopsAtZero()
	{
		Level.Save();
		var s = Level.Build();
		var shadow = s.Game.tempo.transform.Find("Tempo_S").GetComponent<Text>();
		Host.Step();
		// The timer starts at 99 and drops by one every ten game seconds: still 99 at 9.9 s, 98 at
		// 10.1 s, with its shadow text kept equal.
		Assert.Equal("99", s.Game.tempo.text);
		Scaled(9.9f);
		Assert.Equal("99", s.Game.tempo.text);
		Scaled(0.2f);
		Assert.Equal("98", s.Game.tempo.text);
		Assert.Equal("98", shadow.text);

		// 1000 / 1.1 real seconds is 1000 game seconds, more than the 990 needed for 99 ticks, and
		// a further 30 seconds shows it never goes below 0.
		Host.Run(1000f / 1.1f, 0.5f);
		Assert.Equal("0", s.Game.tempo.text);
		Host.Run(30f, 0.5f);
		Assert.Equal("0", s.Game.tempo.text);
		Assert.Equal("0", shadow.text);
	}

	[Fact]
	public void WaveIsTheLowestAmongCountedEnemiesAndOrdasUpdatesAtOnce()
	{
		Level.Save();
		var s = Level.Build();
		// The second argument is each enemy's wave; the one named Inimigo_W has wave 0, which
		// would be the lowest if counted, so ordas reaching 1 shows it is left out.
		var second = Level.Enemy(new Vector3(3, 0, 1), 2, "Inimigo1");
		var first = Level.Enemy(new Vector3(4, 0, 1), 1, "Inimigo2");
		Level.Enemy(new Vector3(5, 0, 1), 0, "Inimigo_W");
		Host.Step();
		Assert.Equal(0, s.Game.ordas);
		// ordas is 0 before the first periodic update and becomes the lowest counted wave by 0.6
		// s.
		Scaled(0.6f);
		Assert.Equal(1, s.Game.ordas);

		Object.Destroy(first.gameObject);
		// Destroy takes effect at the end of the frame, so a step must pass before calling Ordas,
		// which recomputes at once: 2 after wave 1 goes, 0 when no counted enemy is left.
		Host.Step();
		s.Game.Ordas();
		Assert.Equal(2, s.Game.ordas);
		Object.Destroy(second.gameObject);
		Host.Step();
		s.Game.Ordas();
		Assert.Equal(0, s.Game.ordas);
		Assert.Empty(Host.Errors);
	}

	// ---- 4. HUD ----

	[Fact]
	public void HudBarsEaseToHealthAndTextsFollowThePlayer()
	{
		var s = Started();
		var p = s.P1Src;
		Assert.Equal(100f, s.Hud.pbar1.value, 1);
		Assert.Equal(p.nome, s.Hud.nome1.text);
		Assert.Same(p.foto, s.Hud.foto1.sprite);

		// The health bar eases: one frame later it is between old and new, and after one game
		// second it has reached 40.
		p.health = 40;
		Host.Step();
		Assert.InRange(s.Hud.pbar1.value, 41f, 99f);
		Scaled(1f);
		Assert.Equal(40f, s.Hud.pbar1.value, 1);

		// The texts are copied from the player every frame; once the boss HUD is on, the points
		// text is cleared.
		p.continues = 5; p.especiais = 1; p.pontos = 2300;
		Host.Step();
		Assert.Equal(("5", "1", "2300", ""), (s.Hud.hat1.text, s.Hud.skull1.text, s.Hud.pontos1.text, s.Hud.star1.text));
		s.Hud.hudmst.SetActive(true);
		Host.Step();
		Assert.Equal("", s.Hud.pontos1.text);
	}

	[Fact]
	public void HitEnemyShowsOnThePlayersBarForTwoAndAHalfSeconds()
	{
		var s = Started();
		var enemy = Level.Enemy(new Vector3(1.5f, 0, 0), 1, "Inimigo1");
		enemy.EnableAI(null);
		Host.Step();

		// A hit shows the enemy's name, portrait and remaining health in the player's bar; it
		// stays up at 2.4 s and is gone by 2.6 s.
		enemy.Danos(s.P1);
		Assert.True(enemy.health < 100);
		Assert.True(s.Hud.fbar1.activeSelf);
		Assert.Equal("Bandit", s.Hud.nome_ini1.text);
		Assert.Same(enemy.foto, s.Hud.foto_ini1.sprite);
		Assert.Equal(enemy.health, s.Hud.ibar1.value);
		Scaled(2.4f);
		Assert.True(s.Hud.fbar1.activeSelf);
		Scaled(0.2f);
		Assert.False(s.Hud.fbar1.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DialogTypesTheLineWithTheSpeakersPortraitThenGivesControlBack()
	{
		var s = Started(players: 2);
		var p = s.P1Src;
		// Speaker index 1 picks the left portrait; a player speaking takes both players' controls
		// away for the dialog.
		s.Hud.Dialog(s.P1, 1, "Hello there");
		Assert.True(s.Hud.dialogs.activeSelf);
		Assert.True(s.Hud.dialogP1.activeSelf);
		Assert.False(s.Hud.dialogP2.activeSelf);
		Assert.Same(p.foto, s.Hud.dialogP1.transform.Find("FotoP1").GetComponent<Image>().sprite);
		Assert.Equal(p.nome, s.Hud.d_nomep1.text);
		Assert.False(s.Control1.activeSelf);
		Assert.False(s.Control2.activeSelf);
		s.Hud.Dialog(s.Game.player2, 2, "Me too", true);     // ignored while the first is shown

		// Letters are typed over time with a typing sound: partly shown at 0.6 s, complete by 1.6
		// s, and the box closes, returning controls, by 3.6 s.
		Scaled(0.6f);
		string typed = s.Hud.dialogTxt.text;
		Assert.True(typed.Length > 0 && typed.Length < 11 && "Hello there".StartsWith(typed));
		Assert.True(s.Hud.dialogTxt.GetComponent<AudioSource>().isPlaying);
		Scaled(1f);
		Assert.Equal("Hello there", s.Hud.dialogTxt.text);
		Assert.True(s.Hud.dialogs.activeSelf);
		Scaled(2f);
		Assert.False(s.Hud.dialogs.activeSelf);
		Assert.True(s.Control1.activeSelf);
		Assert.True(s.Control2.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BossSpeaksThroughInterfaceAndASecondLineWaitsForTheFirst()
	{
		var s = Started();
		var boss = s.Mestre.inimigo;
		// Linking an InterfaceSrc to the boss lets the HUD take the boss's portrait and name for
		// speaker 2, and controls stay on for this speaker.
		boss.AddComponent<InterfaceSrc>().mestre = s.Mestre;
		s.Hud.Dialog(boss, 2, "Hands up", true);
		Assert.True(s.Hud.dialogP2.activeSelf);
		Assert.False(s.Hud.dialogP1.activeSelf);
		Assert.Same(s.Mestre.foto, s.Hud.dialogP2.transform.Find("FotoP2").GetComponent<Image>().sprite);
		Assert.Equal(("", "Boss"), (s.Hud.d_nomep1.text, s.Hud.d_nomep2.text));
		Assert.True(s.ControlX.activeSelf);

		// A second line while one is shown does not open its panel, and the first keeps typing to
		// its end.
		s.Hud.Dialog(s.P1, 1, "Never");
		Assert.False(s.Hud.dialogP1.activeSelf);
		Scaled(1.5f);
		Assert.Equal("Hands up", s.Hud.dialogTxt.text);
	}
}
