using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The enemies of a level: regular, rider, drone, animals, dynamite, barrel and trap.</summary>
public class EnemyTests : SceneTest
{
	readonly LevelScene s;
	GameObject P => s.P1;
	PlayerSrc Ps => s.P1Src;

	public EnemyTests() : base("Level_A")
	{
		Level.Save();
		s = Level.Build();
		// Targets within 2.5 of the world origin are not walked to: the fight happens further on.
		s.Rbrn1.transform.position = new Vector3(10, 0, 0);
		s.Starter.transform.position = new Vector3(13, 0, 0);
		s.Starter.transform.rotation = Quaternion.LookRotation(Vector3.left);
		Host.Run(1.1f);
	}

	static GameObject Asset(string name) => Host.Prefab(name);
	static GameObject Child(string name, GameObject parent, bool active = true) => Level.Child(name, parent, active);
	static Material[] Slots(int n) => new Material[n];
	static void Sounds(GameObject on, int n, string clip)
	{
		for (int i = 0; i < n; i++) on.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/" + clip + i);
	}
	static T Trigger<T>(GameObject on) where T : Collider { var c = on.AddComponent<T>(); c.isTrigger = true; return c; }

	/// <summary>A shot prefab: TiroSrc, its "Shot_001_FX", a small trigger on a kinematic body, two sounds.</summary>
	static GameObject ShotPrefab(string name)
	{
		var t = Asset(name); t.tag = "Tiro";
		Child("Shot_001_FX", t);
		Trigger<SphereCollider>(t).radius = 0.05f;
		t.AddComponent<Rigidbody>().isKinematic = true;
		Sounds(t, 2, name);
		t.AddComponent<TiroSrc>().effect = Asset("ShotFx");
		return t;
	}

	/// <summary>A dropped-weapon prefab: ArmasSrc with its models.</summary>
	static GameObject ArmasPrefab()
	{
		var a = Asset("Armas");
		var models = Child("Models", a);
		var mds = new List<GameObject>();
		foreach (var n in new[] { "Knife", "Pistol" })
		{
			var m = Child(n, models, false);
			m.AddComponent<MeshRenderer>().materials = Slots(2);
			mds.Add(m);
		}
		Trigger<SphereCollider>(a);
		a.AddComponent<AudioSource>();
		var src = a.AddComponent<ArmasSrc>();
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
		var p = Level.EnemyPrefab("char01", "Bandit", weapon);
		p.transform.Find("Frt").localPosition = new Vector3(0, 0, 0.3f);
		p.transform.Find("Trz").localPosition = new Vector3(0, 0, -0.3f);
		p.AddComponent<CharacterController>();
		var src = p.GetComponent<InimigoSrc>();
		src.tr_pistol = ShotPrefab("TiroPistol"); src.armas = ArmasPrefab();
		var go = Object.Instantiate(p, pos, Quaternion.LookRotation(Vector3.left));
		go.name = name;
		return go.GetComponent<InimigoSrc>();
	}

	/// <summary>A spawn trigger holding the enemies, as the level places them; Spawns releases them.</summary>
	static CamSpawnSrc Spawn(params InimigoSrc[] enemies)
	{
		var go = new GameObject { name = "CamSpawn1" };
		go.SetActive(false);
		var cs = go.AddComponent<CamSpawnSrc>();
		cs.inimigos = enemies.Select(e => new SpawnSrc { inimigo = e.gameObject }).ToList();
		go.SetActive(true);
		return cs;
	}

	[Fact]
	public void RegularEnemyComesInWalksAtThePlayerAndPunches()
	{
		var e = Enemy(new Vector3(15, 0, 0));
		var cs = Spawn(e);
		Host.Step();
		cs.Spawns();
		var anim = e.GetModel().GetComponent<Animator>();
		for (int i = 0; i < 700; i++)
		{
			Host.Step();
			if (i % 10 == 0) System.Console.WriteLine($"{Time.time:F2} {e.state} pp={P.transform.position} pl={(e.player==null?"null":e.player.name)} hit={anim.GetInteger("Hit")} dz={anim.GetBool("Dizzy")} dst={e.GetComponent<NavMeshAgent>().destination} v={e.GetComponent<NavMeshAgent>().velocity} sp={e.GetComponent<NavMeshAgent>().speed} pos={e.transform.position} h={Ps.health} F={anim.GetBool("Forward")} R={anim.GetBool("Run")} P={anim.GetBool("Punch")}");
		}
		foreach (var x in Host.Errors) System.Console.WriteLine(x);
	}
}
