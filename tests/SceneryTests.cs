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
		tree.transform.position = new Vector3(6, 5, 3);
		var p = Make("Paralax").AddComponent<ParalaxSrc>();
		p.direc = new Vector3(-1, 0, 0);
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
		n.Veloc = 2;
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

		Host.Run(1.1f);
		var first = Assert.Single(Clones());
		Assert.Null(first.transform.parent);
		Assert.True(first.GetComponent<Renderer>().enabled);
		Host.Run(2f);
		var second = Assert.Single(Clones().Where(c => c != first));
		Assert.NotEqual(first.transform.localScale, second.transform.localScale);
		// Over the same second each drifts -x at its own speed.
		float a0 = first.transform.position.x, b0 = second.transform.position.x;
		Host.Run(1f);
		float da = first.transform.position.x - a0, db = second.transform.position.x - b0;
		Assert.True(da < 0 && db < 0 && !Near(da, db, 0.001f));

		// It stays while it has drifted 10 units or less, and goes soon after.
		Vector3 start = new Vector3(0, 8, 20), last = first.transform.position;
		while (first && Host.Frame < 10000) { last = first.transform.position; Host.Step(); }
		Assert.False(first);
		Assert.InRange(Vector3.Distance(start, last), 10f, 11f);
		Assert.True(Clones().Count < 20);                      // clones no longer pile up
		Assert.Empty(Host.Errors);
	}
}
