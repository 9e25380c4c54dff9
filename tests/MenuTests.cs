/*
 * Builds the menu, character select, loading map, ending and level-result screens in code and
 * drives them with button calls and elapsed real time, checking the PlayerPrefs they write and the
 * scene they load. Saves live in PlayerPrefs: SLOT_MAX is the next free slot number, SLOT the
 * current one, SLOT_DATA_n a semicolon record whose first field is the button label and whose next
 * three are player 1's character, player 2's character and the level scene. Keys such as
 * PLAYERS_n, PLAYER1_n, PLAYER2_n and LEVELn hold the slot's fields once loaded, and the result
 * screen writes per-player stats under keys that end with the level letter. Components are often
 * added to inactive objects so their startup runs only after all fields are wired.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
	public MenuTests() : base("Menu") { }

	static GUISrc Menu()
	{
		// One step runs the menu's startup, which applies the saved sound state.
		var menu = Scenes.BuildMenu();
		Host.Step();
		return menu;
	}

	/// <summary>
	/// Lists button names in the load panel, keeping only children whose GameObject still tests
	/// true, so buttons already destroyed drop out.
	/// </summary>
	static string[] Slots(GUISrc menu) =>
		menu.scr_canvas.transform.Cast<Transform>().Where(t => t.gameObject).Select(t => t.name).ToArray();

	static void Save(int slot, string record) => PlayerPrefs.SetString("SLOT_DATA_" + slot, record);

	// ---- main menu ----

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void NewGameTakesTheNextSlotThenLoadsCharacterSelect(int players)
	{
		// With SLOT_MAX at 3 the new game takes slot 3 and bumps SLOT_MAX to 4, seeds level A and
		// both character keys at 0.
		PlayerPrefs.SetInt("SLOT_MAX", 3);
		var menu = Menu();

		menu.NewGame();
		Assert.True(menu.mnnew.activeSelf);
		Assert.False(menu.btnew.activeSelf);
		// BackFromNew closes the panel with an animation that has ended by 0.62 s.
		menu.BackFromNew();
		Host.Run(0.62f);
		Assert.False(menu.mnnew.activeSelf);
		Assert.True(menu.btnew.activeSelf);
		menu.NewGame();
		if (players == 1) menu.OnePlayer(); else menu.TwoPlayers();

		Assert.Equal(3, PlayerPrefs.GetInt("SLOT"));
		Assert.Equal(4, PlayerPrefs.GetInt("SLOT_MAX"));
		Assert.Equal("Level_A", PlayerPrefs.GetString("LEVEL3"));
		Assert.Equal(players, PlayerPrefs.GetInt("PLAYERS_3"));
		Assert.True(PlayerPrefs.HasKey("PLAYER1_3") && PlayerPrefs.HasKey("PLAYER2_3"));
		Assert.Equal(0, PlayerPrefs.GetInt("PLAYER1_3") + PlayerPrefs.GetInt("PLAYER2_3"));
		// The select-player scene loads between 0.18 and 0.22 s after the choice.
		Host.Run(0.18f);
		Assert.Equal("Menu", ActiveScene);
		Host.Run(0.04f);
		Assert.Equal("SelectPlayer", ActiveScene);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SavedSlotsListLoadAndDelete()
	{
		PlayerPrefs.SetInt("SLOT_MAX", 3);
		// Slot 1 holds an empty record, which gets no button, so the list shows BT_0 and BT_2
		// only.
		Save(0, "01/02/2024 10:00 AM - 1 PLAYER - LEVEL 2;1;0;Level_B");
		Save(1, "");
		Save(2, "01/03/2024 11:30 AM - 2 PLAYERS - LEVEL 4;3;2;Level_D");
		var menu = Menu();

		menu.LoadGame();
		Assert.True(menu.mnload.activeSelf);
		Assert.Equal(new[] { "BT_0", "BT_2" }, Slots(menu));
		var bt2 = menu.scr_canvas.transform.Find("BT_2");
		// The label is the record text before the first semicolon, copied to both the text and its
		// shadow.
		Assert.Equal("01/03/2024 11:30 AM - 2 PLAYERS - LEVEL 4", bt2.Find("Text").GetComponent<Text>().text);
		Assert.Equal("01/03/2024 11:30 AM - 2 PLAYERS - LEVEL 4", bt2.Find("Text_S").GetComponent<Text>().text);

		// Clicking a slot copies its fields into the slot keys, 3 and 2 for the characters and
		// Level_D for the level, and loads the Loading scene at once.
		bt2.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(2, PlayerPrefs.GetInt("SLOT"));
		Assert.Equal(2, PlayerPrefs.GetInt("PLAYERS_2"));
		Assert.Equal(3, PlayerPrefs.GetInt("PLAYER1_2"));
		Assert.Equal(2, PlayerPrefs.GetInt("PLAYER2_2"));
		Assert.Equal("Level_D", PlayerPrefs.GetString("LEVEL2"));
		Assert.Equal("Loading", ActiveScene);

		// Back at the menu, the player removes slot 2: first says no, then yes.
		SceneManager.LoadScene("Menu");
		menu = Menu();
		menu.LoadGame();
		// Each button's Remove child opens a confirmation that hides the load panel; No keeps the
		// record and button, Yes empties the record and removes BT_2.
		menu.scr_canvas.transform.Find("BT_2/Remove").GetComponent<Button>().onClick.Invoke();
		Assert.True(menu.confirmdel.activeSelf);
		Assert.False(menu.mnload.activeSelf);
		menu.DeleteNo();
		Host.Run(0.4f);
		Assert.False(menu.confirmdel.activeSelf);
		Assert.True(menu.mnload.activeSelf);
		Assert.Equal(new[] { "BT_0", "BT_2" }, Slots(menu));
		Assert.NotEqual("", PlayerPrefs.GetString("SLOT_DATA_2"));

		menu.scr_canvas.transform.Find("BT_2/Remove").GetComponent<Button>().onClick.Invoke();
		menu.DeleteYes();
		Host.Run(0.4f);
		Assert.Equal("", PlayerPrefs.GetString("SLOT_DATA_2"));
		Assert.Equal(new[] { "BT_0" }, Slots(menu));
		Assert.True(menu.mnload.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SoundButtonMoreStoreAndExit()
	{
		var menu = Menu();
		// Audio toggles the master sound: sprite, mixer volume between -80 and 0, music mute and
		// the saved OFF_ALL flag.
		menu.Audio();
		Assert.Same(menu.img_sndoff, menu.btn_audio.image.sprite);
		Assert.True(menu.mixer.GetFloat("Volume", out float vol) && vol == -80f);
		Assert.True(menu.music.mute);
		Assert.Equal(1, PlayerPrefs.GetInt("OFF_ALL"));
		menu.Audio();
		Assert.Same(menu.img_sndon, menu.btn_audio.image.sprite);
		Assert.True(menu.mixer.GetFloat("Volume", out vol) && vol == 0f);
		Assert.False(menu.music.mute);
		Assert.Equal(0, PlayerPrefs.GetInt("OFF_ALL"));

		menu.More();
		Assert.True(menu.more.activeSelf);
		Assert.False(menu.btmore.activeSelf);
		// The More panel's close button shows up between 0.46 and 0.52 s, after the panel's
		// opening.
		Host.Run(0.46f);
		Assert.False(menu.btfec_more.activeSelf);
		Host.Run(0.06f);
		Assert.True(menu.btfec_more.activeSelf);
		menu.BackFromMore();
		Host.Run(0.52f);
		Assert.False(menu.more.activeSelf);
		Assert.True(menu.btmore.activeSelf);
		Assert.Equal(Color.white, menu.background.color);

		// Store opens a fixed store address through Host.
		menu.Store();
		Assert.Equal("http://play.google.com", Host.OpenedURL);

		menu.Exit();
		Assert.True(menu.confirmext.activeSelf);
		Assert.False(menu.btexit.activeSelf);
		// Exit no restores the main buttons after its closing animation; yes quits within 0.22 s.
		menu.ExitNo();
		Host.Run(0.62f);
		Assert.False(menu.confirmext.activeSelf);
		Assert.True(menu.btnew.activeSelf && menu.btexit.activeSelf);
		Assert.False(Host.QuitCalled);
		menu.Exit();
		menu.ExitYes();
		Host.Run(0.22f);
		Assert.True(Host.QuitCalled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SavedSoundOffStartsMuted()
	{
		// A saved OFF_ALL of 1 is applied during startup, so the menu begins muted without any
		// button press.
		PlayerPrefs.SetInt("OFF_ALL", 1);
		var menu = Menu();
		Assert.Same(menu.img_sndoff, menu.btn_audio.image.sprite);
		Assert.True(menu.music.mute);
		Assert.True(menu.mixer.GetFloat("Volume", out float vol) && vol == -80f);
	}

	[Fact]
	public void SlotListIsBuiltOnceAndBadRecordsThrow()
	{
		PlayerPrefs.SetInt("SLOT_MAX", 2);
		Save(0, "A - 1 PLAYER - LEVEL 1;1;0;Level_A");
		Save(1, "B - 1 PLAYER - LEVEL 1");
		var menu = Menu();
		menu.LoadGame();
		// Opening the load list twice still gives one button per record, so the list is filled
		// once and not rebuilt.
		menu.BackFromLoad();
		Host.Run(0.62f);
		Assert.False(menu.mnload.activeSelf);
		menu.LoadGame();
		Assert.Equal(new[] { "BT_0", "BT_1" }, Slots(menu));

		// A record with fewer than four fields cannot be loaded; the menu stays.
		Assert.Throws<System.IndexOutOfRangeException>(() => menu.Load("BT_1"));
		Assert.Throws<System.FormatException>(() => menu.Load("Slot1"));
		Assert.Equal("Menu", ActiveScene);
	}

	// ---- character select ----

	static SelectPlayerSrc SelectScene(int players, int player1 = 0)
	{
		// Slot 1 with the given player count; a nonzero player1 means player 1 has already chosen,
		// so the screen opens on player 2's choice.
		PlayerPrefs.SetInt("SLOT", 1);
		PlayerPrefs.SetInt("PLAYERS_1", players);
		PlayerPrefs.SetInt("PLAYER1_1", player1);
		PlayerPrefs.SetInt("PLAYER2_1", 0);
		var holder = Make("SelectPlayer");
		// The holder stays inactive while fields are set, so the script's startup runs with every
		// reference in place once it is reactivated.
		holder.SetActive(false);
		for (int i = 0; i < 7; i++) holder.AddComponent<AudioSource>();
		var src = holder.AddComponent<SelectPlayerSrc>();
		// Each character has an Animator and a model child whose layer the preview changes.
		GameObject Char(string name, string child)
		{
			var c = Make(name);
			c.AddComponent<Animator>();
			Make(child, c);
			return c;
		}
		src.layout = Make("Layout");
		src.select = Make("Select");
		src.selectp1 = Make("SelectP1");
		src.selectp2 = Make("SelectP2");
		src.lex = Char("Lex", "char02");
		src.kit = Char("Kit", "char05");
		src.black = Char("Black", "char17");
		src.pnl_lex = Make("PnlLex");
		src.pnl_kit = Make("PnlKit");
		src.pnl_black = Make("PnlBlack");
		src.spt_lex = Make("SptLex").AddComponent<SpriteRenderer>();
		src.spt_kit = Make("SptKit").AddComponent<SpriteRenderer>();
		src.spt_black = Make("SptBlack").AddComponent<SpriteRenderer>();
		src.img_lex = Make("ImgLex").AddComponent<Image>();
		src.img_kit = Make("ImgKit").AddComponent<Image>();
		src.img_black = Make("ImgBlack").AddComponent<Image>();
		src.luz = Make("Light").AddComponent<Light>();
		src.blacks = Make("Blacks");
		holder.SetActive(true);
		Host.Step();
		return src;
	}

	[Fact]
	public void CharacterSelectSavesTheChoicesAndGoesBack()
	{
		var sel = SelectScene(1);
		Assert.True(sel.select.activeSelf);
		// The picked character's image turns yellow and the others gray; Kit is saved as 2, Black
		// as 3 and Lex as 1.
		sel.SelectKit();
		Assert.Equal(Color.yellow, sel.img_kit.color);
		Assert.Equal(Color.gray, sel.img_lex.color);
		sel.Select();
		Assert.Equal(2, PlayerPrefs.GetInt("PLAYER1_1"));
		Host.Run(0.16f);
		Assert.Equal("Loading", ActiveScene);

		// With two players, player 1's choice is saved and the select scene reloads for player 2
		// instead of going on.
		sel = SelectScene(2);
		Assert.True(sel.selectp1.activeSelf && !sel.selectp2.activeSelf);
		sel.SelectBlack();
		sel.Select();
		Host.Run(0.16f);
		Assert.Equal(3, PlayerPrefs.GetInt("PLAYER1_1"));
		Assert.Equal("SelectPlayer", ActiveScene);

		sel = SelectScene(2, 3);
		Assert.True(sel.selectp2.activeSelf && !sel.selectp1.activeSelf);
		sel.SelectLex();
		sel.Select();
		Host.Run(0.16f);
		Assert.Equal(3, PlayerPrefs.GetInt("PLAYER1_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("PLAYER2_1"));
		Assert.Equal("Loading", ActiveScene);

		sel = SelectScene(2, 3);
		// Back during player 2's choice clears player 1's pick and reloads the select scene; with
		// one player it returns to the Menu.
		sel.Back();
		Host.Run(0.16f);
		Assert.Equal(0, PlayerPrefs.GetInt("PLAYER1_1"));
		Assert.Equal("SelectPlayer", ActiveScene);

		sel = SelectScene(1);
		sel.Back();
		Host.Run(0.16f);
		Assert.Equal("Menu", ActiveScene);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CharacterPreviewReplaysTheSelectedOnesAttacks()
	{
		var sel = SelectScene(1);
		Assert.True(sel.blacks.activeSelf);
		// Before any pick Kit's animator already has Tipo 2 and a dark overlay covers the preview.
		Assert.Equal(2, sel.kit.GetComponent<Animator>().GetInteger("Tipo"));
		sel.SelectKit();
		// Selecting hides the overlay by 0.52 s and starts Kit's Fire, with Punch at 2 after
		// another second, on the Personagens layer; unselected Lex does not fire.
		Host.Run(0.52f);
		Assert.False(sel.blacks.activeSelf);
		var kit = sel.kit.GetComponent<Animator>();
		Assert.True(kit.GetBool("Fire"));
		Host.Run(1f);
		Assert.Equal(2f, kit.GetFloat("Punch"));
		Assert.Equal(LayerMask.NameToLayer("Personagens"), sel.kit.transform.Find("char05").gameObject.layer);
		Assert.False(sel.lex.GetComponent<Animator>().GetBool("Fire"));
		Assert.Empty(Host.Errors);
	}

	// ---- loading map ----

	[Fact]
	public void LoadingMapSavesTheSlotMarksTheMapAndLoadsTheLevel()
	{
		PlayerPrefs.SetInt("SLOT", 1);
		// Level C is level 3 of the map, so levels 1 and 2 count as done.
		PlayerPrefs.SetString("LEVEL1", "Level_C");
		PlayerPrefs.SetInt("PLAYERS_1", 1);
		PlayerPrefs.SetInt("PLAYER1_1", 2);
		var holder = Make("Loading");
		var src = holder.AddComponent<LoadingSrc>();
		src.bar = Make("Bar").AddComponent<Slider>();
		src.here = Make("Here");
		src.txlevel = Make("TxLevel").AddComponent<Text>();
		src.path2ex = Make("Path2Ex");
		// Nine level names, nine points 100 units apart at y 50, nine marks and eight paths
		// between them.
		src.levels = Enumerable.Range(1, 9).Select(i => "The level " + i).ToList();
		src.points = Enumerable.Range(0, 9).Select(i =>
		{
			var p = Make("Point" + i);
			p.transform.position = new Vector3(100 * i, 50, 0);
			p.AddComponent<Image>();
			return p;
		}).ToList();
		src.marks = Enumerable.Range(0, 9).Select(i => Make("Mark" + i)).ToList();
		src.paths = Enumerable.Range(0, 8).Select(i => Make("Path" + i)).ToList();
		Host.Step();

		// The record is rebuilt from the slot keys: label with a prefix before it, characters 2
		// and 0, and the level scene.
		Assert.EndsWith(" - 1 PLAYER - LEVEL 3;2;0;Level_C", PlayerPrefs.GetString("SLOT_DATA_1"));
		// Marks for done levels and the path into the current level are on; point 2, the current
		// one, is green while later points stay white and point 1 is hidden.
		Assert.True(src.marks[0].activeSelf && src.marks[1].activeSelf && !src.marks[2].activeSelf);
		Assert.True(src.paths[1].activeSelf && !src.paths[2].activeSelf && !src.path2ex.activeSelf);
		Assert.False(src.points[1].activeSelf);
		Assert.True(src.points[2].activeSelf);
		Assert.Equal(Color.green, src.points[2].GetComponent<Image>().color);
		Assert.Equal(Color.white, src.points[3].GetComponent<Image>().color);
		// The here marker sits at point 2, (200, 50), offset by 8 and -25, giving (208, 25).
		Assert.Equal(new Vector3(208, 25, 0), src.here.transform.position);
		Assert.Equal("The level 3", src.txlevel.text);
		// The map shows for one frame, then the level scene loads.
		Host.Step();
		Assert.Equal("Level_C", ActiveScene);
		Assert.Empty(Host.Errors);
	}

	// ---- ending ----

	[Fact]
	public void EndingFadesTheCreditsInTurnThenLoadsTheMenu()
	{
		// Loading Level_End first gives the script the scene it later leaves for the Menu.
		SceneManager.LoadScene("Level_End");
		var holder = Make("End");
		holder.SetActive(false);
		var music = holder.AddComponent<AudioSource>();
		music.clip = Resources.Load<AudioClip>("Audio/end");
		music.loop = true;
		var end = holder.AddComponent<EndSceneSrc>();
		end.sun = Make("Sun").AddComponent<Image>();
		end.cowboy = Make("Cowboy").AddComponent<Image>();
		end.logo = Make("Logo").AddComponent<Image>();
		var texts = new[] { "Congrats", "Message", "Developed", "Executive", "ThanksTo", "ThankYou" }
			.Select(n => Make(n).AddComponent<Text>()).ToArray();
		(end.congrats, end.tmessage, end.tdeveloped, end.texecutive, end.thanksto, end.thankyou) =
			(texts[0], texts[1], texts[2], texts[3], texts[4], texts[5]);
		holder.SetActive(true);
		float A(Graphic g) => g.canvasRenderer.GetAlpha();
		// All credits start fully transparent and the sun hidden until the sequence begins.
		Assert.Equal(0f, A(end.cowboy) + A(end.logo) + texts.Sum(A));
		Assert.False(end.sun.gameObject.activeSelf);

		Host.Step();
		Assert.True(music.isPlaying);
		// At 1.1 s the sun and cowboy are in; the credits then fade in and out in turn on the
		// cumulative times noted, while the music fades down near the end.
		Host.Run(1.1f);
		Assert.True(end.sun.gameObject.activeSelf);
		Assert.Equal(1f, A(end.cowboy));
		Assert.Equal(0f, A(end.congrats));
		Host.Run(7f);                          // 8.1 s
		Assert.Equal(1f, A(end.congrats) * A(end.tmessage));
		Host.Run(7.5f);                        // 15.6 s
		Assert.Equal(0f, A(end.cowboy) + A(end.tmessage));
		Assert.Equal(1f, A(end.tdeveloped));
		Host.Run(4.8f);                        // 20.4 s
		Assert.Equal(0f, A(end.tdeveloped));
		Assert.Equal(1f, A(end.texecutive));
		Host.Run(4.8f);                        // 25.2 s
		Assert.Equal(1f, A(end.thanksto));
		Host.Run(9.5f);                        // 34.7 s
		Assert.Equal(0f, A(end.thanksto));
		Assert.Equal(1f, A(end.logo) * A(end.thankyou));
		Assert.True(music.volume < 1f);
		// The menu loads between 41.3 and 41.7 s.
		Host.Run(6.6f);                        // 41.3 s
		Assert.Equal("Level_End", ActiveScene);
		Host.Run(0.4f);
		Assert.Equal("Menu", ActiveScene);
		Assert.Empty(Host.Errors);
	}

	// ---- in a level: results and demo end ----

	/// <summary>
	/// A level whose boss ends it at once (direto): stats saved by Level_B, the players' scores set,
	/// then the boss camera trigger fires and the tally runs to its end, on a device whose decimal
	/// separator is a comma.
	/// </summary>
	static (LevelScene s, CompletoSrc done) FinishLevel(string scene, int players, float reward, params int[] scores)
	{
		// Level B stats for both players give 2000 points, 1 continue and 2 lives, the baseline
		// the result screen adds to.
		SceneManager.LoadScene(scene);
		Level.Save(slot: 1, players: players, char1: 2, char2: 3);
		foreach (var p in new[] { "P1", "P2" })
		{
			PlayerPrefs.SetInt(p + "_1_B_POINTS", 2000);
			PlayerPrefs.SetInt(p + "_1_B_CONTINUES", 1);
			PlayerPrefs.SetInt(p + "_1_B_LIFES", 2);
		}
		var s = Level.Build(mestreActive: true);
		// direto makes the boss end the level as soon as the camera trigger fires, and semMover
		// keeps it in place.
		s.Mestre.direto = s.Mestre.semMover = true;
		s.Game.em_horse = true;                 // a mounted stage's boss: the players are not moved
		s.Mestre.reward = reward;
		var done = Level.Results(s);
		// Three Mestre_ markers are placed for the boss camera to find.
		for (int i = 0; i < 3; i++) Make("Mestre_" + i).transform.position = new Vector3(4, 0, i * 0.5f);
		var trigger = Make("CamMestre");
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		var cam = trigger.AddComponent<CamMoveSrc>();
		cam.entities = new System.Collections.Generic.List<GameObject>();
		trigger.SetActive(false);
		Host.Run(3f);                           // READY, GO: stats loaded from Level_B
		s.P1Src.pontos = scores[0];
		if (players == 2) s.Game.player2.GetComponent<PlayerSrc>().pontos = scores[1];
		// A trigger reports only when one side has a Rigidbody, so the camera body gets a collider
		// and rigidbody before the trigger is moved onto it and switched on.
		s.CbCam.AddComponent<SphereCollider>();
		s.CbCam.AddComponent<Rigidbody>();
		trigger.transform.position = s.CbCam.transform.position;
		trigger.SetActive(true);
		// A comma decimal separator is set for the whole tally and restored in finally, so later
		// tests keep the original culture.
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		System.Globalization.CultureInfo.CurrentCulture = comma;
		try { Host.Run(16f); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		return (s, done);
	}

	[Fact]
	public void LevelCompleteTalliesSavesAndGoesOn()
	{
		var (_, done) = FinishLevel("Level_C", 1, 3000, 9000);

		// This level earned 9000 + 3000 - 2000 = 10000: 3 continues by 3000, but only 2 fit under 3.
		Assert.Equal(12000, PlayerPrefs.GetInt("P1_1_C_POINTS"));
		// Continues go from 1 to 3, shown as +2 on the result panel.
		Assert.Equal(3, PlayerPrefs.GetInt("P1_1_C_CONTINUES"));
		Assert.Equal(2, PlayerPrefs.GetInt("P1_1_C_LIFES"));
		Assert.Equal(2, PlayerPrefs.GetInt("P1_1_C_SPECIALS"));
		// The one-player panel shows the reward and the new total, and the next button appears
		// when the tally ends.
		Assert.Equal("Reward $ 3000", done.reward.text);
		Assert.Equal("$ 12000", done.plrs1_pontos.text);
		Assert.Equal("+2", done.plrs1_txcontsp.text);
		Assert.True(done.plrs1.activeSelf && !done.plrs2.activeSelf);
		Assert.True(done.btn.activeSelf);

		// Next saves level D in the slot and loads the Loading scene within 1.1 s.
		done.BtnProxima();
		Host.Run(1.1f);
		Assert.Equal("Level_D", PlayerPrefs.GetString("LEVEL1"));
		Assert.Equal("Loading", ActiveScene);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TwoPlayersShareTheRewardAndTheLastLevelEnds()
	{
		var (s, done) = FinishLevel("Level_I", 2, 3001, 5000, 4000);     // half the reward is 1500.5
		Assert.Equal(s.P1.transform.position.y, s.Game.player2.transform.position.y);   // neither is moved
		// Each player gets 1500.5 on top of their score; the fraction is dropped: 5000 gives 6500
		// and 4000 gives 5500.
		Assert.Equal(6500, PlayerPrefs.GetInt("P1_1_I_POINTS"));
		Assert.Equal(5500, PlayerPrefs.GetInt("P2_1_I_POINTS"));
		Assert.Equal("$ 6500", done.pontos1.text);
		Assert.Equal("$ 5500", done.pontos2.text);
		Assert.Equal(3, PlayerPrefs.GetInt("PLAYER2_1"));
		Assert.True(done.plrs2.activeSelf && !done.plrs1.activeSelf);

		done.BtnProxima();
		Host.Run(1.1f);
		Assert.Equal("Level_J", PlayerPrefs.GetString("LEVEL1"));
		Assert.Equal("Level_End", ActiveScene);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DemoEndHidesThePlayThenFreezesAndBrowsesScreens()
	{
		SceneManager.LoadScene("Level_B");
		Level.Save(slot: 1, players: 1, char1: 1);
		var s = Level.Build();
		var demo = Make("Demo");
		// The demo panel starts inactive and its trigger far away at x 50, so nothing fires before
		// the player is in control.
		demo.SetActive(false);
		for (int i = 0; i < 4; i++) demo.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/Demo" + i);
		var src = demo.AddComponent<DemoSrc>();
		src.url = "http://store.example/game";
		src.more = Make("More", demo); src.more.SetActive(false);
		src.slider = Make("Slider", demo); src.slider.SetActive(false);
		src.imgbk = Make("ImgBk", demo); src.imgbk.SetActive(false);
		src.title = Make("Title", demo).AddComponent<Text>();
		src.screen = Make("Screen", demo).AddComponent<Button>();
		src.screen.gameObject.AddComponent<Image>();
		src.imgstart = Make("ImgStart", demo).AddComponent<Image>();
		src.names = Enumerable.Range(0, 9).Select(i => "Screen " + i).ToList();
		src.screens = Enumerable.Range(0, 9).Select(i => Resources.Load<Sprite>("Demo/" + i)).ToList();
		src.points = Enumerable.Range(0, 9).Select(i => Make("Dot" + i, demo).AddComponent<Image>()).ToList();
		var trigger = Make("DemoTrigger");
		trigger.AddComponent<SphereCollider>().isTrigger = true;
		trigger.AddComponent<DemoTriggerSrc>().demo = demo;
		trigger.transform.position = new Vector3(50, 0, 0);
		Host.Run(3.5f);

		// The player walks right into the trigger.
		var steps = s.P1.GetComponents<AudioSource>()[0];
		// The trigger goes 1.3 units right of the player and the stick is held right, stepping up
		// to 100 frames until the player walks into it.
		trigger.transform.position = s.P1.transform.position + new Vector3(1.3f, 0, 0);
		var stick = s.ControlX.GetComponent<TouchController>().GetStick(0);
		stick.Press(new Vector2(1, 0));
		for (int i = 0; i < 100 && !demo.activeSelf; i++) Host.Step();
		Assert.True(demo.activeSelf);
		Assert.True(s.P1.GetComponent<Animator>().GetBool("Forward"));
		// By 0.7 s the controls and pause button are off and the footstep sound stopped; by 3.7 s
		// the HUD is hidden, the store panel shown and time frozen.
		Host.Run(0.7f);
		Assert.False(s.ControlX.activeSelf);
		Assert.False(s.Hud.btnPause.activeSelf);
		Assert.False(steps.isPlaying);
		Host.Run(3f);
		Assert.False(s.Menu.hudp1.activeSelf);
		Assert.False(s.Hud.barra.activeSelf || s.Hud.clock.activeSelf);
		Assert.True(src.imgbk.activeSelf && src.more.activeSelf);
		Assert.Equal(0f, Time.timeScale);

		src.Slider();
		Assert.True(src.slider.activeSelf);
		Assert.Equal("Screen 0", src.title.text);
		// Browsing wraps both ways: Prior from screen 0 gives 8, two Next from 8 give 1; the
		// current dot is white and others red.
		src.Prior();
		Assert.Equal("Screen 8", src.title.text);
		Assert.Same(src.screens[8], src.screen.image.sprite);
		Assert.Equal(Color.white, src.points[8].color);
		Assert.Equal(Color.red, src.points[0].color);
		src.Next();
		src.Next();
		Assert.Equal("Screen 1", src.title.text);
		src.BackSlider();
		Assert.False(src.slider.activeSelf);
		// Store opens the url set on the demo.
		src.Store();
		Assert.Equal("http://store.example/game", Host.OpenedURL);
		Assert.Empty(Host.Errors);
	}
}
