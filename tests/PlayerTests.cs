/*
 * Drives player behaviour on the built Level_B scene through simulated touch input and direct
 * field edits, then checks health, points, weapons, HUD text and menu panels. Each test starts
 * with Play. Play saves a slot for one or two players, builds the level, gives every player a
 * weapon prefab, runs an optional setup hook and then runs six seconds, so the start sequence has
 * ended. Helpers build pickups, enemies and a dynamite prefab with the children and components the
 * game scripts read. Tap and StickMovesPlayerOne press the touch controls and advance time. Most
 * tests end by asserting that Host.Errors is empty, so any logged error fails them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>Player 1 (and 2) on a built level: touch input, attacks, pickups, damage, continues, horse and boat.</summary>
public class PlayerTests : SceneTest
{
	public PlayerTests() : base("Level_B") { }

	/// <summary>
	/// Set by Play. P1 and P2 read through it, so they can only be used after Play has run.
	/// </summary>
	LevelScene s;
	PlayerSrc P1 => s.P1Src;
	/// <summary>
	/// Only tests that call Play with players: 2 use this.
	/// </summary>
	PlayerSrc P2 => s.Game.player2.GetComponent<PlayerSrc>();

	/// <summary>A level whose players have been put in and have finished READY / GO.</summary>
	LevelScene Play(int players = 1, System.Action<LevelScene> before = null)
	{
		// Saved before Build so the built level reads this slot. Tests that set PlayerPrefs keys
		// before calling Play rely on this order.
		Level.Save(slot: 1, players: players, char1: 1, char2: 2);
		s = Level.Build();
		foreach (var p in s.Game.players) p.GetComponent<PlayerSrc>().armas = WeaponPrefab();
		// The hook runs after Build but before any time passes, so what it adds or sets (a
		// special, a horse, a boat) is in place when the players start.
		before?.Invoke(s);
		// Six seconds covers READY / GO, so each test starts with the players free to act.
		Host.Run(6f);
		return s;
	}

	/// <summary>
	/// Two material slots with the second left null, used for every pickup model's renderer.
	/// </summary>
	static Material[] Mats() => new[] { Resources.Load<Material>("Materials/M"), null };

	/// <summary>The weapon pickup: ArmasSrc, a trigger, and its models under "Models" (only `active` shown).</summary>
	static GameObject Weapon(string active, bool asset = false)
	{
		var w = asset ? Host.Prefab("Armas") : new GameObject { name = "Armas" };
		// A scene pickup stays inactive while its parts are added and is switched on at the end.
		// The prefab form is set active here and left that way.
		w.SetActive(asset);
		var models = Level.Child("Models", w);
		var mds = new List<GameObject>();
		foreach (var n in new[] { "Knife", "Axe", "Dynamite", "Pistol" })
		{
			// Only the model whose name matches active is switched on. WeaponPrefab passes null,
			// which leaves all four off.
			var m = Level.Child(n, models, n == active);
			m.AddComponent<MeshRenderer>().materials = Mats();
			m.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/" + n);
			mds.Add(m);
		}
		w.AddComponent<SphereCollider>().isTrigger = true;
		w.AddComponent<AudioSource>();
		var a = w.AddComponent<ArmasSrc>();
		a.models = models; a.mds = mds; a.blocks = new List<GameObject>(); a.nome = string.Empty;
		if (!asset) w.SetActive(true);
		return w;
	}
	static GameObject WeaponPrefab() => Weapon(null, true);

	/// <summary>A Life/Bottle/Boots/Hat, Coin/Bag or Skull pickup at pos.</summary>
	static GameObject Item<T>(string model, Vector3 pos) where T : MonoBehaviour
	{
		var go = new GameObject { name = model + "Item" };
		// Kept inactive until the pickup component and its fields are set, so the script wakes
		// with models and mds already filled.
		go.SetActive(false);
		go.transform.position = pos;
		var models = Level.Child("Models", go);
		var m = Level.Child(model, models);
		m.AddComponent<MeshRenderer>().materials = Mats();
		m.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/" + model);
		go.AddComponent<SphereCollider>().isTrigger = true;
		go.AddComponent<AudioSource>();
		var src = go.AddComponent<T>();
		var mds = new List<GameObject> { m };
		// Only the three pickup types the tests use get models and mds. Any other T is added with
		// them unset.
		switch (src)
		{
			case LifesSrc l: l.models = models; l.mds = mds; break;
			case PontosSrc p: p.models = models; p.mds = mds; break;
			case EspecsSrc e: e.models = models; e.mds = mds; break;
		}
		go.SetActive(true);
		return go;
	}

	/// <summary>The shared regular enemy at pos, of type tipo, engaged (state WAIT: it stands).</summary>
	static InimigoSrc Enemy(Vector3 pos, PersonagemSrc.TTipos tipo = PersonagemSrc.TTipos.INI_A, string name = "Inimigo")
	{
		var src = Level.Enemy(pos, name: name);
		src.tipo = tipo;
		// One Step lets the enemy's own start-up run before its state is forced to WAIT. Otherwise
		// that start-up could overwrite the forced state.
		Host.Step();
		src.state = PersonagemSrc.TState.WAIT;
		return src;
	}

	/// <summary>Whether half a second on the stick, to the right, moves player 1 more than 0.2.</summary>
	bool StickMovesPlayerOne()
	{
		float x = s.P1.transform.position.x;
		s.Touch1.sticks[0].Press(new Vector2(1, 0));
		Host.Run(0.5f);
		s.Touch1.sticks[0].Release();
		// The 0.2 margin tells a moving player apart from a locked one that only jitters.
		return s.P1.transform.position.x > x + 0.2f;
	}

	/// <summary>Taps a zone of player 1's touch controls (1 jump, 2 action, 3 special).</summary>
	void Tap(int zone, float hold = 0.1f, TouchController touch = null)
	{
		var z = (touch ?? s.Touch1).zones[zone];
		z.Press(Vector2.zero);
		// The default hold is 0.1 s. Tests pass 0.02 to act while a punch is still under way.
		Host.Run(hold);
		z.Release();
		// The extra Step after Release lets the controller register the release before the caller
		// asserts.
		Host.Step();
	}

	// ---- 1. touch controls ----

	[Fact]
	public void TouchStickMovesRunsAndStopsJumpAttackAndSpecial()
	{
		// Saved before Play so the built player starts with two specials, as asserted further
		// down.
		PlayerPrefs.SetInt("P1_1_A_SPECIALS", 2);
		Play(before: l =>
		{
			// The special needs the three child slots EspecialSrc reads. The hook puts it into the
			// game before play starts.
			var esp = Make("Especial");
			esp.SetActive(false);
			var src = esp.AddComponent<EspecialSrc>();
			src.player_a = Level.Child("GunnerA", esp); src.player_b = Level.Child("GunnerB", esp); src.player_c = Level.Child("GunnerC", esp);
			esp.SetActive(true);
			l.Game.especial = esp;
		});
		var anim = s.P1.GetComponent<Animator>();
		var stick = s.Touch1.sticks[0];
		Vector3 start = s.P1.transform.position;

		// Held right for a second: Forward is on, Run is off, and the player has moved more than
		// half a unit. After release the player stays put to three decimals.
		stick.Press(new Vector2(1, 0));
		Host.Run(1f);
		Assert.True(anim.GetBool("Forward"));
		Assert.False(anim.GetBool("Run"));
		Assert.True(s.P1.transform.position.x > start.x + 0.5f);
		stick.Release();
		Host.Step();
		Assert.False(anim.GetBool("Forward"));
		float x = s.P1.transform.position.x;
		Host.Run(0.2f);
		Assert.Equal(x, s.P1.transform.position.x, 3);

		// A single 0.2 s hold does not set Run. A second press straight after a short one does.
		stick.Press(new Vector2(1, 0));
		Host.Run(0.2f);
		Assert.False(anim.GetBool("Run"));
		stick.Release();
		Host.Step();
		stick.Press(new Vector2(1, 0));
		Host.Step();
		Assert.True(anim.GetBool("Run"));
		stick.Release();
		Host.Run(1f);

		Tap(1);
		Assert.True(anim.GetBool("Jump"));
		Host.Run(1.5f);
		Tap(2);
		Assert.True(anim.GetBool("Fire"));
		Host.Run(1f);

		// Using the special spends one of the two, sets em_espec and shows player_b.
		Assert.Equal(2, P1.especiais);
		Assert.False(s.Touch1.zones[3].Hidden);
		Tap(3);
		Assert.Equal(1, P1.especiais);
		Assert.True(s.Game.em_espec);
		Assert.True(s.Game.especial.GetComponent<EspecialSrc>().player_b.activeSelf);
	}

	[Fact]
	public void SpecialButtonHiddenWithNoSpecialsDoesNothing()
	{
		Play();
		// Zeroing especiais and then calling Especial(false) is what hides zone 3. Tapping it
		// afterwards must start nothing.
		P1.especiais = 0;
		P1.Especial(false);
		Assert.True(s.Touch1.zones[3].Hidden);
		Tap(3);
		Assert.False(s.Game.em_espec);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void APauseDuringAPunchLeavesThePlayerFreeAfterIt()
	{
		Play();
		Tap(2, 0.02f);                                               // the punch is under way
		// Pausing and resuming mid-punch must not leave locked set. StickMovesPlayerOne confirms
		// the player can still walk.
		s.Game.Pause();
		s.Game.Continue();
		Host.Run(1f);
		Assert.False(P1.locked);
		Assert.True(StickMovesPlayerOne());
		Assert.Empty(Host.Errors);
	}

	// ---- 2. melee and the damage table ----

	[Fact]
	public void PunchTakesTenShowsTheEnemyBarAndAKillCreditsPoints()
	{
		Play();
		// The enemy stands 0.3 ahead. A punch takes 10 (100 to 90) and the HUD shows the enemy bar
		// and its name.
		var e = Enemy(s.P1.transform.position + new Vector3(0.3f, 0, 0));
		Tap(2);
		Host.Run(0.3f);
		Assert.Equal(90f, e.health);
		Assert.True(s.Hud.fbar1.activeSelf);
		Assert.Equal("Bandit", s.Hud.nome_ini1.text);

		// This wait lets the first punch finish. Health set to 10 then makes the next punch a kill
		// worth 300 points.
		Host.Run(1.5f);
		e.health = 10;
		Tap(2);
		Host.Run(0.5f);
		Assert.True(e.morreu);
		Assert.Equal(300, P1.pontos);
		// The points text is checked one frame after the kill.
		Host.Step();
		Assert.Equal("300", s.Hud.pontos1.text);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Each row gives the enemy type, the weapon index and name set on the player, and the expected
	/// loss from 100. For example, Axe on INI_A leaves 80.
	/// </summary>
	[Theory]
	[InlineData(PersonagemSrc.TTipos.INI_A, 3, "Axe", 20f)]
	[InlineData(PersonagemSrc.TTipos.INI_A, 5, "Pistol", 12f)]  // an enemy this close gets a kick: Foots
	[InlineData(PersonagemSrc.TTipos.MST_A, 1, "Knife", 10f)]   // INI_A would take 15
	[InlineData(PersonagemSrc.TTipos.INI_A, 1, "Spoon", 0f)]
	[InlineData(PersonagemSrc.TTipos.INI_B, 0, "Hands", 0f)]
	public void MeleeDamageFollowsTheTableByEnemyTypeAndWeapon(PersonagemSrc.TTipos tipo, int arma, string nome, float loss)
	{
		Play();
		P1.arma = arma; P1.ar_nome = nome; P1.usos = 7;
		var e = Enemy(s.P1.transform.position + new Vector3(0.3f, 0, 0), tipo);
		Tap(2);
		Host.Run(0.5f);
		Assert.Equal(100f - loss, e.health);
		Assert.Empty(Host.Errors);
	}

	// ---- 3. guns and dynamite ----

	[Fact]
	public void PistolShotFliesForwardHurtsTheEnemyItReachesAndSpendsAUse()
	{
		// A shot prefab, three muzzle objects and a pistol with 5 uses. The enemy stands 1.5 away,
		// so the shot must travel to reach it.
		Play();
		P1.tr_pistol = Level.ShotPrefab("TiroPistol");
		P1.mz_pistol = Make("MzPistol"); P1.mz_rifle = Make("MzRifle"); P1.mz_doze = Make("MzDoze");
		P1.arma = 5; P1.ar_nome = "Pistol"; P1.usos = 5;
		var e = Enemy(s.P1.transform.position + new Vector3(1.5f, 0, 0));
		Tap(2, 0.02f);
		Host.Run(0.35f);
		// Exactly one object tagged Tiro must exist, and dono must be player 1.
		var shot = GameObject.FindGameObjectsWithTag("Tiro").Single().GetComponent<TiroSrc>();
		Assert.Equal(s.P1, shot.dono);
		float x = shot.transform.position.x;
		Host.Run(0.2f);
		Assert.True(shot.transform.position.x > x);
		Host.Run(0.5f);
		// One hit takes 25 (100 to 75) and spends one use.
		Assert.Equal(75f, e.health);
		Assert.Equal(4, P1.usos);
		Assert.Empty(Host.Errors);
	}

	/// <summary>The thrown stick: DinamiteSrc with its stick, body, sound and the blast (with its light).</summary>
	static GameObject DynamitePrefab()
	{
		// Tagged Dinamite so tests can find a thrown stick by tag. DinamiteSrc gets the explosion
		// prefab and the stick child.
		var jg = Host.Prefab("JgDinamite");
		jg.tag = "Dinamite";
		var stick = Level.Child("dinamite", jg); stick.AddComponent<AudioSource>();
		jg.AddComponent<Rigidbody>(); jg.AddComponent<AudioSource>();
		var exp = Host.Prefab("Explosao"); Level.Child("light", exp).AddComponent<Light>();
		jg.AddComponent<DinamiteSrc>().explosao = exp;
		jg.GetComponent<DinamiteSrc>().dinamite = stick;
		return jg;
	}

	[Fact]
	public void DynamiteNextToAnAdvancedEnemyKicksInsteadOfThrowing()
	{
		Play();
		P1.jg_dinamite = DynamitePrefab();
		P1.arma = 4; P1.ar_nome = "Dynamite"; P1.usos = 1;
		// An advanced enemy 0.3 away turns the action into a kick that takes 10. No stick is
		// thrown, and the player still holds Dynamite a second later.
		var adv = Level.Adv<MachadoSrc>("Machado", s.P1.transform.position + new Vector3(0.3f, 0, 0));
		adv.EnableAI(null);
		Tap(2);
		Host.Run(0.5f);
		Assert.Equal(90f, adv.health);                                // the kick
		Assert.Empty(GameObject.FindGameObjectsWithTag("Dinamite"));   // and no throw
		Host.Run(1f);
		Assert.Equal("Dynamite", P1.ar_nome);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ThrownDynamiteExplodesAfterItsFuseAndHurtsWhatIsNear()
	{
		Play();
		P1.jg_dinamite = DynamitePrefab();
		P1.arma = 4; P1.ar_nome = "Dynamite"; P1.usos = 1;
		// Two enemies stand 1.2 ahead and one 3.5 behind. The second near one starts at 60, so a
		// 65-point blast kills it.
		var near = Enemy(s.P1.transform.position + new Vector3(1.2f, 0, 0));
		var far = Enemy(s.P1.transform.position + new Vector3(-3.5f, 0, 0));
		var weak = Enemy(s.P1.transform.position + new Vector3(1.2f, 0, 0.3f), name: "Inimigo2");
		weak.health = 60;
		Tap(2, 0.02f);
		// Throwing the last use leaves the player with bare hands.
		Host.Run(0.5f);
		Assert.Equal(0, P1.arma);
		Assert.Equal("Hands", P1.ar_nome);
		var stick = GameObject.FindGameObjectsWithTag("Dinamite").Single().transform;
		var turn = stick.rotation;
		Host.Step();
		Assert.NotEqual(turn, stick.rotation);                       // it spins in flight
		// No damage 1.5 s after the throw. By 2.7 s the near enemies and the thrower have taken 65
		// each, and the far enemy none.
		Host.Run(1.5f);
		Assert.Equal(100f, near.health);
		Host.Run(1.2f);
		Assert.Equal(35f, near.health);
		Assert.Equal(100f, far.health);
		Assert.Equal(35f, P1.health);  // the thrower stood within the blast
		Assert.True(weak.morreu);
		Assert.Equal(300, P1.pontos);  // the kill is the thrower's
		Assert.True(s.Hud.fbar1.activeSelf);
		Assert.Empty(Host.Errors);
	}

	// ---- 4. pickups ----

	[Fact]
	public void ActionOnAWeaponTakesItAndDropsTheOldOne()
	{
		Play();
		// The player holds a pistol with 3 uses. An Axe pickup placed on the player is offered
		// through pegar after 1.5 s.
		P1.arma = 5; P1.ar_nome = "Pistol"; P1.usos = 3;
		var item = Weapon("Axe");
		item.transform.position = s.P1.transform.position;
		Host.Run(1.5f);
		Assert.Equal(item, P1.pegar);
		Tap(2);
		Host.Run(0.5f);
		// Taking the axe sets arma 3 with 7 uses, and the shown model switches from pistol to
		// machado.
		Assert.Equal(3, P1.arma);
		Assert.Equal("Axe", P1.ar_nome);
		Assert.Equal(7, P1.usos);
		Assert.True(P1.machado.activeSelf);
		Assert.False(P1.pistol.activeSelf);
		Host.Run(0.5f);
		Assert.True(item == null);
		// The dropped weapon is the only untagged object carrying ArmasSrc.
		var drop = GameObject.FindGameObjectsWithTag("Untagged").Select(g => g.GetComponent<ArmasSrc>()).Single(a => a != null);
		Assert.Equal("Pistol", drop.nome);
		Assert.Equal(3, drop.usos);                                  // the uses it had, not the table's 5
		Host.Run(1f);
		Assert.True(P1.pegar == null);                               // not offered back while P1 stands on it
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Life heals fully. Bottle adds 30 but stops at 100: 50 becomes 80, and 85 becomes 100.
	/// </summary>
	[Theory]
	[InlineData("Life", 50f, 100f)]
	[InlineData("Bottle", 50f, 80f)]
	[InlineData("Bottle", 85f, 100f)]
	public void LifeAndBottleHealUpToOneHundred(string model, float before, float after)
	{
		Play();
		P1.health = before;
		Item<LifesSrc>(model, s.P1.transform.position);
		Host.Run(0.5f);
		Tap(2);
		Host.Run(0.5f);
		Assert.Equal(after, P1.health);
	}

	/// <summary>
	/// Boots add a continue (1 to 2). At 3, a Hat adds none.
	/// </summary>
	[Theory]
	[InlineData("Boots", 1, 2)]
	[InlineData("Hat", 3, 3)]
	public void BootsAndHatGiveAContinueUpToTheCap(string model, int before, int after)
	{
		Play();
		P1.continues = before;
		Item<LifesSrc>(model, s.P1.transform.position);
		Host.Run(0.5f);
		Tap(2);
		Host.Run(0.5f);
		Assert.Equal(after, P1.continues);
	}

	/// <summary>
	/// Coin gives 100 and Bag 200, and the HUD shows the same total.
	/// </summary>
	[Theory]
	[InlineData("Coin", 100)]
	[InlineData("Bag", 200)]
	public void CoinAndBagGivePoints(string model, int points)
	{
		Play();
		Item<PontosSrc>(model, s.P1.transform.position);
		Host.Run(0.5f);
		Tap(2);
		Host.Run(0.5f);
		Assert.Equal(points, P1.pontos);
		Assert.Equal(points.ToString(), s.Hud.pontos1.text);
	}

	[Fact]
	public void SkullTakenByPlayerTwoShowsOnPlayerTwosHudAndButton()
	{
		Play(players: 2);
		// Both players start with no specials, so both special buttons are hidden.
		P1.especiais = 0; P1.Especial(false);
		P2.especiais = 0; P2.Especial(false);
		// Player 2 is moved away so that only it stands on the skull.
		s.Game.player2.transform.position = new Vector3(3, 0, 3);
		Host.Step();
		var touch2 = s.Control2.GetComponent<TouchController>();
		Assert.True(touch2.zones[3].Hidden);
		Item<EspecsSrc>("Skull", s.Game.player2.transform.position);
		Host.Run(0.5f);
		Tap(2, touch: touch2);
		Host.Run(0.5f);
		Assert.Equal(1, P2.especiais);
		Assert.False(touch2.zones[3].Hidden);
		Assert.True(s.Control1.GetComponent<TouchController>().zones[3].Hidden);
		Assert.Equal("1", s.Hud.skull2.text);
		Assert.Equal("0", s.Hud.skull1.text);

		// At 2 specials, another skull adds nothing.
		P2.especiais = 2;
		Item<EspecsSrc>("Skull", s.Game.player2.transform.position);
		Host.Run(0.5f);
		Tap(2, touch: touch2);
		Host.Run(0.5f);
		Assert.Equal(2, P2.especiais);  // capped at stt_especiais
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void APlayerWhoLeftTheTriggerPicksUpNothing()
	{
		Play();
		var coin = Item<PontosSrc>("Coin", s.P1.transform.position);
		Host.Run(0.5f);
		// Two units off the coin, pegar is cleared. Action then gives no points and the coin
		// remains.
		s.P1.transform.position += new Vector3(2, 0, 0);
		Host.Step();
		Assert.Null(P1.pegar);
		Tap(2);
		Host.Run(0.5f);
		Assert.Equal(0, P1.pontos);
		Assert.True(coin != null);
	}

	// ---- 5. lift and throw ----

	[Theory]
	[InlineData(0, "Hands")]
	[InlineData(4, "Dynamite")]  // held dynamite has no model to drop: the throw still kills
	public void ActionLiftsADizzyEnemyAndAThrowKillsItAndHurtsTheOneItHits(int arma, string nome)
	{
		Play();
		Make("TerrainA");  // Level_B's mountain, where a thrown body falls
		P1.arma = arma; P1.ar_nome = nome; P1.usos = 1;
		var e = Enemy(s.P1.transform.position + new Vector3(0.3f, 0, 0));
		// Forced DIZZY and left 1.7 s, the enemy has m_tonto set before it is lifted.
		e.state = PersonagemSrc.TState.DIZZY;
		Host.Run(1.7f);
		Assert.NotNull(e.m_tonto);
		Tap(2);
		// The tap lifts the enemy at once. A second later it is parented to the player.
		Assert.Equal(PersonagemSrc.TState.LIFTED, e.state);
		Host.Run(1f);
		Assert.Equal(s.P1.transform, e.transform.parent);
		// A second enemy 0.9 ahead along the facing direction is the one the thrown body hits. It
		// drops from 100 to 88.
		var other = Enemy(s.P1.transform.position + s.P1.transform.forward * 0.9f, name: "Inimigo2");
		Tap(2);
		Host.Run(1f);
		Assert.NotEqual(s.P1.transform, e.transform.parent);
		Assert.True(e.GetModel().GetComponent<Animator>().GetBool("Die"));
		Assert.Equal(PersonagemSrc.TState.DIE, e.state);             // from LIFTED
		Assert.Equal(300, P1.pontos);
		Assert.Equal(88f, other.health);
		Host.Run(2.5f);
		Assert.Empty(Host.Errors);
	}

	// ---- 6. damage, death, respawn, continue, game over ----

	static void EnemyPunch(GameObject player) => Level.EnemyPunch(player);

	[Fact]
	public void EnemyPunchAndTrapHurtThePlayer()
	{
		Play();
		// An enemy punch takes 10 (to 90). A trap placed on the player then takes 25 more (to 65).
		EnemyPunch(s.P1);
		Assert.Equal(90f, P1.health);
		var trap = Make("Trap");
		// Kept inactive while its trigger, sound, ArmadilhaSrc and jaws are attached, then tagged
		// Armadilha and switched on where the player stands.
		trap.SetActive(false);
		trap.AddComponent<SphereCollider>().isTrigger = true;
		trap.AddComponent<AudioSource>();
		trap.AddComponent<ArmadilhaSrc>().trap = Level.Child("Jaws", trap);
		trap.GetComponent<ArmadilhaSrc>().trap.AddComponent<Animator>();
		trap.tag = "Armadilha";
		trap.transform.position = s.P1.transform.position;
		trap.SetActive(true);
		Host.Run(0.1f);
		Assert.Equal(65f, P1.health);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("Inimigo", 10f)]
	[InlineData("Armadilha", 25f)]
	[InlineData("Wolf", 10f)]
	[InlineData("Snake", 10f)]
	[InlineData("Bat", 15f)]
	[InlineData("InimigoAdv", 45f)]
	[InlineData("Untagged", 0f)]
	public void DamageToAPlayerIsLookedUpByTheSourcesTag(string tag, float loss)
	{
		Play();
		// Danos picks the loss from the tag of the object passed. For example, InimigoAdv leaves
		// 55, and an untagged source leaves 100.
		P1.Danos(Make("Source", tag: tag));
		Assert.Equal(100f - loss, P1.health);
	}

	[Fact]
	public void AtZeroHealthWithLivesLeftThePlayerRespawns()
	{
		Play();
		// At 10 health with 2 lives, a punch brings health to 0 and sets Die. After 2.5 s: health
		// 100, 1 life, Die and Punch cleared, controls shown.
		P1.health = 10; P1.lifes = 2;
		s.P1.transform.position = new Vector3(3, 0, 0);
		EnemyPunch(s.P1);
		Assert.Equal(0f, P1.health);
		Assert.True(s.P1.GetComponent<Animator>().GetBool("Die"));
		Host.Run(2.5f);
		Assert.Equal(100f, P1.health);
		Assert.Equal(1, P1.lifes);
		Assert.False(s.P1.GetComponent<Animator>().GetBool("Die"));
		Assert.Equal(0f, s.P1.GetComponent<Animator>().GetFloat("Punch"));
		Assert.True(s.ControlX.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void KilledInTheMiddleOfAPunchThePlayerRespawnsFreeToMove()
	{
		Play();
		P1.health = 10; P1.lifes = 2;
		// The enemy stands 3 away, out of reach of the player's own punch. Its blow is dealt
		// directly through Danos while the punch is under way.
		var e = Enemy(s.P1.transform.position + new Vector3(3, 0, 0));
		Tap(2, 0.02f);                                               // the punch is under way
		P1.Danos(e.gameObject);                                      // an enemy's blow, as its Golpear deals it
		Host.Run(3f);
		Assert.Equal(100f, P1.health);
		Assert.True(StickMovesPlayerOne());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithContinuesTheContinuePanelLeadsToANewCharacterWithTheOldStats()
	{
		Play();
		// No lives but 2 continues: after death the continue panel shows and the old player object
		// is inactive.
		P1.health = 10; P1.lifes = 0; P1.continues = 2; P1.pontos = 700;
		var old = s.P1;
		EnemyPunch(old);
		Host.Run(2.5f);
		Assert.True(s.Menu.contp1.activeSelf);
		Assert.False(old.activeSelf);
		s.Game.Pause();
		s.Game.Continue();
		Assert.False(s.ControlX.activeSelf);                         // no controls over the continue panel

		// Continue, then pick the second character. After 1.5 s player 1 is a PlayerB clone with
		// one continue fewer, the same 700 points and full health, and ControlX is bound to it.
		s.Menu.BtnContinue1();
		Assert.True(s.Menu.selectp1.activeSelf);
		s.Menu.BtnSelect2P1();
		Host.Run(1.5f);
		Assert.Equal("PlayerB(Clone)", s.P1.name);
		Assert.Equal(1, P1.continues);
		Assert.Equal(700, P1.pontos);
		Assert.Equal(100f, P1.health);
		Assert.Equal(s.P1, s.ControlX.GetComponent<ControlSrc>().player);
		Assert.False(s.Menu.selectp1.activeSelf);
		Assert.True(old == null);  // the old player 1 is disposed of by its own name
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PlayerTwosContinueTakesItsOwnPanelsAndControl()
	{
		Play(players: 2);
		var p2 = s.Game.player2.GetComponent<PlayerSrc>();
		p2.health = 10; p2.lifes = 0; p2.continues = 2; p2.pontos = 400;
		s.Game.player2.transform.position = new Vector3(4, 0, 0);
		// Player 2's death opens only contp2. Its select button rebuilds it as a PlayerA clone
		// bound to control2.
		EnemyPunch(s.Game.player2);
		Host.Run(2.5f);
		Assert.True(s.Menu.contp2.activeSelf);
		Assert.False(s.Menu.contp1.activeSelf);

		s.Menu.BtnContinue2();
		Assert.True(s.Menu.selectp2.activeSelf);
		s.Menu.BtnSelect1P2();
		Host.Run(1.5f);
		// player2 is a new object, so the component is fetched again.
		p2 = s.Game.player2.GetComponent<PlayerSrc>();
		Assert.Equal("PlayerA(Clone)", p2.name);
		Assert.Equal(400, p2.pontos);
		Assert.Equal(100f, p2.health);
		Assert.Equal(s.Game.player2, s.Game.control2.GetComponent<ControlSrc>().player);
		Assert.False(s.Menu.selectp2.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithNeitherLivesNorContinuesTheGameIsOver()
	{
		Play();
		// With no lives and no continues, the overall panel is up and the HUD off by 4.5 s.
		// menudead appears only by 10 s.
		P1.health = 10; P1.lifes = 0; P1.continues = 0;
		EnemyPunch(s.P1);
		Host.Run(4.5f);
		Assert.True(s.Menu.overall.activeSelf);
		Assert.False(s.Hud.gameObject.activeSelf);
		Assert.False(s.Menu.menudead.activeSelf);
		Host.Run(5.5f);
		Assert.True(s.Menu.menudead.activeSelf);
		Assert.Empty(Host.Errors);
	}

	// ---- 7. points earn a continue ----

	[Fact]
	public void PassingDivContsPointsBeyondTheSavedOnesEarnsAContinue()
	{
		// Saved points 1000 and continues 1 are what the built player starts with. A coin taking
		// pontos from 3950 to 4050 raises continues to 2 and plays the player's AudioSource at
		// index 8.
		PlayerPrefs.SetInt("P1_1_A_POINTS", 1000);
		PlayerPrefs.SetInt("P1_1_A_CONTINUES", 1);
		Play();
		Assert.Equal(1000, P1.pontos);
		P1.pontos = 3950;
		Item<PontosSrc>("Coin", s.P1.transform.position);
		Host.Run(0.5f);
		Tap(2);
		Host.Run(0.8f);
		Assert.Equal(2, P1.continues);
		Assert.True(s.P1.GetComponents<AudioSource>()[8].isPlaying);
	}

	[Fact]
	public void PlayerTwoIsMeasuredAgainstItsOwnSavedPointsAndContinuesAreCapped()
	{
		PlayerPrefs.SetInt("P2_1_A_POINTS", 5000);
		Play(players: 2);
		// Player 2 starts from its own saved 5000. After Pontos(300) it still has 1 continue, and
		// after Pontos(2800) it has 2.
		P2.continues = 1;
		Assert.Equal(5000, P2.pontos);
		P2.Pontos(300);
		Assert.Equal(1, P2.continues);
		P2.Pontos(2800);
		Assert.Equal(2, P2.continues);

		// Player 1, already at 3 continues, gains none from 3100 points, and its sound at index 8
		// stays silent a second later.
		P1.continues = 3;
		P1.Pontos(3100);
		Assert.Equal(3, P1.continues);
		Assert.False(s.P1.GetComponents<AudioSource>()[8].isPlaying);
		Host.Run(1f);
		Assert.False(s.P1.GetComponents<AudioSource>()[8].isPlaying);
	}

	// ---- 8. horse and boat ----

	[Fact]
	public void MountedPlayerMovesTheHorseAndAfterARespawnTheHorseRunsWithLegs()
	{
		var horse = new GameObject { name = "Horse" };
		horse.SetActive(false);
		var bone = horse;
		// bone ends as Bip001 Spine2, the deepest of the five; the rider must be parented to it.
		foreach (var n in new[] { "Bip001", "Bip001 Pelvis", "Bip001 Spine", "Bip001 Spine1", "Bip001 Spine2" }) bone = Level.Child(n, bone);
		horse.AddComponent<CharacterController>();
		horse.AddComponent<AudioSource>();
		var h = horse.AddComponent<HorseManSrc>();
		h.pernas_p1 = Level.Child("PernasP1", horse); h.pernas_p2 = Level.Child("PernasP2", horse); h.pernas_p3 = Level.Child("PernasP3", horse);
		h.veloc = 0;
		horse.SetActive(true);
		// em_horse and the horse fields are set before play, so player A starts mounted on the
		// spine bone with its own legs scaled to zero.
		Play(before: l =>
		{
			l.Game.em_horse = true;
			var pa = l.Game.players[0].GetComponent<PlayerSrc>();
			pa.horse = horse;
			pa.perna_l = Level.Child("PernaL", l.Game.players[0]);
			pa.perna_r = Level.Child("PernaR", l.Game.players[0]);
		});
		Assert.Equal(bone.transform, s.P1.transform.parent);
		Assert.True(h.pernas_p1.activeSelf);
		Assert.Equal(Vector3.zero, P1.perna_l.transform.localScale);

		float z = horse.transform.position.z, x = horse.transform.position.x;
		// Stick up moves the horse toward -x by more than 0.3 in half a second.
		s.Touch1.sticks[0].Press(new Vector2(0, 1));
		Host.Run(0.5f);
		s.Touch1.sticks[0].Release();
		Assert.True(horse.transform.position.x < x - 0.3f);

		// A death with one life marks the horse dead, hides its legs and mutes it a frame later.
		// After respawn the rider holds a Pistol, and half a second later the legs, sound and
		// parenting are back.
		P1.health = 10; P1.lifes = 1;
		EnemyPunch(s.P1);
		Assert.True(h.morto);
		Assert.False(h.pernas_p1.activeSelf);
		Host.Step();
		Assert.True(horse.GetComponent<AudioSource>().mute);
		Host.Run(2.5f);
		Assert.Equal(100f, P1.health);
		Assert.Equal("Pistol", P1.ar_nome);
		Assert.False(h.morto);
		Host.Run(0.5f);
		Assert.True(h.pernas_p1.activeSelf);
		Assert.False(horse.GetComponent<AudioSource>().mute);       // its sound back with its rider
		Assert.Equal(bone.transform, s.P1.transform.parent);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BoatCarriesPlayerOneWhileItRuns()
	{
		var boat = new GameObject { name = "Boat" };
		boat.SetActive(false);
		boat.transform.position = new Vector3(5, 0, 0);
		var agua = Make("Agua");
		agua.AddComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/Agua");
		boat.AddComponent<BoatSrc>().agua = agua;
		// The boat is switched on in the hook with em_boat set. P1 ends 0.6 along x from it at the
		// same z, and after Execute(false) stays where it is for a second.
		Play(before: l => { l.Game.em_boat = true; boat.SetActive(true); });
		Assert.Equal(boat, P1.boat);
		Assert.True(boat.transform.position.z > 0.5f);
		Assert.Equal(boat.transform.position.x + 0.6f, s.P1.transform.position.x, 3);
		Assert.Equal(boat.transform.position.z, s.P1.transform.position.z, 3);

		boat.GetComponent<BoatSrc>().Execute(false);
		Vector3 at = s.P1.transform.position;
		Host.Run(1f);
		Assert.Equal(at, s.P1.transform.position);
		Assert.Empty(Host.Errors);
	}
}
