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
		s.Rbrn1.transform.position = new Vector3(10, 0, 0);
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
	/// A regular enemy as its prefab holds it: model "char01" (Animator, renderer, "audios" with ten
	/// sources), "charLow", the sides Frt/Trz, the weapons, NavMeshAgent, body and colliders.
	/// </summary>
	static InimigoSrc Enemy(Vector3 pos, string weapon = null, string name = "Inimigo")
	{
		var e = new GameObject { name = name, tag = "Inimigo" };
		e.SetActive(false);
		e.transform.position = pos;
		e.transform.rotation = Quaternion.LookRotation(Vector3.left);
		var model = Child("char01", e);
		model.AddComponent<Animator>();
		Child("char01", model).AddComponent<SkinnedMeshRenderer>().materials = Slots(2);
		Sounds(Child("audios", model), 10, "Enemy");
		Child("charLow", e).AddComponent<Animator>();
		var frt = Child("Frt", e); frt.transform.localPosition = new Vector3(0, 0, 0.3f);
		var trz = Child("Trz", e); trz.transform.localPosition = new Vector3(0, 0, -0.3f);
		var armados = new[] { "Knife", "Pistol" }.Select(w => Child(w, model, w == weapon)).ToList();
		e.AddComponent<NavMeshAgent>();
		e.AddComponent<Rigidbody>();
		e.AddComponent<CapsuleCollider>();
		e.AddComponent<CharacterController>();
		var src = e.AddComponent<InimigoSrc>();
		src.tipo = PersonagemSrc.TTipos.INI_A; src.nome = "Bandit";
		src.models = new List<GameObject> { model }; src.armados = armados; src.sides = new List<GameObject> { frt, trz };
		src.fotos = new List<Sprite> { Resources.Load<Sprite>("char01") };
		src.cor = Resources.Load<Material>("Materials/Hit");
		src.PtIni = Asset("PtIni"); src.tonto = Asset("Tonto"); src.dieEffect = Asset("DieFx"); src.impact = Asset("Impact");
		src.tr_pistol = ShotPrefab("TiroPistol"); src.armas = ArmasPrefab();
		return src;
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

	static GameObject Starter(string name, Vector3 pos, Vector3 facing)
	{
		var st = new GameObject { name = name, tag = "Starter" };
		st.transform.position = pos;
		st.transform.rotation = Quaternion.LookRotation(facing);
		return st;
	}

	[Fact]
	public void RegularEnemyComesInWalksAtThePlayerAndPunches()
	{
		Starter("Starter1", new Vector3(13, 0, 0), Vector3.left);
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
