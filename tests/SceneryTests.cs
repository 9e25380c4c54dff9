/*
 * Checks the Level_A scenery scripts one at a time, each on a few hand-built objects rather than
 * the whole level: parallax layers and props, clouds, windmill, lightning, fire light, farm
 * animals, fade, blinker and grow effect. Cam and Game build just the camera and the parts
 * GameSrc's Awake reads. At, Sound and Near place objects, attach clips named after their objects
 * and compare floats. Tests advance time with Host.Run or Host.Step, or step frame by frame in
 * local loops. They then read positions, animation flags, light and audio state to check speeds
 * and timings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class SceneryTests : SceneTest
{
	public SceneryTests() : base("Level_A") { }

	/// <summary>The main camera at (0,1,-10) looking down +z.</summary>
	static GameObject Cam()
	{
		var cam = Make("Main Camera", null, "MainCamera");
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 1, -10);
		return cam;
	}

	/// <summary>"Game" with what GameSrc's Awake reads and its camera; its manager work is off here.</summary>
	static GameSrc Game(GameObject cam)
	{
		var game = Make("Game");
		game.SetActive(false);
		var gs = game.AddComponent<GameSrc>();
		gs.cam = cam;
		gs.enabled = false;
		gs.control1 = Make("Control1"); gs.control2 = Make("Control2"); gs.controlx = Make("ControlX");
		gs.players = new List<GameObject>();
		foreach (var n in new[] { "PlayerA", "PlayerB", "PlayerC" })
		{
			var p = Make(n); p.SetActive(false); p.AddComponent<PlayerSrc>(); gs.players.Add(p);
		}
		gs.menu = Make("Menu"); gs.menu.SetActive(false);
		var menu = gs.menu.AddComponent<MenuSrc>();
		menu.hudp1 = Make("HudP1"); menu.hudp2 = Make("HudP2");
		Make("Music").AddComponent<AudioSource>();
		// Activated only after every field is filled, so Awake finds them set.
		game.SetActive(true);
		return gs;
	}

	static GameObject At(string name, float x, float y = 0)
	{
		var go = Make(name);
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	static AudioSource Sound(GameObject go)
	{
		var a = go.AddComponent<AudioSource>();
		a.clip = Resources.Load<AudioClip>("Sfx/" + go.name);
		return a;
	}

	/// <summary>
	/// The tolerance is absolute and defaults to 0.05.
	/// </summary>
	static bool Near(float a, float b, float tol = 0.05f) => System.Math.Abs(a - b) <= tol;

	// ---- parallax and clouds ----

	[Fact]
	public void ParallaxScrollsLayersAtTheirSpeedsRecyclesTheTrailingCopyAndSpawnsProps()
	{
		var cam = Cam();
		cam.transform.position = Vector3.zero;
		Game(cam);
		var tree = Host.Prefab("Arvore");
		tree.tag = "Cenario";
		// The prop template. Spawned copies are placed at y -1, as asserted below.
		tree.transform.position = new Vector3(6, 5, 3);
		var p = Make("Paralax").AddComponent<ParalaxSrc>();
		p.direc = new Vector3(-1, 0, 0);
		// Speeds 1, 2 and 4 along -x. After 1.5 s: LandsA at -1.5, LandsB2 at 30-3=27, TerrainA at
		// -6.
		p.vel_lan = 1; p.vel_lan2 = 2; p.vel_ter = 4;
		p.landsA = At("LandsA", 0); p.landsB = At("LandsB", 30);
		p.landsA2 = At("LandsA2", 0); p.landsB2 = At("LandsB2", 30);
		p.terrainA = At("TerrainA", 0, -1); p.terrainB = At("TerrainB", 20, -1);
		p.lstobj = new List<GameObject> { tree };

		Host.Run(1.5f);
		Assert.True(Near(p.landsA.transform.position.x, -1.5f));
		Assert.True(Near(p.landsB2.transform.position.x, 27f));
		Assert.True(Near(p.terrainA.transform.position.x, -6f));
		var props = GameObject.FindGameObjectsWithTag("Cenario").Select(g => g.transform).ToList();
		Assert.Equal(2, props.Count);                       // one at once, one a second later
		Assert.All(props, t => Assert.Equal(-1f, t.position.y));
		// Spawned a second apart at the same spot and moving with the ground: 4 units apart.
		Assert.True(Near(props.Max(t => t.position.x) - props.Min(t => t.position.x), 4f, 0.1f));

		// The ground's trailing copy passes 16 behind the camera at 4 s and jumps one spacing ahead.
		Host.Run(2.6f);
		Assert.True(p.terrainA.transform.position.x > p.terrainB.transform.position.x);
		Assert.True(Near(p.terrainA.transform.position.x - p.terrainB.transform.position.x, 20f));
		Assert.True(p.landsA.transform.position.x < p.landsB.transform.position.x);
		// The first props have passed 8 behind the camera and are gone.
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Cenario").Length);   // of the 5 made
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CloudsSpawnEveryVelocSecondsDriftEachTheirOwnWayAndGoAfterTenUnits()
	{
		var sky = Make("Nuvens");
		sky.transform.position = new Vector3(0, 8, 20);
		var n = sky.AddComponent<NuvensSrc>();
		// Veloc 4 sets a 4 s gap between clouds. Templates are tagged Nuvem with renderers off,
		// and clones are told apart by the parenthesis Unity puts in their names.
		n.Veloc = 4;
		GameObject Template(string name)
		{
			var t = Make(name, null, "Nuvem");
			t.transform.position = new Vector3(0, 8, 30);
			t.AddComponent<MeshRenderer>().enabled = false;
			t.AddComponent<NuvemSrc>();
			return t;
		}
		n.nuvens1 = Template("Nuvem1"); n.nuvens2 = Template("Nuvem2"); n.nuvens3 = Template("Nuvem3");
		List<GameObject> Clones() => GameObject.FindGameObjectsWithTag("Nuvem").Where(g => g.name.Contains("(")).ToList();

		// The first clone exists by 1.1 s, unparented and visible, and the second by 5.1 s with a
		// different scale.
		Host.Run(1.1f);
		var first = Assert.Single(Clones());
		Assert.Null(first.transform.parent);
		Assert.True(first.GetComponent<Renderer>().enabled);
		Host.Run(4f);
		var second = Assert.Single(Clones(), c => c != first);
		Assert.NotEqual(first.transform.localScale, second.transform.localScale);
		// Over the same second each drifts -x at its own speed.
		float a0 = first.transform.position.x, b0 = second.transform.position.x;
		Host.Run(1f);
		float da = first.transform.position.x - a0, db = second.transform.position.x - b0;
		Assert.True(da < 0 && db < 0 && !Near(da, db, 0.001f));

		// It stays while it has drifted 10 units or less, and goes soon after.
		Vector3 start = new Vector3(0, 8, 20), last = first.transform.position;
		// Steps until the first clone is destroyed, capped at 10000 frames, keeping its last
		// position. It must have drifted between 10 and 11 units from the spawner.
		while (first && Host.Frame < 10000) { last = first.transform.position; Host.Step(); }
		Assert.False(first);
		Assert.InRange(Vector3.Distance(start, last), 10f, 11f);
		Assert.True(n.nuvens1);                                // the templates stay, drifting at 0.45
		Assert.True(Near(n.nuvens1.transform.position.x, -0.45f * Time.time, 0.01f));
		Assert.Empty(Host.Errors);
	}

	// ---- windmill, lightning, fire ----

	[Fact]
	public void WindmillBladesTurn28DegreesASecond()
	{
		var blades = Make("Helice");
		blades.AddComponent<CataventoSrc>();
		// At 28 degrees a second: 28 after 1 s and 84 after 3 s.
		Host.Run(1f);
		Assert.True(Near(blades.transform.rotation.eulerAngles.z, 28f, 0.1f));
		Host.Run(2f);
		Assert.True(Near(blades.transform.rotation.eulerAngles.z, 84f, 0.1f));
	}

	[Fact]
	public void LightningLightsForAMomentThunderFollowsAndTheNextBoltComes6To15SecondsLater()
	{
		var rain = Make("Rain");
		var light = rain.AddComponent<Light>();
		light.enabled = false;
		var thunder = Sound(rain);
		rain.AddComponent<RainSrc>();

		var bolts = new List<float>();
		// Steps until time t, or until the light turns on when toBolt is set. It records the time
		// of each off-to-on switch.
		void Until(float t, bool toBolt = false)
		{
			for (bool was = light.enabled; Time.time < t - 1e-4f && !(toBolt && light.enabled); was = light.enabled)
			{
				Host.Step();
				if (light.enabled && !was) bolts.Add(Time.time);
			}
		}
		// The first bolt must fall between 6 and 15 s. The extra 0.02 allows for frame steps.
		Until(20f, true);
		float bolt = Assert.Single(bolts);
		Assert.InRange(bolt, 6f, 15.02f);
		Assert.False(thunder.isPlaying);
		// The light is still on 0.12 s after the bolt and off by 0.16, with thunder silent until
		// then and playing by 0.32.
		Until(bolt + 0.12f);
		Assert.True(light.enabled);
		Assert.False(thunder.isPlaying);
		Until(bolt + 0.16f);
		Assert.False(light.enabled);
		Until(bolt + 0.32f);
		Assert.True(thunder.isPlaying);
		// Over 120 s there must be at least eight bolts, each 6 to 15 s after the last.
		Until(120f);
		Assert.True(bolts.Count >= 8);
		for (int i = 1; i < bolts.Count; i++) Assert.InRange(bolts[i] - bolts[i - 1], 6f, 15.02f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FireLightFlickersAroundItsStartingIntensity()
	{
		var fire = Make("Fogo");
		var light = fire.AddComponent<Light>();
		light.intensity = 4;
		fire.AddComponent<FogoSrc>();
		var seen = new List<float>();
		// Over fifty frames starting from 4, every intensity lies in 1..11. At least 46 are
		// distinct, and they span more than 5.
		for (int i = 0; i < 50; i++) { Host.Step(); seen.Add(light.intensity); }
		Assert.All(seen, v => Assert.InRange(v, 1f, 11f));
		Assert.True(seen.Distinct().Count() > 45);
		Assert.True(seen.Max() - seen.Min() > 5);
	}

	// ---- farm animals ----

	[Fact]
	public void ChickenWandersNearItsStartRunsAndIdlesAndCluckesOnlyWhileSeen()
	{
		var cam = Cam();
		var hen = Make("Galinha");
		hen.transform.position = new Vector3(1, 0, 2);
		var anim = hen.AddComponent<Animation>();
		Make("chicken", hen).AddComponent<SkinnedMeshRenderer>();
		var clucks = new[] { Sound(hen), Sound(hen) };
		hen.AddComponent<GalinhaSrc>().dist = 3;

		bool ran = false, idled = false;
		int played = 0;
		float far = 0;
		// Counts cluck starts as not-playing to playing across a step. Notes whether the run and
		// idle clips played, and tracks the largest x or z offset from the start at (1,0,2).
		void Watch(float seconds)
		{
			for (float end = Time.time + seconds; Time.time < end;)
			{
				bool before = clucks.Any(c => c.isPlaying);
				Host.Step();
				if (!before && clucks.Any(c => c.isPlaying)) played++;
				ran |= anim.IsPlaying("Chicken_run");
				idled |= anim.IsPlaying("Chicken_idle");
				Vector3 d = hen.transform.position - new Vector3(1, 0, 2);
				far = System.Math.Max(far, System.Math.Max(System.Math.Abs(d.x), System.Math.Abs(d.z)));
			}
		}
		// With dist 3, in 30 s the hen strays between 1 and 3 units, stays at y 0 and clucks at
		// least three times.
		Watch(30);
		Assert.True(ran && idled);
		Assert.InRange(far, 1f, 3.02f);
		Assert.Equal(0f, hen.transform.position.y);
		Assert.True(played >= 3);

		cam.transform.rotation = Quaternion.Euler(0, 180, 0);   // the chicken is out of view
		Host.Run(1f);
		// played is reset after a second, so a cluck begun before the turn is not counted.
		played = 0;
		Watch(30);
		Assert.Equal(0, played);
		Assert.Empty(Host.Errors);
	}

	/// <summary>An animal under its container, with the parts a scene gives it; its Start has run.</summary>
	static T Animal<T>(string name, out GameObject box, out NavMeshAgent nav, out Animation anim) where T : MonoBehaviour
	{
		box = Make(name + "s");
		var a = Make(name, box);
		anim = a.AddComponent<Animation>();
		nav = a.AddComponent<NavMeshAgent>();
		nav.speed = 2; nav.stoppingDistance = 0.5f;
		Sound(a);
		var src = a.AddComponent<T>();
		// One Step so the animal's Start runs before the test sets its point.
		Host.Step();
		return src;
	}

	[Fact]
	public void WokenSheepWalksToItsPointAndItsContainerGoesOnArrivalNotBefore()
	{
		var sheep = Animal<OvelhaSrc>("Ovelha", out var box, out var nav, out var anim);
		sheep.ponto = At("Ponto", 8);
		// Activate starts sheep_walk at speed 1.5. At 2 a second, the sheep is near x 4.2 by 2.1
		// s.
		sheep.Activate();
		Assert.True(anim.IsPlaying("sheep_walk"));
		Assert.Equal(1.5f, anim["sheep_walk"].speed);

		Host.Run(2.1f);
		Assert.True(box);
		Assert.True(Near(sheep.transform.position.x, 4.2f, 0.05f));
		Assert.True(sheep.GetComponent<AudioSource>().isPlaying);       // bleats from 2 s on
		Vector3 last = sheep.transform.position;
		// The container goes at about 3.8 s, 0.5 to 0.6 short of x 8, matching stoppingDistance
		// 0.5.
		while (box && Time.time < 10) { last = sheep.transform.position; Host.Step(); }
		Assert.False(box);
		Assert.InRange(Time.time, 3.75f, 3.85f);                          // 7.5 units at 2 a second
		Assert.InRange(8 - last.x, 0.5f, 0.6f);                           // the frame before, not yet there
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WokenPigRunsToItsPointIdlesThereAndGoesOnceOffScreen()
	{
		var cam = Cam();
		var pig = Animal<PorcoSrc>("Porco", out var box, out var nav, out var anim);
		pig.render = Make("Pig_Mesh", pig.gameObject).AddComponent<SkinnedMeshRenderer>();
		var point = At("Ponto", 4);
		point.transform.rotation = Quaternion.Euler(0, 90, 0);
		pig.ponto = point;
		// Activate starts the run clip. By 2.5 s the pig stands exactly on the point, turned to
		// its 90 degree heading, idling with the agent off.
		pig.Activate();
		Assert.True(anim.IsPlaying("Pig_001_Run"));

		Host.Run(2.5f);
		Assert.True(box);
		Assert.True(anim.IsPlaying("Pig_001_Idle"));
		Assert.Equal(point.transform.position, pig.transform.position);
		Assert.True(Near(pig.transform.rotation.eulerAngles.y, 90f, 0.01f));
		Assert.False(nav.enabled);
		Host.Run(2f);
		Assert.True(box);                                                 // still seen: it stays

		// Moving the camera 40 along hides the pig. The container goes between 0.08 and 0.14 s
		// later.
		cam.transform.position = new Vector3(40, 1, -10);
		Host.Run(0.08f);
		Assert.True(box);
		Host.Run(0.06f);
		Assert.False(box);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PigNeverSeenIsNotRemovedForBeingOffScreen()
	{
		var cam = Cam();
		// The camera starts far away, so the pig is never seen. After reaching its point it must
		// stay.
		cam.transform.position = new Vector3(100, 1, -10);
		var pig = Animal<PorcoSrc>("Porco", out var box, out _, out _);
		pig.render = Make("Pig_Mesh", pig.gameObject).AddComponent<SkinnedMeshRenderer>();
		pig.ponto = At("Ponto", 4);
		pig.Activate();
		Host.Run(5f);
		Assert.True(box);
		Assert.Equal(4f, pig.transform.position.x);
		Assert.Empty(Host.Errors);
	}

	// ---- fades and blinkers ----

	[Fact]
	public void FadeOutClearsTheBlackScreenAndFadeInBringsItBack()
	{
		var screen = Make("Fade");
		screen.SetActive(false);
		var image = screen.AddComponent<Image>();
		// The screen starts inactive with alpha 0. One Step of FadeSrc turns it on and fully
		// black.
		image.canvasRenderer.SetAlpha(0);
		var fade = Cam().AddComponent<FadeSrc>();
		fade.fd_screen = image;
		Host.Step();
		Assert.True(screen.activeSelf);
		Assert.Equal(1f, image.canvasRenderer.GetAlpha());

		// FadeOut brings alpha to 0 within 1.5 s, and FadeIn brings it back to 1.
		fade.FadeOut();
		Host.Run(1.5f);
		Assert.Equal(0f, image.canvasRenderer.GetAlpha());
		fade.FadeIn();
		Host.Run(1.5f);
		Assert.Equal(1f, image.canvasRenderer.GetAlpha());
	}

	[Fact]
	public void BlinkerSwitchesItsObjectOffAndOnEveryHalfSecond()
	{
		var label = Make("Press");
		label.AddComponent<PiscarSrc>();
		var states = new List<bool>();
		// Sampled every quarter second, the object is off from 0.5 to 1 s and on from 1 to 1.5 s,
		// so each state covers two samples.
		for (int i = 0; i < 8; i++) { Host.Run(0.25f); states.Add(label.activeSelf); }
		Assert.Equal(new[] { true, false, false, true, true, false, false, true }, states);
	}

	[Fact]
	public void ExpandGrowsItsObjectFromZeroToItsScaleEachTimeItIsEnabled()
	{
		var box = Make("Caixa");
		box.transform.localScale = new Vector3(2, 1, 3);
		box.AddComponent<ExpandSrc>();
		// The scale is zero right after AddComponent, between 0.5 and 1.5 in x after 0.2 s, and
		// back at (2,1,3) after 3 s.
		Assert.Equal(Vector3.zero, box.transform.localScale);
		Host.Run(0.2f);
		Assert.InRange(box.transform.localScale.x, 0.5f, 1.5f);
		Host.Run(3f);
		Assert.True(Near(box.transform.localScale.x, 2f, 0.001f) && Near(box.transform.localScale.z, 3f, 0.001f));

		// Disabling and re-enabling restarts the growth from zero.
		box.SetActive(false);
		box.SetActive(true);
		Assert.Equal(Vector3.zero, box.transform.localScale);
		Host.Run(3f);
		Assert.True(Near(box.transform.localScale.x, 2f, 0.001f) && Near(box.transform.localScale.y, 1f, 0.001f));
	}
}
