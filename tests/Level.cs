using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>The pieces of a built level, as its scene holds them.</summary>
public class LevelScene
{
	public GameSrc Game;                       // "Game": GameSrc with 5 AudioSources (0 over, 1 ready, 2 go, 3-4 boss/fort)
	public MenuSrc Menu;                       // "Menu": MenuSrc, its panels, snd_menu/snd_mudar/snd_erro
	public HudSrc Hud;                         // "Hud": HudSrc (hudp1/hudp2 are its children)
	public GameObject Music;                   // "Music": the level music's AudioSource
	public GameObject Cam;                     // "Main Camera" (MainCamera): Camera, FollowTarget, CameraSrc, FadeSrc
	public GameObject CbCam;                   // the point CameraSrc places and FollowTarget follows
	public GameObject Control1, Control2, ControlX;   // TouchController + ControlSrc each
	public GameObject Go;                      // the GO arrow: ImgGo, ImgSeta, AudioSource
	public MestreSrc Mestre;                   // the boss object (inactive unless asked) and its inimigo
	public GameObject Terrain, Blocks, Rbrn1, Rbrn2, Blacks;
	public GameObject Starter;                 // tag "Starter": where entering enemies walk to
	// The scene's stand-by players "PlayerA"/"PlayerB" (inactive copies of the prefabs, ids 1/2):
	// MenuSrc.Start puts clones of the saved characters in as game.player1 (and player2 with two players).
	public GameObject Player1, Player2;
	public AudioMixer Mixer;

	/// <summary>The player the game runs now (after Start: a clone of the chosen prefab).</summary>
	public GameObject P1 => Game.player1;
	public PlayerSrc P1Src => Game.player1.GetComponent<PlayerSrc>();
	/// <summary>Player 1's touch controls (after Start, controlx in a one-player game).</summary>
	public TouchController Touch1 => Game.control1.GetComponent<TouchController>();
}

/// <summary>
/// Builds a level's objects as its scene holds them, with only what the scripts look up, then wakes
/// them as a scene load does (Awake of all; Start comes with the first Host.Step). Set PlayerPrefs
/// (SLOT, PLAYERS_slot, PLAYER1_slot, ...) before calling Build.
/// </summary>
public static class Level
{
	/// <summary>Every root is built inactive and woken at the end, in the order given here.</summary>
	static List<(GameObject go, bool active)> roots;

	static GameObject Root(string name, bool active = true, string tag = null)
	{
		var go = new GameObject { name = name };
		if (tag != null) go.tag = tag;
		go.SetActive(false);
		roots.Add((go, active));
		return go;
	}

