using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class SpecialTests : SceneTest
{
	public SpecialTests() : base("Level_B") { }

	// ---- the scene objects Level.cs leaves out ----

	/// <summary>The special's gun ("Especial"): EspecialSrc with its rotor, muzzle and three gunners.</summary>
	static EspecialSrc Especial(LevelScene s, Vector3 pos)
	{
		var go = Make("Especial");
		go.transform.position = pos;
		var rotor = Make("Rotor", go);
		rotor.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/Gun");
		var esp = go.AddComponent<EspecialSrc>();
		esp.rotor = rotor; esp.muzzle = Make("Muzzle", go);
		esp.player_a = Make("GunnerA", go); esp.player_b = Make("GunnerB", go); esp.player_c = Make("GunnerC", go);
		s.Game.especial = go;
		// The camera's collider, which the special switches off during the close-up.
		s.Cam.AddComponent<BoxCollider>().isTrigger = true;
		return esp;
	}

	/// <summary>One of the six advanced enemies, as its prefab holds it (model with Animator, agent, 3 sounds).</summary>
	static T Adv<T>(string name, Vector3 pos, string tag = "InimigoAdv", GameObject parent = null) where T : InimigoAdvSrc
	{
		var go = Make(name, parent, tag);
		go.transform.position = pos;
		var model = Make("Model", go);
		model.AddComponent<Animator>();
		go.AddComponent<NavMeshAgent>().speed = 2f;
		for (int i = 0; i < 3; i++) go.AddComponent<AudioSource>();
		go.AddComponent<CapsuleCollider>().isTrigger = true;
		var a = go.AddComponent<T>();
		a.model = model; a.nome = name; a.foto = Resources.Load<Sprite>("Fotos/" + name);
		return a;
	}

	/// <summary>A regular enemy of the level, with the CharacterController its Die switches off.</summary>
	static InimigoSrc Foe(Vector3 pos, int orda, string name)
	{
		var e = Level.Enemy(pos, orda, name);
		e.gameObject.AddComponent<CharacterController>();
		return e;
	}

	/// <summary>A level whose players have come in and got control (READY/GO over).</summary>
	static LevelScene Started(int players = 1, bool mestre = false)
	{
		Level.Save(slot: 1, players: players, char1: 1, char2: 2);
		var s = Level.Build(mestre);
		return s;
	}

	// ---- 1. special attack ----

	[Fact]
	public void SpecialKillsEngagedEnemiesAndRestoresTheLevel()
	{
		var s = Started();
		var esp = Especial(s, new Vector3(2, 0, 0));
		var engaged = Foe(new Vector3(3, 0, 0.5f), 0, "Inimigo1");
		var idle = Foe(new Vector3(6, 0, 0), 0, "Inimigo2");
		var adv = Adv<MachadoSrc>("Machado", new Vector3(4, 0, 0));
		var advIdle = Adv<ProtegidoSrc>("Protegido", new Vector3(7, 0, 0));
		Host.Run(8f);
		engaged.EnableAI(null);
		adv.EnableAI(null);
		Host.Step();
		var p1 = s.P1Src;
		Assert.Equal(2, p1.especiais);
		int pontos = p1.pontos;

		s.Touch1.zones[3].Press(new Vector2(0.5f, 0.5f));
		Host.Step();
		s.Touch1.zones[3].Release();
		Host.Run(0.5f);
		Assert.Equal(1, p1.especiais);
		Assert.True(s.Game.em_espec);
		Assert.False(esp.Exec_Especial(s.P1));
		Assert.False(idle.low.activeSelf);
		Assert.False(idle.GetModel().transform.Find("char01").GetComponent<Renderer>().enabled);
		Assert.False(advIdle.model.activeSelf);
		Assert.False(s.Menu.hudp1.activeSelf);
		Assert.False(s.Game.control1.activeSelf);
		Assert.False(s.Hud.btnPause.activeSelf);
		Assert.True(s.Blacks.activeSelf);
		Assert.Equal(0f, s.P1.GetComponent<Animator>().speed);
		var close = FollowTargetExSrc.atual;
		Assert.NotNull(close);
		Assert.Equal(esp.transform, close.target);
		Assert.Equal(1f, close.GetComponent<Camera>().depth);

		Host.Run(2.5f);
		Assert.True(esp.rotor.GetComponent<AudioSource>().isPlaying);
		Host.Run(4f);
		Assert.Null(FollowTargetExSrc.atual);
		Assert.True(close == null);
		Assert.True(engaged.GetModel().GetComponent<Animator>().GetBool("Die"));
		Assert.Equal(pontos + 300, p1.pontos);
		Assert.True(idle.low.activeSelf);
		Assert.True(idle.GetModel().transform.Find("char01").GetComponent<Renderer>().enabled);
		Assert.Equal(PersonagemSrc.TState.NONE, idle.state);
		Assert.True(adv == null);  // engaged: 100 off during the special, dead and removed
		Assert.True(advIdle.model.activeSelf);
		Assert.Equal(100f, advIdle.health);
		Assert.True(s.Menu.hudp1.activeSelf);
		Assert.True(s.Game.control1.activeSelf);
		Assert.True(s.Hud.btnPause.activeSelf);
		Assert.True(s.Hud.clock.activeSelf);
		Assert.False(s.Game.em_espec);
		Assert.Equal(1f, s.P1.GetComponent<Animator>().speed);
		Assert.Empty(Host.Errors);
	}
}
