/*
 * Drives Level_B scenes through the special attack, boss intros, the fort detonator and an
 * advanced enemy from a wave. Each test checks players, enemies, HUD and cameras at fixed
 * simulated times. Started saves slot 1 and builds the level. The static helpers then add the
 * objects a feature needs and wire them into LevelScene fields. Time moves only through Host.Run
 * and Host.Step, and each test runs 8 s after the build before the trigger or input it checks, so
 * the assertions are pinned to the timings of the components under test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class SpecialTests : SceneTest
{
	/// <summary>
	/// Every test in this class runs in the Level_B scene.
	/// </summary>
	public SpecialTests() : base("Level_B") { }

	// ---- the scene objects Level.cs leaves out ----

	/// <summary>The special's gun ("Especial"): EspecialSrc with its rotor, muzzle and three gunners.</summary>
	static EspecialSrc Especial(LevelScene s, Vector3 pos)
	{
		var go = Make("Especial");
		go.transform.position = pos;
		var rotor = Make("Rotor", go);
		// The first test checks that this clip is playing partway through the special.
		rotor.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/Gun");
		var esp = go.AddComponent<EspecialSrc>();
		esp.rotor = rotor; esp.muzzle = Make("Muzzle", go);
		// There is one gunner per character, and the special test asserts which one becomes active
		// for player 1.
		esp.player_a = Make("GunnerA", go); esp.player_b = Make("GunnerB", go); esp.player_c = Make("GunnerC", go);
		s.Game.especial = go;
		// The camera's collider, which the special switches off during the close-up.
		s.Cam.AddComponent<BoxCollider>().isTrigger = true;
		return esp;
	}

	/// <summary>The wanted poster (inactive): CartazSrc with photo, name and reward.</summary>
	static CartazSrc Poster()
	{
		var go = Make("Cartaz");
		// The poster starts inactive, and the boss intro is expected to show it and hide it again.
		go.SetActive(false);
		var c = go.AddComponent<CartazSrc>();
		c.foto = Make("Foto", go).AddComponent<Image>();
		c.nome = Make("Nome", go).AddComponent<Text>();
		c.recompensa = Make("Recompensa", go).AddComponent<Text>();
		return c;
	}

	/// <summary>
	/// A camera trigger named "CamMoveMestre" where CbCam stands now, armed as CameraSrc arms the
	/// next trigger (kinematic Rigidbody), CbCam carrying its collider.
	/// </summary>
	static CamMoveSrc BossTrigger(LevelScene s)
	{
		var go = Make("CamMoveMestre");
		go.transform.position = s.CbCam.transform.position;
		go.AddComponent<BoxCollider>().isTrigger = true;
		// Unity raises trigger events only when one of the two colliders has a Rigidbody; a
		// kinematic one supplies that without physics moving the trigger.
		go.AddComponent<Rigidbody>().isKinematic = true;
		// CbCam gets a trigger sphere only when it has no collider yet, so calling this twice
		// leaves a single collider.
		if (s.CbCam.GetComponent<Collider>() == null) s.CbCam.AddComponent<SphereCollider>().isTrigger = true;
		var cm = go.AddComponent<CamMoveSrc>();
		cm.entities = new System.Collections.Generic.List<GameObject>();
		return cm;
	}

	/// <summary>The boss (an advanced enemy, inactive, tag set by Introducao) in place of Level's stand-in.</summary>
	static T Boss<T>(LevelScene s, Vector3 pos) where T : InimigoAdvSrc
	{
		// The boss name is its type name without "Src", so MachadoSrc gives "Machado", the text
		// the poster, dialog and HUD assertions expect.
		var boss = Level.Adv<T>(typeof(T).Name.Replace("Src", ""), pos, "Untagged", s.Mestre.gameObject);
		boss.gameObject.SetActive(false);
		s.Mestre.inimigo = boss.gameObject;
		// A reward of 800 is what yields "$ 800" on the poster, "Reward $ 800" on the results and
		// 800 extra saved points.
		s.Mestre.reward = 800;
		return boss;
	}

	/// <summary>
	/// The fort ("ForteA"): ForteA_Src with its plunger (Animator) and the "Crank" (AnimSet trigger)
	/// under it, fuse, sparks, blasts, lights, walls A and B, sounds, and the floating mark (MarkSrc
	/// on a child of the mark, its image under it).
	/// </summary>
	static ForteA_Src Fort(Vector3 pos, Vector3 crank)
	{
		var go = Make("ForteA");
		go.transform.position = pos;
		go.AddComponent<AudioSource>();
		var f = go.AddComponent<ForteA_Src>();
		f.detonador = Make("Detonador", go);
		// The plunger sits 1 unit along +x from the crank spot, so a player cranking turns to face
		// +x, as the fort test asserts.
		f.detonador.transform.position = crank + new Vector3(1, 0, 0);
		f.detonador.AddComponent<Animator>();
		// The crank is an AnimSet-tagged trigger under the plunger, and a player standing in it
		// starts the crank.
		var c = Make("Crank", f.detonador, "AnimSet");
		c.transform.position = crank;
		c.AddComponent<BoxCollider>().isTrigger = true;
		f.pavio = Make("Pavio", go); f.faiscas = Make("Faiscas", go); f.explosoes = Make("Explosoes", go);
		f.luzes = Make("Luzes", go); f.luzes.SetActive(false);
		// The lights and wall B start off; after the blast, wall A is expected off and wall B on.
		f.paredeA = Make("ParedeA", go); f.paredeB = Make("ParedeB", go); f.paredeB.SetActive(false);
		f.sndpavio = Make("SndPavio", go); f.sndpavio.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/Pavio");
		f.sndcrank = Make("SndCrank", go); f.sndcrank.AddComponent<AudioSource>();
		f.audios = new System.Collections.Generic.List<GameObject> { f.sndcrank };
		f.mark2 = Make("Mark2", go);
		f.mark = Make("Mark", go);
		// The mark floats 3 units along z from the fort, and moving player 2 onto it later
		// destroys it.
		f.mark.transform.position = pos + new Vector3(0, 0, 3);
		var m = Make("MarkSrc", f.mark);
		m.AddComponent<SphereCollider>().isTrigger = true;
		// The fort test measures the local y of this Img to see the mark drop and snap back.
		m.AddComponent<MarkSrc>().imgMark = Make("Img", m);
		return f;
	}

	/// <summary>Level B built for slot 1 (player 1 is PlayerA with 2 specials from level A); 8 s more and READY/GO are over.</summary>
	static LevelScene Started(int players = 1, bool mestre = false)
	{
		Level.Save(slot: 1, players: players, char1: 1, char2: 2);
		// This key gives player 1 the two specials the first test starts from.
		PlayerPrefs.SetInt("P1_1_A_SPECIALS", 2);
		return Level.Build(mestre);
	}

	// ---- 1. special attack ----

	[Fact]
	public void SpecialKillsEngagedEnemiesAndRestoresTheLevel()
	{
		var s = Started();
		var esp = Especial(s, new Vector3(2, 0, 0));
		// Only the enemies at x 3 and x 4 get EnableAI below, so they are the engaged ones; the
		// others stay idle and are expected to be hidden, frozen and then restored.
		var engaged = Level.Enemy(new Vector3(3, 0, 0.5f), 0, "Inimigo1");
		var idle = Level.Enemy(new Vector3(6, 0, 0), 0, "Inimigo2");
		var adv = Level.Adv<MachadoSrc>("Machado", new Vector3(4, 0, 0));
		var advIdle = Level.Adv<ProtegidoSrc>("Protegido", new Vector3(7, 0, 0));
		var advQuick = Level.Adv<FaquistaSrc>("Faquista", new Vector3(8, 0, 0));
		// A speed unlike the others shows that each frozen agent gets its own speed back, not a
		// shared value.
		advQuick.GetComponent<NavMeshAgent>().speed = 3f;
		float idleSpeed = idle.GetComponent<NavMeshAgent>().speed;
		Host.Run(8f);
		engaged.EnableAI(null);
		adv.EnableAI(null);
		Host.Step();
		var p1 = s.P1Src;
		Assert.Equal(2, p1.especiais);
		int pontos = p1.pontos;

		// Zone 3 of player 1's touch controls fires the special after a one-step press and
		// release.
		s.Touch1.zones[3].Press(new Vector2(0.5f, 0.5f));
		Host.Step();
		s.Touch1.zones[3].Release();
		Host.Run(0.5f);
		Assert.Equal(1, p1.especiais);
		Assert.True(esp.player_b.activeSelf && !esp.player_a.activeSelf);  // the gunner is not P1's character
		Assert.True(s.Game.em_espec);
		// A second call returns false while em_espec is set, so specials cannot stack.
		Assert.False(esp.Exec_Especial(s.P1));
		// Idle enemies are hidden during the special: the low object and the char01 renderer are
		// off, and the advanced enemy's model is inactive.
		Assert.False(idle.low.activeSelf);
		Assert.False(idle.GetModel().transform.Find("char01").GetComponent<Renderer>().enabled);
		Assert.False(advIdle.model.activeSelf);
		Assert.False(s.Menu.hudp1.activeSelf);
		Assert.False(s.Game.control1.activeSelf);
		Assert.False(s.Hud.btnPause.activeSelf);
		Assert.True(s.Blacks.activeSelf);
		// Player 1's animator is paused at speed 0 for the close-up.
		Assert.Equal(0f, s.P1.GetComponent<Animator>().speed);
		// FollowTargetExSrc.atual is the close-up camera; it targets the gun and draws over the
		// main view at depth 1.
		var close = FollowTargetExSrc.atual;
		Assert.NotNull(close);
		Assert.Equal(esp.transform, close.target);
		Assert.Equal(1f, close.GetComponent<Camera>().depth);

		Host.Run(2.5f);
		Assert.True(esp.rotor.GetComponent<AudioSource>().isPlaying);
		// By 7 s in, the close-up is gone, both its static reference and its object.
		Host.Run(4f);
		Assert.Null(FollowTargetExSrc.atual);
		Assert.True(close == null);
		Assert.True(engaged.GetModel().GetComponent<Animator>().GetBool("Die"));
		// Player 1 gains exactly 300 points from the special.
		Assert.Equal(pontos + 300, p1.pontos);
		Assert.True(idle.low.activeSelf);
		Assert.True(idle.GetModel().transform.Find("char01").GetComponent<Renderer>().enabled);
		Assert.Equal(PersonagemSrc.TState.NONE, idle.state);
		Assert.True(adv == null);  // engaged: 100 off during the special, dead and removed
		Assert.True(advIdle.model.activeSelf);
		// The idle advanced enemy keeps its full 100 health, because only engaged enemies are hit.
		Assert.Equal(100f, advIdle.health);
		// Each frozen one gets back its own speed.
		Assert.Equal((2f, 3f), (advIdle.GetComponent<NavMeshAgent>().speed, advQuick.GetComponent<NavMeshAgent>().speed));
		Assert.Equal(idleSpeed, idle.GetComponent<NavMeshAgent>().speed);
		Assert.True(s.Menu.hudp1.activeSelf);
		Assert.True(s.Game.control1.activeSelf);
		Assert.True(s.Hud.btnPause.activeSelf);
		// The clock is shown again along with the HUD and controls.
		Assert.True(s.Hud.clock.activeSelf);
		Assert.False(s.Game.em_espec);
		Assert.Equal(1f, s.P1.GetComponent<Animator>().speed);
		Assert.Empty(Host.Errors);
	}

	// ---- 2. boss encounter ----

	[Fact]
	public void BossEncounterFromPosterToResults()
	{
		var s = Started(mestre: true);
		var boss = Boss<MachadoSrc>(s, new Vector3(6, 0, 2));
		var poster = Poster();
		s.Mestre.cartaz = poster.gameObject;
		s.Mestre.dialogMX = "Nobody passes.";
		s.Mestre.dialogPX = "Watch me.";
		var mark = Make("Mestre_0");
		// Mestre_0 is the spot player 1 walks to during a one-player intro; the player must end
		// within 0.1 of it.
		mark.transform.position = new Vector3(3, 0, 1);
		// Reinforcements as the scene holds them (their own wave field unset): waves 0 and 1.
		var r0 = Level.Enemy(new Vector3(7, 0, 0), 0, "Reforco0");
		var r1 = Level.Enemy(new Vector3(8, 0, 0), 0, "Reforco1");
		r0.gameObject.SetActive(false); r1.gameObject.SetActive(false);
		// Wave 0 enters when the intro ends, and wave 1 only after wave 0's enemy dies, as checked
		// at the end of the intro.
		s.Mestre.inimigos.Add(new SpawnSrc { inimigo = r0.gameObject, tempo = 0.5f, orda = 0 });
		s.Mestre.inimigos.Add(new SpawnSrc { inimigo = r1.gameObject, tempo = 0.5f, orda = 1 });
		var results = Level.Results(s);
		Host.Run(8f);
		// The trigger is placed on CbCam only after the level start, so it fires on the next
		// physics steps.
		BossTrigger(s);
		var music = s.Music.GetComponent<AudioSource>();
		var anim = s.P1.GetComponent<Animator>();

		// At 1.7 s after the trigger, the boss is tagged Mestre and shown, the poster is filled
		// from the boss, the music is at 0, and the player walks forward locked and without
		// controls.
		Host.Run(1.7f);
		Assert.Equal("Mestre", boss.tag);
		Assert.True(boss.gameObject.activeSelf);
		Assert.True(poster.gameObject.activeSelf);
		Assert.Equal("Machado", poster.nome.text);
		Assert.Equal(boss.foto, poster.foto.sprite);
		Assert.Equal("$ 800", poster.recompensa.text);
		Assert.Equal(0f, music.volume);  // the level music goes silent
		Assert.True(anim.GetBool("Forward"));
		Assert.True(s.P1Src.locked);
		Assert.False(s.Game.control1.activeSelf);
		Assert.True(s.Blacks.activeSelf);
		// Sampling the poster's x scale shows it growing over 1.5 s, shrinking over the next 0.5 s
		// and hidden 1 s later.
		float small = poster.transform.localScale.x;
		Host.Run(1.5f);
		Assert.True(poster.transform.localScale.x > small);       // grows
		float big = poster.transform.localScale.x;
		Host.Run(0.5f);
		Assert.True(poster.transform.localScale.x < big);         // shrinks
		Host.Run(1f);
		Assert.False(poster.gameObject.activeSelf);               // hides
		Assert.True((s.P1.transform.position - mark.transform.position).magnitude <= 0.1f);
		Assert.False(anim.GetBool("Forward"));
		// Once player 1 stands on the mark, its animator is frozen at speed 0 for the dialog.
		Assert.Equal(0f, anim.speed);

		// dialogMX comes first with the boss's name and photo; 5 s later dialogPX shows with
		// player 1's name.
		Host.Run(2f);
		Assert.True(s.Hud.dialogs.activeSelf);
		Assert.Equal("Nobody passes.", s.Hud.dialogTxt.text);
		Assert.Equal("Machado", s.Hud.d_nomep2.text);
		Assert.Equal(boss.foto, s.Hud.dialogP2.transform.Find("FotoP2").GetComponent<Image>().sprite);
		Host.Run(5f);
		Assert.Equal("Watch me.", s.Hud.dialogTxt.text);
		Assert.Equal(s.P1Src.nome, s.Hud.d_nomep1.text);

		// At the end of the intro, the boss is in INTRO state, the boss bar is full, the camera
		// clamps on x, the black bars go, and both reinforcements are active.
		Host.Run(5f);
		Assert.Equal(PersonagemSrc.TState.INTRO, boss.state);
		Assert.True(s.Hud.hudmst.activeSelf);
		Assert.Equal(100f, s.Hud.mbar.value);
		Assert.Equal("Machado", s.Hud.nome_m.text);
		Assert.Equal(TDirecX.CLAMP, s.Cam.GetComponent<FollowTarget>().direcX);
		Assert.False(s.Blacks.activeSelf);
		Assert.True(r0.gameObject.activeSelf && r1.gameObject.activeSelf);
		Host.Run(1f);
		Assert.True(s.Game.control1.activeSelf);
		Assert.Equal(1f, anim.speed);
		Assert.NotEqual(PersonagemSrc.TState.NONE, r0.state);     // wave 0 engaged
		Assert.Equal(PersonagemSrc.TState.NONE, r1.state);        // wave 1 waits
		r0.StartCoroutine(r0.Die(s.P1));
		Host.Run(6f);
		Assert.NotEqual(PersonagemSrc.TState.NONE, r1.state);     // then comes in

		int pontos = s.P1Src.pontos;
		// Nine strikes of 10 take the boss bar from 100 to 10, and the shot then kills it.
		for (int i = 0; i < 9; i++) Level.Strike(s.P1Src, boss);
		Assert.Equal(10f, s.Hud.mbar.value);
		Level.Shoot(s.P1, boss);
		Assert.True(s.Mestre.morto);
		Assert.False(s.Hud.hudmst.activeSelf);
		Host.Run(1.2f);
		Assert.True(anim.GetBool("Win"));
		Assert.False(s.Hud.gameObject.activeSelf);
		Host.Run(5f);
		Assert.True(results.gameObject.activeSelf);
		Assert.Equal("Reward $ 800", results.reward.text);
		Assert.True(results.plrs1.activeSelf);                       // one player's panel
		// The saved points are the points before the fight plus the 800 reward.
		Assert.Equal(pontos + 800, PlayerPrefs.GetInt("P1_1_B_POINTS"));

		poster.gameObject.SetActive(true);                           // as the next boss's intro shows it again
		Host.Run(1.5f);
		// Shown again, the poster is back above 0.9 scale after 1.5 s, so a later intro repeats
		// its grow.
		Assert.True(poster.transform.localScale.x > 0.9f);          // it grows back to its scene scale
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BossIntroWithPlayerOneOnTheContinuePanelTalksAndHandsBackOnlyPlayerTwo()
	{
		var s = Started(players: 2, mestre: true);
		Boss<MachadoSrc>(s, new Vector3(6, 0, 2));
		s.Mestre.cartaz = Poster().gameObject;
		s.Mestre.dialogPX = "Watch me.";
		Make("Mestre_1").transform.position = new Vector3(3, 0, 1);
		// In a two-player intro, players walk to Mestre_1 and Mestre_2 instead of Mestre_0.
		Make("Mestre_2").transform.position = new Vector3(3, 0, -1);
		Host.Run(8f);
		// With 10 health, no lives and two continues, one enemy punch downs player 1, and its
		// continue panel is up 2.5 s later.
		s.P1Src.health = 10; s.P1Src.lifes = 0; s.P1Src.continues = 2;
		Level.EnemyPunch(s.P1);
		Host.Run(2.5f);
		Assert.True(s.Menu.contp1.activeSelf);
		// This position is kept to prove the intro does not walk player 1's body while it is on
		// the continue panel.
		var body = s.P1.transform.position;

		BossTrigger(s);
		// The loop steps until the player's line shows, for at most 1000 steps.
		for (float t = 0; t < 20 && s.Hud.dialogTxt.text != "Watch me."; t += 0.02f) Host.Step();
		// The player's line is spoken with player 2's character name, not the name of the downed
		// player 1.
		Assert.Equal("Jack", s.Hud.d_nomep1.text);                      // the player in play says it
		Host.Run(12f);
		Assert.True(s.Game.control2.activeSelf);
		Assert.False(s.Game.control1.activeSelf);                       // none over the continue panel
		Assert.True(s.Menu.contp1.activeSelf);
		Assert.Equal(body, s.P1.transform.position);                    // its hidden body walks nowhere
		Assert.Empty(Host.Errors);
	}

	// ---- 3. fort detonator ----

	[Fact]
	public void CrankBlowsTheFortWallAndHurtsWhoStands()
	{
		var s = Started(players: 2);
		Host.Run(8f);
		GameObject p1 = s.P1, p2 = s.Game.player2;
		// Player 2 stands 2 units behind on z, on the crouch spot below, so the blast should leave
		// it crouching and alive.
		p2.transform.position = p1.transform.position + new Vector3(0, 0, -2);
		var crouch = Make("Crouch", null, "AnimSet");                 // p2 stands on a crouch spot
		crouch.transform.position = p2.transform.position;
		crouch.AddComponent<BoxCollider>().isTrigger = true;
		// near and dizzy flank player 1 at 1.5 units either side on z; far is 6 units away along
		// x.
		var near = Level.Enemy(p1.transform.position + new Vector3(2, 0, 1.5f), 0, "Inimigo1");
		var dizzy = Level.Enemy(p1.transform.position + new Vector3(2, 0, -1.5f), 0, "Inimigo2");
		var far = Level.Enemy(p1.transform.position + new Vector3(6, 0, 0), 0, "Inimigo3");
		far.clamped = true;                                            // stands where it is
		Host.Step();
		near.EnableAI(null); dizzy.EnableAI(null); far.EnableAI(null);
		int pontos = s.P1Src.pontos;
		// The fort is 1 unit along x and the crank 0.3 along x from player 1, so player 1 already
		// stands in the crank trigger.
		var forte = Fort(p1.transform.position + new Vector3(1, 0, 0), p1.transform.position + new Vector3(0.3f, 0, 0));
		var img = forte.mark.transform.Find("MarkSrc/Img");
		var anim = p1.GetComponent<Animator>();

		// After 0.3 s, player 1 is locked in the crank animation facing the plunger, which is set
		// to On.
		Host.Run(0.3f);
		Assert.True(s.P1Src.locked);
		Assert.True(anim.GetBool("Crank"));
		Assert.True(Vector3.Dot(p1.transform.forward, Vector3.right) > 0.99f);   // turned to the plunger
		Assert.True(forte.detonador.GetComponent<Animator>().GetBool("On"));
		Assert.False(forte.mark2.activeSelf);
		// 0.6 s later the player is free, and the sparks, mark and fuse sound have started.
		Host.Run(0.6f);
		Assert.False(s.P1Src.locked);
		Assert.True(forte.faiscas.activeSelf && forte.mark.activeSelf);
		Assert.True(forte.sndpavio.GetComponent<AudioSource>().isPlaying);
		float fuse = forte.pavio.transform.position.y;
		float jump = 0, y = img.localPosition.y;
		// Over 100 steps this keeps the largest single-step rise of the mark image; a rise above
		// 0.25 means a jump back, not a smooth bob.
		for (int i = 0; i < 100; i++) { Host.Step(); jump = System.Math.Max(jump, img.localPosition.y - y); y = img.localPosition.y; }
		Assert.True(jump > 0.25f);                                    // the mark drops and snaps back
		Assert.True(forte.pavio.transform.position.y > fuse + 0.3f);   // the fuse burns along
		Assert.False(forte.explosoes.activeSelf);
		dizzy.state = PersonagemSrc.TState.DIZZY;                     // as a heavy hit at low health leaves it
		Host.Run(1.6f);                                               // about 4 s of fuse (time runs at 1.1)
		Assert.True(forte.explosoes.activeSelf);
		Assert.True(s.P1Src.health > 0 && near.health > 0);
		float shake = 0;
		// The largest deviation of camera y from 1.5 over 35 steps must exceed 0.005.
		for (int i = 0; i < 35; i++) { Host.Step(); shake = System.Math.Max(shake, System.Math.Abs(s.Cam.transform.position.y - 1.5f)); }
		Assert.True(shake > 0.005f);
		Assert.False(forte.pavio.activeSelf);
		Assert.Equal(PersonagemSrc.TState.DIZZY, dizzy.state);
		Assert.False(forte.paredeA.activeSelf);
		Assert.True(forte.paredeB.activeSelf);
		// The blast kills standing player 1 and near, spares crouching player 2, dizzy and clamped
		// far, and pays the 300 points to player 1.
		Assert.Equal(0f, s.P1Src.health);
		Assert.True(anim.GetBool("Die"));
		Assert.True(p2.GetComponent<Animator>().GetBool("Crouch"));
		Assert.True(p2.GetComponent<PlayerSrc>().health > 0);
		Assert.True(near.GetModel().GetComponent<Animator>().GetBool("Die"));
		Assert.Equal(pontos + 300, s.P1Src.pontos);                   // credited to who cranked
		Assert.Equal(100f, dizzy.health);
		Assert.Equal(100f, far.health);

		// Player 2 stepping onto the mark destroys it within 0.1 s.
		p2.transform.position = forte.mark.transform.position;
		Host.Run(0.1f);
		Assert.True(forte.mark == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DirectBossTriggerGoesStraightToTheResults()
	{
		var s = Started(mestre: true);
		var boss = Boss<GiradorSrc>(s, new Vector3(6, 0, 2));
		// With direto set, the trigger skips poster, boss and dialog and goes straight to the win
		// and the results.
		s.Mestre.direto = true;
		s.Mestre.cartaz = Poster().gameObject;
		Make("Mestre_0").transform.position = new Vector3(2, 0, 1);
		var results = Level.Results(s);
		Host.Run(8f);
		BossTrigger(s);
		Host.Run(0.5f);
		// The camera is left free with its forward block off, and no black bars are shown.
		Assert.True(s.Cam.GetComponent<CameraSrc>().free);
		Assert.False(s.Cam.GetComponent<CameraSrc>().blockf.activeSelf);
		Assert.False(s.Blacks.activeSelf);
		Host.Run(3f);
		Assert.False(s.Mestre.cartaz.activeSelf);                    // no poster, no boss
		Assert.False(boss.gameObject.activeSelf);
		Assert.True(s.P1.GetComponent<Animator>().GetBool("Win"));
		Assert.True(results.gameObject.activeSelf);
		Host.Run(1.5f);
		Assert.Equal("Reward $ 800", results.reward.text);
		// The fourth AudioSource on the game object has stopped by the time the reward is shown.
		Assert.False(s.Game.GetComponents<AudioSource>()[3].isPlaying);
		Assert.Empty(Host.Errors);
	}

	// ---- advanced enemy (issue 3) ----

	[Fact]
	public void AdvancedEnemyFromAWaveDiesAfterTenHitsOnTheHudBar()
	{
		var s = Started();
		var adv = Level.Adv<GiradorSrc>("Girador", new Vector3(5, 0, 0));
		var go = Make("CamSpawn1");
		// The spawner object is inactive while its list is filled, because Unity defers its
		// component's Awake until activation; once activated, the listed enemy is hidden until its
		// wave.
		go.SetActive(false);
		var spawn = go.AddComponent<CamSpawnSrc>();
		spawn.inimigos = new System.Collections.Generic.List<SpawnSrc> { new SpawnSrc { inimigo = adv.gameObject, tempo = 0.5f, orda = 0 } };
		go.SetActive(true);
		Assert.False(adv.gameObject.activeSelf);                     // hidden until its wave
		Host.Run(8f);
		go.transform.position = s.CbCam.transform.position;
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<Rigidbody>().isKinematic = true;              // armed, as CameraSrc arms it
		// CbCam needs a collider of its own for the armed spawner's trigger to fire.
		s.CbCam.AddComponent<SphereCollider>();
		Host.Run(0.1f);
		Assert.True(adv.gameObject.activeSelf);
		Assert.Equal(PersonagemSrc.TState.NONE, adv.state);
		// With tempo 0.5, the enemy moves from NONE to INTRO within the next 0.6 s.
		Host.Run(0.6f);
		Assert.Equal(PersonagemSrc.TState.INTRO, adv.state);
		Assert.False(s.Hud.hudmst.activeSelf);                       // not a boss

		// Player 1's blows and a shot of theirs, 10 each.
		for (int i = 0; i < 8; i++) Level.Strike(s.P1Src, adv);
		Level.Shoot(s.P1, adv);
		Assert.True(s.Hud.fbar1.activeSelf);
		Assert.Equal("Girador", s.Hud.nome_ini1.text);
		Assert.Equal(adv.foto, s.Hud.foto_ini1.sprite);
		// Eight strikes and one shot at 10 each leave 10 of 100 on player 1's enemy bar.
		Assert.Equal(10f, s.Hud.ibar1.value);
		Level.Strike(s.P1Src, adv);
		Assert.Equal(0f, s.Hud.ibar1.value);
		// The tenth hit empties the bar and destroys the enemy.
		Assert.True(adv == null);
		Assert.Empty(Host.Errors);
	}

	// ---- rules the jobs rest on ----

	[Fact]
	public void SpecialInABossFightTakes35AndGivesTheBossBack()
	{
		var s = Started(mestre: true);
		Especial(s, new Vector3(2, 0, 0));
		// Tagged Mestre, this enemy counts as the boss for the boss bar.
		var boss = Level.Adv<MachadoSrc>("Machado", new Vector3(5, 0, 0), "Mestre");
		Host.Run(8f);
		boss.EnableAI(s.Mestre.gameObject);                            // as Introducao engages it
		s.Hud.clock.SetActive(false);                                // and hides the clock
		// Especial(true) starts the special directly, without the touch button.
		s.P1Src.Especial(true);
		Host.Run(1f);
		Assert.False(s.Hud.hudmst.activeSelf);
		Assert.Equal(PersonagemSrc.TState.NONE, boss.state);         // frozen
		Assert.True(boss.GetComponents<AudioSource>().All(a => a.mute));
		Host.Run(6f);
		// The special takes 35 from the boss, 100 to 65, and the boss bar mirrors it.
		Assert.Equal(65f, boss.health);
		Assert.Equal(65f, s.Hud.mbar.value);
		Assert.True(s.Hud.hudmst.activeSelf);
		// The clock stays hidden because it was hidden before the special, whereas the first test
		// sees it shown afterwards.
		Assert.False(s.Hud.clock.activeSelf);
		Assert.Equal(PersonagemSrc.TState.INTRO, boss.state);
		// The boss gets back its agent speed of 2 and returns to INTRO state.
		Assert.Equal(2f, boss.GetComponent<NavMeshAgent>().speed);
		Assert.False(s.Game.em_espec);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NoSpecialWithoutSpecialsLeft()
	{
		var s = Started();
		Especial(s, new Vector3(2, 0, 0));
		Host.Run(8f);
		// With zero specials left, a call to Especial must not start the special.
		s.P1Src.especiais = 0;
		s.P1Src.Especial(true);
		Host.Step();
		Assert.False(s.Game.em_espec);
		Assert.Null(FollowTargetExSrc.atual);
		Assert.True(s.Touch1.zones[3].Hidden);                       // and the button is hidden
		Assert.True(s.Game.control1.activeSelf);
	}
}