	/// <summary>A child (of a scene object or of a prefab asset), active unless told.</summary>
	public static GameObject Child(string name, GameObject parent, bool active = true)
	{
		var go = new GameObject { name = name };
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	static Text Txt(string name, GameObject parent) => Child(name, parent).AddComponent<Text>();
	static Image Img(string name, GameObject parent) => Child(name, parent).AddComponent<Image>();
	static Slider Bar(string name, GameObject parent) => Child(name, parent).AddComponent<Slider>();

	/// <summary>
	/// Sets the saves for a game in slot: player count and player 1's (and 2's) character (1..3).
	/// </summary>
	public static void Save(int slot = 1, int players = 1, int char1 = 1, int char2 = 2)
	{
		PlayerPrefs.SetInt("SLOT", slot);
		PlayerPrefs.SetInt("PLAYERS_" + slot, players);
		PlayerPrefs.SetInt("PLAYER1_" + slot, char1);
		PlayerPrefs.SetInt("PLAYER2_" + slot, char2);
	}

	/// <summary>
	/// Builds the level of the active scene (SceneTest's base("Level_B") names it). mestreActive
	/// keeps the boss object active (its inimigo stays inactive until Introducao).
	/// </summary>
	public static LevelScene Build(bool mestreActive = false)
	{
		roots = new List<(GameObject, bool)>();
		var s = new LevelScene();

		// Ground, respawn points, the camera's walls and the black bars.
		s.Terrain = Root("Terrain");
		s.Terrain.AddComponent<Terrain>();
		s.Rbrn1 = Root("Rbrn1"); s.Rbrn1.transform.position = new Vector3(1, 0, 0);
		s.Rbrn2 = Root("Rbrn2"); s.Rbrn2.transform.position = new Vector3(1, 0, 0.5f);
		s.Blacks = Root("Blacks", false);
		s.Starter = Root("Starter", true, "Starter"); s.Starter.transform.position = new Vector3(3, 0, 0);

		s.Music = Root("Music");
		var music = s.Music.AddComponent<AudioSource>();
		music.clip = Resources.Load<AudioClip>("Music/Level"); music.loop = true; music.volume = 0.12f;

		// Camera: FollowTarget before CameraSrc (CameraSrc.Awake reads it).
		s.CbCam = Root("CbCam");
		s.Cam = Root("Main Camera", true, "MainCamera");
		s.Cam.transform.position = new Vector3(0, 1.5f, -3);
		s.Cam.AddComponent<Camera>();
		var ftg = s.Cam.AddComponent<FollowTarget>();
		ftg.target = s.CbCam.transform; ftg.offset = new Vector3(0, 1.5f, -3);
		var camSrc = s.Cam.AddComponent<CameraSrc>();
		camSrc.cb_cam = s.CbCam; camSrc.morto = string.Empty;
		camSrc.moves = new List<GameObject>(); camSrc.locks = new List<GameObject>(); camSrc.spawns = new List<GameObject>();
		camSrc.blockf = Child("BlockF", s.Cam);
		var fade = s.Cam.AddComponent<FadeSrc>();
		fade.fd_screen = Img("Fade", s.Cam);

		s.Blocks = Root("Blocks");
		var blocks = s.Blocks.AddComponent<BlocksSrc>();
		blocks.cam = s.Cam; blocks.objs = new List<GameObject>();

		s.Hud = BuildHud(out var hudp1, out var hudp2);
		s.Menu = BuildMenu(hudp1, hudp2);

		// The touch controls: control1/control2 for two players, controlx for one.
		s.Control1 = Control("Control1");
		s.Control2 = Control("Control2");
		s.ControlX = Control("ControlX");

		s.Go = Root("Go", false);
		Img("ImgGo", s.Go); Img("ImgSeta", s.Go);
		s.Go.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/Go");

		s.Mestre = BuildMestre(mestreActive);

		s.Mixer = Resources.Load<AudioMixer>("Mixer/Sfx");

		// The game manager and its references.
		var gameGo = Root("Game");
		for (int i = 0; i < 5; i++) gameGo.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/Game" + i);
		var game = s.Game = gameGo.AddComponent<GameSrc>();
		game.players = new List<GameObject> { PlayerPrefab("PlayerA", 1, "Billy"), PlayerPrefab("PlayerB", 2, "Jack"), PlayerPrefab("PlayerC", 3, "Kate") };
		// The scene's stand-by players: copies of A and B, replaced by the saved characters at Start.
		s.Player1 = Standby(game.players[0], 1, "PlayerA");
		s.Player2 = Standby(game.players[1], 2, "PlayerB");
		game.player1 = s.Player1; game.player2 = s.Player2;
		game.control1 = s.Control1; game.control2 = s.Control2; game.controlx = s.ControlX;
		s.Control1.GetComponent<ControlSrc>().player = s.Player1;
		s.Control2.GetComponent<ControlSrc>().player = s.Player2;
		s.ControlX.GetComponent<ControlSrc>().player = s.Player1;
		game.hud = s.Hud.gameObject; game.menu = s.Menu.gameObject; game.music = s.Music;
		game.cam = s.Cam; game.go = s.Go; game.blacks = s.Blacks; game.mestre = s.Mestre.gameObject;
		game.rbrn1 = s.Rbrn1; game.rbrn2 = s.Rbrn2;
		game.mixer_sfx = s.Mixer;
		game.cinza = Resources.Load<Material>("Materials/Cinza");
		game.tempo = Txt("Tempo", s.Hud.clock); Txt("Tempo_S", game.tempo.gameObject);
		game.spk = Img("Speaker", s.Menu.menulive);
		game.spk_on = Resources.Load<Sprite>("Sprites/SpkOn"); game.spk_off = Resources.Load<Sprite>("Sprites/SpkOff");
		game.snd_menu = Sound(s.Menu.gameObject, "Menu"); game.snd_mudar = Sound(s.Menu.gameObject, "Mudar"); game.snd_erro = Sound(s.Menu.gameObject, "Erro");

		// The scene loads: every root wakes (Game last, so the rest has woken when it switches
		// controls and HUD panels off). Start follows on the first frame.
		foreach (var (go, active) in roots) if (go != gameGo) go.SetActive(active);
		gameGo.SetActive(true);
		roots = null;
		return s;
	}

	static AudioSource Sound(GameObject on, string clip)
	{
		var a = on.AddComponent<AudioSource>();
		a.clip = Resources.Load<AudioClip>("Sfx/" + clip);
		return a;
	}

	static GameObject Control(string name)
	{
		var go = Root(name);
		var touch = go.AddComponent<TouchController>();
		go.AddComponent<ControlSrc>().ctrl = touch;
		return go;
	}

	static HudSrc BuildHud(out GameObject hudp1, out GameObject hudp2)
	{
		var go = Root("Hud");
		var hud = go.AddComponent<HudSrc>();
		hudp1 = Child("HudP1", go);
		hud.foto1 = Img("Foto1", hudp1); hud.nome1 = Txt("Nome1", hudp1); hud.hat1 = Txt("Hat1", hudp1);
		hud.star1 = Txt("Star1", hudp1); hud.skull1 = Txt("Skull1", hudp1); hud.pontos1 = Txt("Pontos1", hudp1);
		hud.pbar1 = Bar("PBar1", hudp1);
		hudp2 = Child("HudP2", go);
		hud.foto2 = Img("Foto2", hudp2); hud.nome2 = Txt("Nome2", hudp2); hud.hat2 = Txt("Hat2", hudp2);
		hud.star2 = Txt("Star2", hudp2); hud.skull2 = Txt("Skull2", hudp2); hud.pontos2 = Txt("Pontos2", hudp2);
		hud.pbar2 = Bar("PBar2", hudp2);
		hud.barra = Child("Barra", go);
		hud.fbar1 = Child("FBar1", go, false);
		hud.ibar1 = Bar("IBar1", hud.fbar1); hud.foto_ini1 = Img("FotoIni1", hud.fbar1); hud.nome_ini1 = Txt("NomeIni1", hud.fbar1);
		hud.fbar2 = Child("FBar2", go, false);
		hud.ibar2 = Bar("IBar2", hud.fbar2); hud.foto_ini2 = Img("FotoIni2", hud.fbar2); hud.nome_ini2 = Txt("NomeIni2", hud.fbar2);
		hud.hudmst = Child("HudMst", go, false);
		hud.mbar = Bar("MBar", hud.hudmst); hud.mfoto = Img("MFoto", hud.hudmst); hud.nome_m = Txt("NomeM", hud.hudmst);
		hud.setaGo = Child("SetaGo", go, false);
		hud.clock = Child("Clock", go);
		hud.dialogs = Child("Dialogs", go, false);
		hud.dialogP1 = Child("DialogP1", hud.dialogs); Img("FotoP1", hud.dialogP1);
		hud.dialogP2 = Child("DialogP2", hud.dialogs); Img("FotoP2", hud.dialogP2);
		hud.dlgSptP1S1 = Child("SptP1S1", hud.dialogP1); hud.dlgSptP2S1 = Child("SptP2S1", hud.dialogP1);
		hud.dlgSptP1S2 = Child("SptP1S2", hud.dialogP2); hud.dlgSptP2S2 = Child("SptP2S2", hud.dialogP2);
		hud.d_nomep1 = Txt("NomeP1", hud.dialogP1); hud.d_nomep2 = Txt("NomeP2", hud.dialogP2);
		hud.dialogTxt = Txt("DialogTxt", hud.dialogs);
		hud.dialogTxt.gameObject.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/Type");
		hud.txfps = Txt("Fps", go);
		hud.btnPause = Child("BtnPause", go);
		hud.ready = Child("Ready", go, false);
		hud.go = Child("GoText", go, false);
		return hud;
	}

	static MenuSrc BuildMenu(GameObject hudp1, GameObject hudp2)
	{
		var go = Root("Menu");
		var menu = go.AddComponent<MenuSrc>();
		menu.hudp1 = hudp1; menu.hudp2 = hudp2;
		menu.menulive = Child("MenuLive", go, false);
		menu.menudead = Child("MenuDead", go, false);
		menu.options = Child("Options", go, false);
		menu.imgOffSfx = Child("ImgOffSfx", menu.options, false);
		menu.imgOffMsc = Child("ImgOffMsc", menu.options, false);
		menu.restart = Child("Restart", go, false);
		menu.exit = Child("Exit", go, false);
		menu.background = Child("Background", go, false);
		menu.imgfade = Child("ImgFade", go, false);
		menu.tutorial = Child("Tutorial", go, false);
		menu.overall = Child("Overall", go, false);
		Img("ImgOver", menu.overall); Img("ImgBack", menu.overall);
		menu.overp1 = Child("OverP1", go, false); menu.overp2 = Child("OverP2", go, false);
		menu.contp1 = Child("ContP1", go, false); menu.contp2 = Child("ContP2", go, false);
		menu.selectp1 = Child("SelectP1", go, false); menu.selectp2 = Child("SelectP2", go, false);
		menu.msg = Txt("Msg", go);
		return menu;
	}

	static MestreSrc BuildMestre(bool active)
	{
		var go = Root("Mestre", active);
		go.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Music/Boss");
		var mestre = go.AddComponent<MestreSrc>();
		mestre.inimigo = Child("Boss", go, false);
		mestre.inimigos = new List<SpawnSrc>();
		mestre.nome = "Boss"; mestre.foto = Resources.Load<Sprite>("Fotos/Boss");
		mestre.dialogPX = mestre.dialogMX = mestre.dialogP1 = mestre.dialogP2 = mestre.dialogMe = string.Empty;
		return mestre;
	}

	/// <summary>
	/// A player prefab asset: PlayerSrc (id, tipo, name shown, photo, textures), Animator,
	/// CharacterController, a trigger CapsuleCollider, NavMeshObstacle, 11 AudioSources (see
	/// PlayerSrc), the model with a two-slot SkinnedMeshRenderer, the weapon models under
	/// "Armas/Models/&lt;name&gt;", the trails and the hit box "Golpe". Tag "Player".
	/// </summary>
	public static GameObject PlayerPrefab(string name, int tipo, string nome)
	{
		var p = Host.Prefab(name);
		p.tag = "Player";
		// Children first: components on an asset get no messages.
		var model = Child("Model", p);
		var armas = Child("Armas", p);
		var models = Child("Models", armas);
		GameObject Weapon(string n)
		{
			var w = Child(n, models, false);
			var r = w.AddComponent<MeshRenderer>();
			r.materials = new[] { Resources.Load<Material>("Materials/" + n), null };
			w.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/" + n);
			return w;
		}
		var src = p.AddComponent<PlayerSrc>();
		src.tipo = tipo; src.id = tipo; src.nome = nome; src.locked = false;
		src.foto = Resources.Load<Sprite>("Fotos/" + name);
		src.tex1 = Resources.Load<Texture>("Textures/" + name + "1");
		src.tex2 = Resources.Load<Texture>("Textures/" + name + "2");
		src.cor = Resources.Load<Material>("Materials/Hit");
		src.model = model;
		var mr = model.AddComponent<SkinnedMeshRenderer>();
		mr.materials = new[] { Resources.Load<Material>("Materials/" + name), null };
		src.armas = armas;
		src.faca = Weapon("Knife"); src.garrafa = Weapon("Bottle"); src.espada = Weapon("Saber");
		src.garfo = Weapon("Fork"); src.pah = Weapon("Shovel"); src.picareta = Weapon("Pick");
		src.pau = Weapon("Wood"); src.machado = Weapon("Axe"); src.dinamite = Weapon("Dynamite");
		src.pistol = Weapon("Pistol"); src.rifle = Weapon("Rifle"); src.rifle_aim = Weapon("RifleAim");
		src.sgun = Weapon("Shotgun"); src.sgun_aim = Weapon("ShotgunAim");
		src.pistol_l = Child("PistolL", p, false); src.rifle_l = Child("RifleL", p, false); src.sgun_l = Child("ShotgunL", p, false);
		src.leftTrail = Child("LeftTrail", p, false); src.rightTrail = Child("RightTrail", p, false); src.footTrail = Child("FootTrail", p, false);
		src.golpe = Child("Golpe", p, false);
		src.golpe.tag = "Golpe";
		var hit = src.golpe.AddComponent<SphereCollider>(); hit.isTrigger = true; hit.radius = 0.2f;
		src.snd_fl_kick = Resources.Load<AudioClip>("Sfx/FlKick");
		p.AddComponent<Animator>();
		p.AddComponent<CharacterController>();
		p.AddComponent<CapsuleCollider>().isTrigger = true;
		p.AddComponent<NavMeshObstacle>();
		for (int i = 0; i < 11; i++) p.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/Player" + i);
		return p;
	}

	/// <summary>A stand-by player in the scene: an inactive copy of a prefab, named as it, with its id.</summary>
	static GameObject Standby(GameObject prefab, int id, string name)
	{
		prefab.SetActive(false);
		var go = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		prefab.SetActive(true);
		go.name = name;
		go.GetComponent<PlayerSrc>().id = id;
		go.GetComponent<PlayerSrc>().health = 100;
		return go;
	}

	/// <summary>The results panel (inactive until a boss is beaten) as game.completo: CompletoSrc, a child for each field it reads, 4 sounds.</summary>
	public static CompletoSrc Results(LevelScene s)
	{
		var panel = new GameObject { name = "Completo" };
		panel.SetActive(false);
		for (int i = 0; i < 4; i++) panel.AddComponent<AudioSource>();
		var src = panel.AddComponent<CompletoSrc>();
		foreach (var f in typeof(CompletoSrc).GetFields())
		{
			if (f.FieldType == typeof(GameObject)) f.SetValue(src, Child(f.Name, panel));
			if (f.FieldType == typeof(Text)) f.SetValue(src, Txt(f.Name, panel));
			if (f.FieldType == typeof(Image)) f.SetValue(src, Img(f.Name, panel));
		}
		s.Game.completo = panel;
		return src;
	}

	/// <summary>
	/// A regular enemy's prefab asset, as it holds InimigoSrc: the model child (active, with an
	/// Animator, the mesh "&lt;model&gt;/&lt;model&gt;" with a two-slot renderer and "&lt;model&gt;/audios" with
	/// 10 AudioSources), "charLow" with an Animator, an optional weapon (Knife, Wood, Pistol, ...)
	/// in armados, the side markers, NavMeshAgent, CharacterController, kinematic Rigidbody, a trigger CapsuleCollider
	/// and tag "Inimigo". fotos holds a sprite named as the model.
	/// </summary>
	public static GameObject EnemyPrefab(string model = "char01", string nome = "Bandit", string weapon = null)
	{
		var p = Host.Prefab("Inimigo");
		p.tag = "Inimigo";
		var m = Child(model, p);
		var mesh = Child(model, m);
		var audios = Child("audios", m);
		Child("charLow", p);
		var sides = new List<GameObject> { Child("Frt", p), Child("Trz", p), Child("Dir", p), Child("Esq", p) };
		var armados = new List<GameObject>();
		if (weapon != null) armados.Add(Child(weapon, m));
		var src = p.AddComponent<InimigoSrc>();
		src.nome = nome; src.tipo = PersonagemSrc.TTipos.INI_A;
		src.models = new List<GameObject> { m };
		src.armados = armados;
		src.sides = sides;
		src.fotos = new List<Sprite> { Resources.Load<Sprite>(model) };
		src.cor = Resources.Load<Material>("Materials/Hit");
		src.PtIni = Host.Prefab("PtIni");
		src.tonto = Host.Prefab("Tonto");
		src.dieEffect = Host.Prefab("DieEffect");
		src.impact = Host.Prefab("Impact");
		m.AddComponent<Animator>();
		mesh.AddComponent<SkinnedMeshRenderer>().materials = new[] { Resources.Load<Material>("Materials/" + model), null };
		for (int i = 0; i < 10; i++) audios.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/Enemy" + i);
		foreach (var w in armados) w.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/" + weapon);
		p.transform.Find("charLow").gameObject.AddComponent<Animator>();
		p.AddComponent<NavMeshAgent>();
		p.AddComponent<CharacterController>();
		p.AddComponent<Rigidbody>().isKinematic = true;
		p.AddComponent<CapsuleCollider>().isTrigger = true;
		return p;
	}

	/// <summary>An enemy in the level (Build first): a copy of EnemyPrefab at pos, named and in wave orda.</summary>
	public static InimigoSrc Enemy(Vector3 pos, int orda = 0, string name = "Inimigo", string model = "char01", string weapon = null)
	{
		var go = Object.Instantiate(EnemyPrefab(model, "Bandit", weapon), pos, Quaternion.identity);
		go.name = name;
		var src = go.GetComponent<InimigoSrc>();
		src.orda = orda;
		return src;
	}

	/// <summary>A shot prefab: TiroSrc, its "Shot_001_FX", a small trigger on a kinematic body, two sounds.</summary>
	public static GameObject ShotPrefab(string name)
	{
		var t = Host.Prefab(name); t.tag = "Tiro";
		Child("Shot_001_FX", t);
		var c = t.AddComponent<SphereCollider>(); c.isTrigger = true; c.radius = 0.05f;
		t.AddComponent<Rigidbody>().isKinematic = true;
		for (int i = 0; i < 2; i++) t.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/" + name + i);
		t.AddComponent<TiroSrc>().effect = Host.Prefab("ShotFx");
		return t;
	}

	/// <summary>The player's blow: its hit box comes on at the target for a frame, as PlayerSrc.Golpe does.</summary>
	public static void Strike(PlayerSrc p, Component target)
	{
		p.golpe.transform.position = target.transform.position;
		p.golpe.SetActive(true);
		Host.Step();
		p.golpe.SetActive(false);
		Host.Step();
	}

	/// <summary>A shot the player fired, where it meets its target.</summary>
	public static void Shoot(GameObject p, Component target)
	{
		var t = Object.Instantiate(ShotPrefab("TiroPlayer"), target.transform.position + Vector3.up * 0.3f, Quaternion.identity);
		t.GetComponent<TiroSrc>().dono = p;
		Host.Step();
	}

	/// <summary>An enemy's punch: its "Golpe" hit box comes onto the player for a frame.</summary>
	public static void EnemyPunch(GameObject player)
	{
		var root = new GameObject { name = "InimigoPunch", tag = "Inimigo" };
		var box = Child("golpe", root);
		box.tag = "Golpe";
		box.AddComponent<SphereCollider>().isTrigger = true;
		root.transform.position = player.transform.position;
		Host.Step();
		Object.Destroy(root);
	}

	/// <summary>One of the six advanced enemies, as its prefab holds it (model with Animator, agent, 3 sounds).</summary>
	public static T Adv<T>(string name, Vector3 pos, string tag = "InimigoAdv", GameObject parent = null) where T : InimigoAdvSrc
	{
		var go = new GameObject { name = name, tag = tag };
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.position = pos;
		var model = Child("Model", go);
		model.AddComponent<Animator>();
		go.AddComponent<NavMeshAgent>().speed = 2f;
		for (int i = 0; i < 3; i++) go.AddComponent<AudioSource>();
		go.AddComponent<CapsuleCollider>().isTrigger = true;
		var a = go.AddComponent<T>();
		a.model = model; a.nome = name; a.foto = Resources.Load<Sprite>("Fotos/" + name);
		return a;
	}
}
