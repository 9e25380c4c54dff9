/*
 * Tests the enemies of a one-player Level_A scene by driving the game frame by frame and checking
 * health, state, animator flags, shots, the HUD and the score. The constructor builds the level
 * and runs it briefly before each test. The builders then assemble each enemy with the components
 * and fields its script reads. Most of them keep the object inactive until those fields are set. A
 * test then steps the host with Host.Step, Host.Run or RunUntil and asserts on the outcome. Every
 * test ends by requiring that no errors were logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The enemies of a level: regular, rider, drone, animals, dynamite, barrel and trap.</summary>
public class EnemyTests : SceneTest
{
	/// <summary>
	/// xUnit creates a new instance for each test, so every test gets a freshly built scene.
	/// </summary>
	readonly LevelScene s;
	GameObject P => s.P1;
	PlayerSrc Ps => s.P1Src;

	/// <summary>
	/// Runs before each test: saves a one-player game, builds the level, moves the first respawn
	/// point to x=10 and the Starter mark to x=13, then runs 1.1 seconds before the test body
	/// starts.
	/// </summary>
	public EnemyTests() : base("Level_A")
	{
		Level.Save();
		s = Level.Build();
		// Targets within 2.5 of the world origin are not walked to: the fight happens further on.
		s.Rbrn1.transform.position = new Vector3(10, 0, 0);
		s.Starter.transform.position = new Vector3(13, 0, 0);
		// The Starter faces -x, back toward the respawn point at x=10.
		s.Starter.transform.rotation = Quaternion.LookRotation(Vector3.left);
		Host.Run(1.1f);
	}

	static GameObject Asset(string name) => Host.Prefab(name);
	static GameObject Child(string name, GameObject parent, bool active = true) => Level.Child(name, parent, active);
	/// <summary>
	/// Only the length is set: each of the n slots is null, so a renderer gets its slot count
	/// without real materials.
	/// </summary>
	static Material[] Slots(int n) => new Material[n];
	static void Sounds(GameObject on, int n, string clip)
	{
		// One AudioSource per clip, loaded as clip plus index, so Sounds(r, 6, "Rider") loads
		// Rider0 to Rider5 in that order; tests read them back by index through GetComponents.
		for (int i = 0; i < n; i++) on.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/" + clip + i);
	}
	/// <summary>
	/// Returns the collider so the caller can size it, as in
	/// Trigger&lt;SphereCollider&gt;(t).radius = 2.
	/// </summary>
	static T Trigger<T>(GameObject on) where T : Collider { var c = on.AddComponent<T>(); c.isTrigger = true; return c; }

	static GameObject ShotPrefab(string name) => Level.ShotPrefab(name);

	/// <summary>A dropped-weapon prefab: ArmasSrc with its models.</summary>
	static GameObject ArmasPrefab()
	{
		var a = Asset("Armas");
		var models = Child("Models", a);
		var mds = new List<GameObject>();
		foreach (var n in new[] { "Knife", "Pistol" })
		{
			// The weapon models start inactive, and each gets a renderer with two empty material
			// slots.
			var m = Child(n, models, false);
			m.AddComponent<MeshRenderer>().materials = Slots(2);
			mds.Add(m);
		}
		Trigger<SphereCollider>(a);
		a.AddComponent<AudioSource>();
		var src = a.AddComponent<ArmasSrc>();
		// blocks is given an empty list rather than left unset.
		src.models = models; src.mds = mds; src.blocks = new List<GameObject>();
		return a;
	}

	/// <summary>
	/// A regular enemy: the level's enemy prefab with what its prefab also holds for these jobs (the
	/// CharacterController Die switches off, the sides placed ahead and behind, the pistol shot and
	/// the dropped-weapon prefab), copied into the level at pos.
	/// </summary>
	static InimigoSrc Enemy(Vector3 pos, string weapon = null, string name = "Inimigo")
	{
		// With weapon null the enemy is unarmed and punches; "Pistol" or "Knife" arms it.
		var p = Level.EnemyPrefab("char01", "Bandit", weapon);
		p.transform.Find("Frt").localPosition = new Vector3(0, 0, 0.3f);
		p.transform.Find("Trz").localPosition = new Vector3(0, 0, -0.3f);
		var src = p.GetComponent<InimigoSrc>();
		src.tr_pistol = ShotPrefab("TiroPistol"); src.armas = ArmasPrefab();
		// The level gets a copy at pos facing -x, toward the player at x=10; the prefab itself
		// stays as built.
		var go = Object.Instantiate(p, pos, Quaternion.LookRotation(Vector3.left));
		go.name = name;
		return go.GetComponent<InimigoSrc>();
	}

	/// <summary>A spawn trigger holding the enemies, as the level places them; Spawns releases them.</summary>
	static CamSpawnSrc Spawn(InimigoSrc e, int orda = 0)
	{
		// Unity defers Awake and OnEnable of components added to an inactive object until it is
		// activated, so the enemy list is in place before CamSpawnSrc first runs.
		var go = new GameObject { name = "CamSpawn1" };
		go.SetActive(false);
		var cs = go.AddComponent<CamSpawnSrc>();
		cs.inimigos = new List<SpawnSrc> { new SpawnSrc { inimigo = e.gameObject, orda = orda } };
		go.SetActive(true);
		return cs;
	}

	/// <summary>An enemy released by its spawn trigger (as CamSpawnSrc calls EnableAI).</summary>
	InimigoSrc Released(Vector3 pos, string weapon = null, int orda = 0)
	{
		var e = Enemy(pos, weapon);
		var cs = Spawn(e, orda);
		// One frame lets the new enemy and trigger run their start-up before Spawns releases them.
		Host.Step();
		cs.Spawns();
		// Fails if the enemy is still in NONE after a second, meaning the release did not engage
		// it.
		Assert.True(RunUntil(() => e.state != PersonagemSrc.TState.NONE, 1));
		return e;
	}

	void Strike(Component target) => Level.Strike(Ps, target);

	/// <summary>
	/// Takes every object tagged Tiro at the moment of the call; tests use Any to wait for a shot
	/// and Single to require exactly one.
	/// </summary>
	static TiroSrc[] Shots() => GameObject.FindGameObjectsWithTag("Tiro").Select(t => t.GetComponent<TiroSrc>()).ToArray();

	static Animator Anim(InimigoSrc e) => e.GetModel().GetComponent<Animator>();

	bool RunUntil(System.Func<bool> done, float seconds)
	{
		// Steps 0.02-second frames until done holds or the time runs out, so a limit of 1 allows
		// at most 50 frames.
		for (float t = 0; t < seconds && !done(); t += 0.02f) Host.Step();
		// Returns the final check instead of asserting, so callers can also use Assert.False to
		// prove that something never happens within the window.
		return done();
	}

	[Fact]
	public void RegularEnemyComesInWalksAtThePlayerAndPunches()
	{
		// Released five units from the player at x=10, so it has to walk before it can punch.
		var e = Released(new Vector3(15, 0, 0));
		Assert.True(RunUntil(() => Anim(e).GetBool("Forward"), 8));
		Assert.True(RunUntil(() => Ps.health < 100, 8));
		Assert.Equal(90, Ps.health);
		Assert.True(Anim(e).GetBool("Punch"));
		Assert.Equal(PersonagemSrc.TState.ATTACK, e.state);
		// It stops within half a unit of the player rather than walking through.
		Assert.InRange(e.transform.position.x, 10, 10.5f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ArmedEnemyShootsThePlayerInstead()
	{
		var e = Released(new Vector3(15, 0, 0), "Pistol");
		Assert.True(RunUntil(() => Shots().Any(), 12));
		// Single fails unless exactly one shot exists, so a burst or a stray second shot would
		// show up here.
		var shot = Shots().Single();
		Assert.Same(e.gameObject, shot.dono);
		Assert.True(RunUntil(() => Ps.health < 100, 3));
		Assert.Equal(90, Ps.health);
		// After the hit the shot's collider is off, so it cannot hurt again.
		Assert.False(shot.GetComponent<Collider>().enabled);
		Assert.False(Anim(e).GetBool("Punch"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PlayerBlowsGiveHitReactionsAKnockdownAndDizziness()
	{
		// Placed 0.4 from the player, within reach of Strike without any walking.
		var e = Released(new Vector3(10.4f, 0, 0));
		for (int i = 1; i <= 4; i++)
		{
			Strike(e);
			Assert.Equal(i, Anim(e).GetInteger("Hit"));
			Host.Run(0.4f);
		}
		// Four blows of 10 each: 100 - 40 = 60.
		Assert.Equal(60, e.health);
		for (int i = 0; i < 3; i++) { Strike(e); Host.Run(0.4f); }
		Assert.Equal(3, Anim(e).GetInteger("Hit"));
		// After seven ground blows (health 30) the enemy has no dizziness marker yet.
		Assert.Null(e.m_tonto);

		// The next blow comes from a jump: one step puts the player in the air before the strike.
		Ps.Pular(true);
		Host.Step();
		Strike(e);
		Assert.Equal(20, e.health);
		Assert.Equal(5, Anim(e).GetInteger("Hit"));
		Assert.Equal(PersonagemSrc.TState.DIZZY, e.state);
		Assert.True(Anim(e).GetBool("Dizzy"));
		Host.Run(1.6f);
		// The dizziness marker appears only after its delay and is parented to the enemy.
		Assert.NotNull(e.m_tonto);
		Assert.Same(e.transform, e.m_tonto.transform.parent);

		// An axe blow (20) kills it while dizzy: it ends in DIE, and stays so past its dizziness.
		Ps.ar_nome = "Axe";
		Strike(e);
		// Worked through: 20 - 20 = 0.
		Assert.Equal(0, e.health);
		Assert.Equal(PersonagemSrc.TState.DIE, e.state);
		Host.Run(3.5f);
		Assert.NotNull(e);
		Assert.Equal(PersonagemSrc.TState.DIE, e.state);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BareHandedBlowsStepThePunchComboWhichRestartsAfterAPause()
	{
		var e = Released(new Vector3(10.4f, 0, 0));
		var punch = s.P1.GetComponent<Animator>();
		// The second blow lands 0.3 seconds after the first, soon enough to step the combo's Punch
		// value to 1.
		Strike(e); Host.Run(0.3f);
		Strike(e);
		Assert.Equal(1f, punch.GetFloat("Punch"));
		// After a 1.3-second pause the combo has reset, and the next blow starts it again at 0.
		Host.Run(1.3f);
		Assert.Equal(0f, punch.GetFloat("Punch"));
		Strike(e);
		Assert.Equal(0f, punch.GetFloat("Punch"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void KilledEnemyDiesCreditsThePlayerDropsItsWeaponLeavesItsWaveAndIsRemoved()
	{
		// Wave 1, so the game's wave counter reads 1 while this enemy lives.
		var e = Released(new Vector3(10.4f, 0, 0), "Knife", orda: 1);
		e.gerar = true;
		Assert.Equal(1, s.Game.ordas);
		// Ten blows of 10 take it from 100 to 0.
		for (int i = 0; i < 10; i++) { Strike(e); Host.Run(0.4f); }
		Assert.Equal(0, e.health);
		Assert.Equal(PersonagemSrc.TState.DIE, e.state);
		Assert.True(Anim(e).GetBool("Die"));
		Assert.Equal(300, Ps.pontos);
		Host.Run(3f);
		// Looks for the dropped weapon within 0.3 of the body; Single fails if there is none or
		// more than one.
		var drop = Physics.OverlapSphere(e.transform.position, 0.3f).Select(c => c.GetComponent<ArmasSrc>()).Single(a => a != null);
		Assert.Equal("Knife", drop.nome);
		Assert.Equal(1, drop.arma);
		Assert.Equal(7, drop.usos);                                  // the knife's table uses: the enemy kept no count
		Assert.NotNull(e);
		Host.Run(1f);
		// Uses == rather than Assert.Null, because Unity's overloaded equality reports a destroyed
		// object as null. Removal happens between 3 and 4 seconds after the death.
		Assert.True(e == null);
		Assert.Equal(0, s.Game.ordas);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EnemyOnABoatGoesAboardAfterAHit()
	{
		var boat = Make("Boat");
		boat.transform.position = new Vector3(12, 0, 0);
		var e = Enemy(new Vector3(12, 0, 0));
		e.boat = boat;
		e.clamped = true;   // no navigation on the water: it stands on the boat
		Host.Step();
		e.EnableAI(null);
		Host.Run(0.5f);
		Assert.Equal(PersonagemSrc.TState.WAIT, e.state);
		// Trace: the boat is at x=12, and the enemy waits 0.6 short of it, on the player's side.
		Assert.Equal(11.4f, e.transform.position.x, 3);
		Strike(e);
		Assert.Equal(PersonagemSrc.TState.ABOARD, e.state);
		Host.Run(0.5f);
		// The player stands at x=10, so this moves them 0.8 in z.
		P.transform.position += new Vector3(0, 0, 0.8f);             // the player steps aside: it turns after them
		Host.Run(2.5f);
		// It has followed the player, stopping 0.4 to 0.45 away without walking.
		Assert.InRange((e.transform.position - P.transform.position).magnitude, 0.4f, 0.45f);
		Assert.False(Anim(e).GetBool("Forward"));

		// One that comes in with no player within 6 units goes idle on its boat.
		var far = Enemy(new Vector3(30, 0, 0), name: "Inimigo2");
		far.boat = Make("Boat2");
		far.boat.transform.position = new Vector3(30, 0, 0);
		far.clamped = true;
		Host.Step();
		far.EnableAI(null);
		Host.Run(0.5f);
		Assert.Equal(PersonagemSrc.TState.IDLE, far.state);
		Assert.Empty(Host.Errors);
	}

	static Renderer Mesh(GameObject on, int slots) { var r = on.AddComponent<MeshRenderer>(); r.materials = Slots(slots); return r; }

	/// <summary>The four Starter marks riders pair up (1 with 3, 2 with 4).</summary>
	static void Starters(float x)
	{
		for (int i = 1; i <= 4; i++)
		{
			var st = Make("Starter" + i, null, "Starter");
			// For x=20: Starter1 at (20,0,1) and Starter2 at (20,0,-1) face +x; Starter3 at
			// (26,0,1) and Starter4 at (26,0,-1) face -x. Each pair shares a z.
			st.transform.position = new Vector3(i <= 2 ? x : x + 6, 0, i % 2 == 1 ? 1 : -1);
			st.transform.rotation = Quaternion.LookRotation(i <= 2 ? Vector3.right : Vector3.left);
		}
	}

	/// <summary>
	/// A rider as its prefab holds it: under its parent, the rider (NavMeshAgent, kinematic body,
	/// collider, six sounds) with the horse and horseman animators, rifle, aiming rifle and flash.
	/// </summary>
	static CavaleiroSrc Rider(Vector3 pos, string nome = "Rider")
	{
		// The rider sits under its own root, which is what the tests expect to be destroyed after
		// its death.
		var root = Make("Cavaleiro");
		var r = Child("Rider", root, false);
		r.tag = "InimigoAdv";
		r.transform.position = pos;
		var horse = Child("Horse", r); horse.AddComponent<Animator>();
		var man = Child("Horseman", r); man.AddComponent<Animator>();
		var aim = Child("RifleAim", man); aim.transform.localPosition = new Vector3(0, 0.3f, 0);
		r.AddComponent<NavMeshAgent>();
		r.AddComponent<Rigidbody>().isKinematic = true;
		r.AddComponent<BoxCollider>();
		Sounds(r, 6, "Rider");
		var c = r.AddComponent<CavaleiroSrc>();
		c.clamp = true; c.nome = nome; c.foto = Resources.Load<Sprite>("Fotos/" + nome);
		c.horse = horse; c.horseman = man; c.rifle = Child("Rifle", man); c.rifle_aim = aim;
		c.flash = Child("Flash", aim, false);
		c.tiro = ShotPrefab("TiroRifle"); c.impact = Asset("Impact");
		c.cor = Resources.Load<Material>("Materials/Hit");
		c.rnd01 = Mesh(horse, 2); c.rnd02 = Mesh(man, 2); c.rnd03 = Mesh(aim, 2);
		// Activated only once every field is set, so the rider's start-up sees them.
		r.SetActive(true);
		return c;
	}

	[Fact]
	public void RiderTrotsToAStarterShootsAndDiesUnderTenBlows()
	{
		Starters(20);
		var c = Rider(new Vector3(18, 0, 1.5f));
		Host.Step();
		c.EnableAI(null);
		Assert.True(RunUntil(() => c.horse.GetComponent<Animator>().GetBool("Trot"), 3.5f));
		Assert.True(RunUntil(() => Shots().Any(), 6));
		// Starts at (18,0,1.5) and shoots within 0.85 of (20.5,0,1), half a unit past Starter1.
		Assert.InRange((c.transform.position - new Vector3(20.5f, 0, 1)).magnitude, 0, 0.85f);
		Assert.Same(c.gameObject, Shots()[0].dono);
		Assert.True(c.horseman.GetComponent<Animator>().GetBool("Shoot"));

		Strike(c);
		Assert.Equal(90, c.health);
		// One blow of 10 shows the enemy bar at 90 with the rider's name.
		Assert.True(s.Hud.fbar1.activeSelf);
		Assert.Equal(90, s.Hud.ibar1.value);
		Assert.Equal("Rider", s.Hud.nome_ini1.text);
		// Nine more blows make ten in all, 100 down to 0.
		for (int i = 0; i < 9; i++) Strike(c);
		Assert.True(c.morto);
		Assert.True(c.horseman.GetComponent<Animator>().GetBool("Die"));
		var root = c.transform.parent.gameObject;
		Host.Run(8);
		Assert.True(root == null);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// A drone as its prefab holds it: under its parent, the drone (NavMeshAgent, kinematic body, a
	/// collider reaching the ground, five sounds) with its animated model, gun, flash and rotors.
	/// </summary>
	static VoadorSrc Drone(Vector3 pos, List<GameObject> pontos, string nome = "Drone")
	{
		var root = Make("Drone");
		var d = Child("Voador", root, false);
		d.tag = "InimigoAdv";
		d.transform.position = pos;
		var model = Child("Model", d); model.AddComponent<Animator>();
		var arma = Child("Arma", d); arma.AddComponent<AudioSource>();
		d.AddComponent<NavMeshAgent>();
		d.AddComponent<Rigidbody>().isKinematic = true;
		d.AddComponent<BoxCollider>().size = new Vector3(1, 2.4f, 1);
		Sounds(d, 5, "Drone");
		var v = d.AddComponent<VoadorSrc>();
		v.clamp = true; v.nome = nome; v.foto = Resources.Load<Sprite>("Fotos/" + nome);
		v.model = model; v.arma = arma; v.flash = Child("Flash", arma, false);
		v.helice1 = Child("Helice1", d); v.helice2 = Child("Helice2", d); v.smoke = Child("Smoke", d);
		v.tiro = ShotPrefab("TiroDrone"); v.impact = Asset("Impact"); v.splat = Asset("Splat");
		v.cor = Resources.Load<Material>("Materials/Hit");
		v.rnd01 = Mesh(model, 2); v.rnd02 = Mesh(Child("Body", model), 3);
		v.pontos = pontos;
		d.SetActive(true);
		return v;
	}

	static List<GameObject> Points(float x) => Enumerable.Range(0, 4).Select(i =>
	{
		var p = Make("Ponto" + i);
		// Integer division pairs the points: for x=12 they are (12,0,1), (12,0,-1), (15,0,1) and
		// (15,0,-1).
		p.transform.position = new Vector3(x + (i / 2) * 3, 0, i % 2 == 0 ? 1 : -1);
		return p;
	}).ToList();

	[Fact]
	public void DroneRisesFliesBetweenItsPointsDropsFiresABurstAndDiesUnderTenBlows()
	{
		var pontos = Points(12);
		var v = Drone(pontos[0].transform.position, pontos);
		Host.Step();
		v.EnableAI(null);
		// It first climbs to height 10, then comes down to 0 to fire.
		Assert.True(RunUntil(() => v.alt == 10, 6));
		Assert.True(RunUntil(() => Shots().Any(), 8));
		Assert.Equal(0, v.alt);
		Assert.Same(v.gameObject, Shots()[0].dono);
		var at = new Vector3(v.transform.position.x, 0, v.transform.position.z);
		// Ponto0 is where it started, so the burst must come from one of the other three points,
		// within 0.3 on the ground plane.
		Assert.Contains(pontos.Skip(1), p => (p.transform.position - at).magnitude < 0.3f);
		Assert.True(RunUntil(() => v.flash.activeSelf, 0.3f));
		// At most 1500 small steps over 6 seconds, ending as soon as height 10 is reached again.
		for (float t = 0; t < 6 && v.alt != 10; t += 0.004f) Host.Step(0.004f);   // 250 frames a second
		Assert.Equal(10, v.alt);                                     // it still lands on the next height

		Strike(v);
		Assert.Equal(90, v.health);
		Assert.Equal(90, s.Hud.ibar1.value);
		Assert.Equal("Drone", s.Hud.nome_ini1.text);
		Strike(v);                                                   // a second blow within its hit reaction
		Host.Run(1f);
		Assert.Equal(2f, v.GetComponent<NavMeshAgent>().speed);      // its speed comes back all the same
		// Eight more make ten blows of 10.
		for (int i = 0; i < 8; i++) Strike(v);
		Assert.True(v.morto);
		var root = v.transform.parent.gameObject;
		Host.Run(4);
		Assert.True(root == null);
		Assert.Empty(Host.Errors);
	}

	/// <summary>A snake or wolf as its prefab holds it: Animator, NavMeshAgent, body, collider, sounds.</summary>
	static T Animal<T>(string tag, Vector3 pos, int sounds) where T : MonoBehaviour
	{
		// The tag doubles as the object's name and its sound prefix.
		var a = Make(tag, null, tag);
		a.transform.position = pos;
		a.transform.rotation = Quaternion.LookRotation(Vector3.left);
		a.AddComponent<Animator>();
		a.AddComponent<NavMeshAgent>();
		a.AddComponent<Rigidbody>().isKinematic = true;
		a.AddComponent<SphereCollider>().radius = 0.3f;
		Sounds(a, sounds, tag);
		return a.AddComponent<T>();
	}

	void Shoot(Component target) => Level.Shoot(P, target);

	[Fact]
	public void SnakeLungesChasesAndBitesThenRunsHomeWhenHit()
	{
		var snake = Animal<SnakeSrc>("Snake", new Vector3(12.5f, 0, 0.5f), 4);
		var anim = snake.GetComponent<Animator>();
		// During its 2.6-second intro the snake keeps its place, 2.5 ahead of the player.
		Host.Run(2.6f);
		Assert.Equal("intro", snake.state);
		Assert.Equal(12.5f, snake.transform.position.x, 3);
		Assert.True(RunUntil(() => anim.GetBool("Run"), 0.3f));
		Assert.True(RunUntil(() => Ps.health < 100, 8));
		Assert.Equal(90, Ps.health);
		Assert.True(anim.GetBool("Attack"));
		Host.Run(1.2f);                                              // the hiss from before the bite ends
		// Sound 0 must not start again within 4 seconds while it keeps biting.
		Assert.False(RunUntil(() => snake.GetComponents<AudioSource>()[0].isPlaying, 4));   // it bites on: no second IA loop hovering
		Assert.Equal(70, Ps.health);
		Strike(snake);
		Assert.Equal("runaway", snake.state);
		var home = new Vector3(12.5f, 0, 0.5f);
		// After the hit it runs back to within 0.01 of where it began, then is removed within a
		// second.
		Assert.True(RunUntil(() => (snake.transform.position - home).magnitude < 0.01f, 5));
		Assert.True(RunUntil(() => snake == null, 1));
		// The bites stopped with the hit: health is unchanged since.
		Assert.Equal(70, Ps.health);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FrozenSnakeKeepsItsHoverSoundOff()
	{
		var snake = Animal<SnakeSrc>("Snake", new Vector3(12.5f, 0, 0.5f), 4);
		Assert.True(RunUntil(() => snake.state == "hover", 8));
		// The freeze is set from outside, together with cleared sounds and zero speed.
		snake.freeze = true;                                         // as the special freezes it
		snake.ClearAudios();
		snake.GetComponent<NavMeshAgent>().speed = 0;
		Assert.False(RunUntil(() => snake.GetComponents<AudioSource>()[0].isPlaying, 2));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WolfBitesThenAShotSendsItHome()
	{
		var wolf = Animal<WolfSrc>("Wolf", new Vector3(12.5f, 0, -0.5f), 6);
		var anim = wolf.GetComponent<Animator>();
		Assert.True(RunUntil(() => Ps.health < 100, 11));
		Assert.Equal(90, Ps.health);
		Assert.True(anim.GetBool("Attack1") || anim.GetBool("Attack2"));
		Host.Run(1.2f);                                              // the hiss from before the bite ends
		// Here the checked sound is index 1 of the wolf's six.
		Assert.False(RunUntil(() => wolf.GetComponents<AudioSource>()[1].isPlaying, 4));    // it bites on: no second IA loop hovering
		Assert.Equal(70, Ps.health);
		Shoot(wolf);
		Assert.True(anim.GetBool("Hit"));
		// A single shot is enough to make it leave and be removed within 5 seconds.
		Assert.True(RunUntil(() => wolf == null, 5));
		Assert.Equal(70, Ps.health);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("Snake")]
	[InlineData("Wolf")]
	public void AnimalWhosePlayerIsGoneWaitsForOneAlive(string tag)
	{
		// Reloads Level_A, so this test works on its own two-player scene instead of the
		// constructor's.
		Host.Reset("Level_A");
		Level.Save(players: 2);
		var two = Level.Build();
		two.Rbrn1.transform.position = new Vector3(10, 0, 0);
		two.Rbrn2.transform.position = new Vector3(10, 0, 0.2f);
		two.Starter.transform.position = new Vector3(13, 0, 0);
		Host.Run(1.1f);
		var p1 = two.P1Src; var p2 = two.Game.player2.GetComponent<PlayerSrc>();
		var pos = new Vector3(12.5f, 0, 0.5f);
		MonoBehaviour animal = tag == "Snake" ? Animal<SnakeSrc>(tag, pos, 4) : Animal<WolfSrc>(tag, pos, 6);
		Assert.True(RunUntil(() => p1.health < 100 || p2.health < 100, 11));
		// Whichever player was bitten first is taken out; the other is set down to 0 health.
		var (bitten, other) = p1.health < 100 ? (p1, p2) : (p2, p1);
		bitten.gameObject.SetActive(false);                          // gone to its continue panel
		other.health = 0;                                             // the one left is down
		// Three seconds with no live player only have to pass without errors.
		Host.Run(3f);
		Assert.Empty(Host.Errors);
		other.health = 100;
		// Restoring the health must lead the animal back to bite within 6 seconds.
		Assert.True(RunUntil(() => other.health < 100, 6));          // it finds the one back on its feet
		Assert.Empty(Host.Errors);
	}

	static T Charger<T>(string tag, string clip, Vector3 pos, Vector3 dir, int sounds) where T : MonoBehaviour
	{
		var a = Make(tag, null, tag);
		a.transform.position = pos;
		// Sets the named clip's time to 0 on the Animation, so it starts from the beginning.
		a.AddComponent<Animation>()[clip].time = 0;
		Sounds(a, sounds, tag);
		Trigger<SphereCollider>(a).radius = 0.2f;
		var c = a.AddComponent<T>();
		// Both chargers wait 1 second and then move along dir.
		if (c is BatSrc b) { b.wait = 1; b.direction = dir; }
		if (c is BuffaloSrc f) { f.wait = 1; f.direction = dir; }
		return c;
	}

	[Fact]
	public void BatFliesAfterItsWaitHurtsThePlayerOnceAndIsRemovedPastItsRange()
	{
		var bat = Charger<BatSrc>("Bat", "Bat_flying", new Vector3(10, 0.3f, 2), Vector3.back, 1);
		Host.Run(0.9f);
		// After 0.9 seconds, still inside its 1-second wait, it has not moved from z=2.
		Assert.Equal(2, bat.transform.position.z, 3);
		Assert.True(RunUntil(() => Ps.health < 100, 2));
		Host.Run(0.5f);
		// Half a second after the first hit health is still 85, so it hurt only once.
		Assert.Equal(85, Ps.health);
		Assert.Equal("flying", bat.state);
		Assert.True(RunUntil(() => bat == null, 4));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BuffaloRunsThroughAnEnemyKillingItThenHurtsThePlayer()
	{
		var e = Released(new Vector3(10, 0, 1.5f));
		// Starting at z=4 and running toward -z, it crosses the enemy at z=1.5 before the player
		// at z=0.
		var buffalo = Charger<BuffaloSrc>("Buffalo", "wolf_run", new Vector3(10, 0, 4), Vector3.back, 2);
		Assert.True(RunUntil(() => e.state == PersonagemSrc.TState.DIE, 2.5f));
		Assert.Equal(0, e.health);
		Assert.True(RunUntil(() => Ps.health < 100, 1));
		Assert.Equal(0, Ps.health);
		Assert.True(RunUntil(() => buffalo == null, 5));
		Assert.Empty(Host.Errors);
	}

	/// <summary>A dynamite stick as its prefab holds it: the stick model, a body, a small trigger, the fuse sound.</summary>
	static GameObject DynamitePrefab()
	{
		var d = Asset("Dinamite");
		d.tag = "Dinamite";
		var stick = Child("Dinamite", d);
		var exp = Asset("Explosao");
		// The explosion's light starts switched off.
		Child("light", exp).AddComponent<Light>().enabled = false;
		stick.AddComponent<AudioSource>();
		d.AddComponent<Rigidbody>();
		Trigger<SphereCollider>(d).radius = 0.05f;
		d.AddComponent<AudioSource>();
		var src = d.AddComponent<DinamiteSrc>();
		src.dinamite = stick; src.explosao = exp;
		return d;
	}

	[Fact]
	public void ThrowerStartsThrowingWhenAPlayerEntersItsTrigger()
	{
		var t = Make("Dinamiter");
		// Four units from the player at x=10, beyond its radius-2 trigger, so 3 seconds pass
		// without a wake.
		t.transform.position = new Vector3(14, 0, 0);
		t.transform.rotation = Quaternion.LookRotation(Vector3.left);
		var anim = t.AddComponent<Animator>();
		Sounds(t, 2, "Dinamiter");
		Trigger<SphereCollider>(t).radius = 2;
		t.AddComponent<DinamiterSrc>().dinamite = DynamitePrefab();
		Host.Run(3);
		Assert.False(anim.GetBool("Wake"));
		// Moved to two units from the thrower, which wakes within 1.1 seconds.
		P.transform.position = new Vector3(12, 0, 0);
		Host.Run(1.1f);
		Assert.True(anim.GetBool("Wake"));
		Assert.True(RunUntil(() => GameObject.FindGameObjectsWithTag("Dinamite").Any(), 1));
		var stick = GameObject.FindGameObjectsWithTag("Dinamite").Single();
		Assert.True(anim.GetBool("Throw"));
		Assert.Equal(-220f, stick.GetComponent<Rigidbody>().velocity.x, 2);   // 11000 over one physics step, at any frame rate
		// The stick starts 0.8 above the ground.
		Assert.Equal(0.8f, stick.transform.position.y, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DynamiteBlastHurtsPlayersAndEnemiesInReachOnceEachSkippingTheDead()
	{
		var dead = Released(new Vector3(10.5f, 0, 0.5f));
		// Added before the kill so the blast still has a collider to find on the dead body.
		dead.gameObject.AddComponent<BoxCollider>();   // its body box: still there when Die has switched the others off
		for (int i = 0; i < 10; i++) { Strike(dead); Host.Run(0.4f); }
		Assert.Equal(PersonagemSrc.TState.DIE, dead.state);
		// The dynamite lands 0.5 from the player, 0.5 from the living enemy at x=11 and 2 from the
		// one at x=12.5.
		Object.Instantiate(DynamitePrefab(), new Vector3(10.5f, 0, 0), Quaternion.identity);
		Host.Run(0.7f);
		var alive = Released(new Vector3(11, 0, 0));      // both still stand where they came in
		var far = Released(new Vector3(12.5f, 0, 0));
		Host.Run(1.4f);
		Assert.Equal(100, Ps.health);   // the fuse burns 2.5 s of game time (time scale 1.1)
		Host.Run(0.15f);
		// Each one in reach loses 65 once: 100 to 35. The one two units away keeps 100.
		Assert.Equal(35, Ps.health);
		Assert.Equal(35, alive.health);
		Assert.Equal(100, far.health);
		Assert.Equal(PersonagemSrc.TState.DIE, dead.state);
		// Still only the 300 points for the earlier kill: the dead enemy is not credited again.
		Assert.Equal(300, Ps.pontos);
		// Tags are checked because the blast must leave the player and the enemy tagged as before.
		Assert.Equal("Player", P.tag);
		Assert.Equal("Inimigo", alive.tag);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShotBarrelBlowsUpAndTheKillIsCreditedToTheShooter()
	{
		var barrel = Make("Barril", null, "Explosive");
		barrel.transform.position = new Vector3(12, 0, 0);
		var model = Child("Barril", barrel);
		Trigger<SphereCollider>(barrel).radius = 0.3f;
		barrel.AddComponent<AudioSource>();
		var src = barrel.AddComponent<ExplosivoSrc>();
		src.barril = model; src.explosao = Asset("Explosao");
		// Placed 0.6 from the barrel; the player is 2 away and stays unhurt.
		var e = Released(new Vector3(12.6f, 0, 0));
		Shoot(barrel.transform);
		Assert.Same(P, src.dono);
		// The player's shot becomes the owner and hides the barrel model at once.
		Assert.False(model.activeSelf);
		Host.Run(0.25f);
		Assert.Equal(PersonagemSrc.TState.DIE, e.state);
		// The enemy's death by the blast adds 300 to the shooter's points.
		Assert.Equal(300, Ps.pontos);
		Assert.Equal(100, Ps.health);
		Host.Run(3);
		Assert.True(barrel == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TrapSnapsOnceOnThePlayerAndIsRemoved()
	{
		var trap = Make("Armadilha", null, "Armadilha");
		trap.transform.position = new Vector3(12, 0, 0);
		var jaws = Child("Trap", trap).AddComponent<Animator>();
		Trigger<BoxCollider>(trap).size = new Vector3(0.4f, 0.4f, 0.4f);
		trap.AddComponent<AudioSource>();
		trap.AddComponent<ArmadilhaSrc>().trap = jaws.gameObject;
		Host.Run(0.5f);
		Assert.Equal(100, Ps.health);
		// From two units away the player is moved into the trap's 0.4 box.
		P.transform.position = new Vector3(11.8f, 0, 0);
		Host.Step();
		// A single frame is enough for it to snap: 100 to 75.
		Assert.Equal(75, Ps.health);
		Assert.True(jaws.GetBool("Armar"));
		Host.Run(0.5f);
		// Half a second later health is still 75, so it snaps only once.
		Assert.Equal(75, Ps.health);
		Assert.True(RunUntil(() => trap == null, 2.1f));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BossRiderFollowsTheBossBarAndItsDeathEndsInTheResultsPanel()
	{
		Starters(20);
		var c = Rider(new Vector3(18, 0, 1.5f), "Boss");
		// The boss rider stays inactive until the boss intro brings it in.
		c.gameObject.SetActive(false);
		s.Mestre.inimigo = c.gameObject;
		s.Mestre.gameObject.SetActive(true);
		// A Mestre_0 mark placed 0.05 from the player.
		Make("Mestre_0").transform.position = P.transform.position + new Vector3(0.05f, 0, 0);
		var results = Level.Results(s).gameObject;
		var poster = s.Mestre.cartaz = Make("Cartaz");
		// The poster is built inactive, holding its photo, name and reward fields.
		poster.SetActive(false);
		var cartaz = poster.AddComponent<CartazSrc>();
		cartaz.foto = Make("Foto", poster).AddComponent<UnityEngine.UI.Image>();
		cartaz.nome = Make("Nome", poster).AddComponent<UnityEngine.UI.Text>();
		cartaz.recompensa = Make("Recompensa", poster).AddComponent<UnityEngine.UI.Text>();
		// Started by hand; the test then waits up to 15 seconds for both the boss bar and the HUD.
		s.Mestre.StartCoroutine(s.Mestre.Introducao());   // as the boss's camera trigger starts it
		Assert.True(RunUntil(() => s.Hud.hudmst.activeSelf && s.Hud.gameObject.activeSelf, 15));
		Assert.Same(s.Mestre.gameObject, c.mestre);
		Assert.Equal(100, s.Hud.mbar.value);
		Assert.Equal("Boss", s.Hud.nome_m.text);
		Assert.True(RunUntil(() => Shots().Any(), 15));   // in its cycle: in, to a Starter, a shot
		Strike(c);
		// One blow of 10 moves the boss bar from 100 to 90.
		Assert.Equal(90, s.Hud.mbar.value);
		for (int i = 0; i < 9; i++) Strike(c);
		Assert.True(s.Mestre.morto);
		// Ten blows end the boss, mark the level complete and hide the boss bar at once.
		Assert.True(s.Game.complete);
		Assert.False(s.Hud.hudmst.activeSelf);
		Assert.True(RunUntil(() => results.activeSelf, 20));
		// By the time the results panel shows, time scale is back to 1.
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Host.Errors);
	}
}
