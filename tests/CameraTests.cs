using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CameraTests : SceneTest
{
	public CameraTests() : base("Level_A") { }

	LevelScene s;
	CameraSrc camSrc;
	FollowTarget ftg;

	/// <summary>A one-player level A whose CbCam carries the collider that reaches the camera triggers.</summary>
	void Start1(bool mestre = false)
	{
		Level.Save();
		s = Level.Build(mestre);
		s.CbCam.AddComponent<SphereCollider>().radius = 0.2f;
		camSrc = s.Cam.GetComponent<CameraSrc>();
		ftg = s.Cam.GetComponent<FollowTarget>();
	}

	/// <summary>A camera trigger of type T at x, listed in list; the first of a list is armed (kinematic Rigidbody) as the scene holds it.</summary>
	T Trigger<T>(string name, float x, List<GameObject> list, Action<T> set = null) where T : MonoBehaviour
	{
		var go = new GameObject { name = name };
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0, 0);
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<MeshRenderer>();
		if (list.Count == 0) go.AddComponent<Rigidbody>().isKinematic = true;
		list.Add(go);
		var t = go.AddComponent<T>();
		// The scene holds its lists empty, never missing.
		if (t is CamMoveSrc mv) mv.entities = new List<GameObject>();
		if (t is CamSpawnSrc sp) sp.inimigos = new List<SpawnSrc>();
		set?.Invoke(t);
		go.SetActive(true);
		return t;
	}

	/// <summary>The player walks along x to the given point, 0.1 a frame.</summary>
	void Walk(float x)
	{
		var p = s.P1.transform;
		while (Math.Abs(p.position.x - x) > 1e-3f)
		{
			float dx = x - p.position.x;
			p.position += new Vector3(Math.Sign(dx) * Math.Min(0.1f, Math.Abs(dx)), 0, 0);
			Host.Step();
		}
	}

	/// <summary>The four edge walls under Blocks, centred on CbCam: 4 to each side, 2 in depth.</summary>
	BlocksSrc Walls()
	{
		var blocks = s.Blocks.GetComponent<BlocksSrc>();
		blocks.offset = new Vector3(0, -1.5f, 3);
		foreach (var (n, x, z) in new[] { ("block_left", -4, 0), ("block_right", 4, 0), ("block_up", 0, 2), ("block_down", 0, -2) })
		{
			var w = Level.Child(n, s.Blocks);
			w.transform.localPosition = new Vector3(x, 0, z);
			w.AddComponent<BoxCollider>().isTrigger = true;
			w.AddComponent<BlockSrc>();
		}
		return blocks;
	}

	/// <summary>An animal waiting, inactive, under its container, with the point it walks to.</summary>
	static T Animal<T>(string name, Vector3 pos, Vector3 ponto) where T : MonoBehaviour
	{
		var go = Level.Child(name, Make(name + "s"), false);
		go.transform.position = pos;
		go.AddComponent<Animation>();
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sfx/" + name);
		go.AddComponent<MeshRenderer>();
		var a = go.AddComponent<T>();
		var p = Make(name + "Ponto");
		p.transform.position = ponto;
		if (a is OvelhaSrc o) o.ponto = p;
		if (a is PorcoSrc g) { g.ponto = p; g.render = go.GetComponent<Renderer>(); }
		return a;
	}

	/// <summary>Steps frames until cond holds, failing after max seconds.</summary>
	static void Until(Func<bool> cond, float max)
	{
		for (float t = 0; !cond(); t += 0.02f)
		{
			Assert.True(t < max, "waited too long");
			Host.Step();
		}
	}

	static void Near(Vector3 want, Vector3 got, float tol = 0.01f) => Assert.True((want - got).magnitude < tol, $"{got} is not near {want}");

	Vector3 Aim => s.CbCam.transform.position + ftg.offset;

	[Fact]
	public void CameraFollowsCbCamHoldsWhenLockedAndShakes()
	{
		Start1();
		// CamMove0 holds CbCam at the start: the follow leaves its first snap and may only go right.
		Trigger<CamMoveSrc>("CamMove0", 1, camSrc.moves, m => { m.direcX = TDirecX.RIGHT; m.direcZ = TDirecZ.FREE; m.offsetZ = -3; });
		Host.Run(1);
		Near(new Vector3(1, 1.5f, -3), s.Cam.transform.position);
		Assert.False(ftg.inset);

		s.P1.transform.position = new Vector3(4, 0, 0);
		Host.Run(0.04f);
		float x = s.Cam.transform.position.x;
		Assert.InRange(x, 1.01f, 3.9f);
		Host.Run(3);
		Near(Aim, s.Cam.transform.position);

		// A player held by the camera's edge (clamp) locks the follow; speed 0 holds it too.
		camSrc.clamp1 = true;
		s.P1.transform.position = new Vector3(6, 0, 0);
		Host.Run(1);
		Assert.True(ftg.locked);
		Assert.Equal(4, s.Cam.transform.position.x, 2);
		camSrc.clamp1 = false;
		ftg.speed = 0;
		Host.Run(1);
		Assert.Equal(4, s.Cam.transform.position.x, 2);
		ftg.speed = 4;
		Host.Run(3);
		Near(Aim, s.Cam.transform.position);

		// Going RIGHT, the camera never comes back left.
		s.P1.transform.position = new Vector3(2, 0, -1);
		Host.Run(3);
		Assert.Equal(6, s.Cam.transform.position.x, 2);
		Assert.Equal(Aim.z, s.Cam.transform.position.z, 2);

		// A shake moves it off the follow point, and it comes back to following.
		s.P1.transform.position = new Vector3(6, 0, -1);
		camSrc.Shake(0.5f);
		Host.Step();
		Assert.True((s.Cam.transform.position - Aim).magnitude > 0.001f);
		Host.Run(1);
		Near(Aim, s.Cam.transform.position);

		// Desfocar ends the special's close-up camera.
		var close = new GameObject { name = "CamEspec" };
		close.AddComponent<Camera>();
		close.AddComponent<FollowTargetExSrc>().target = s.P1.transform;
		Host.Step();
		ftg.Desfocar();
		Host.Step();
		Assert.True(close == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EdgeWallsHoldAPressingPlayerAndLetTheDeadGo()
	{
		Start1();
		var blocks = Walls();
		Trigger<CamMoveSrc>("CamMove0", 1, camSrc.moves, m => { m.direcX = TDirecX.RIGHT; m.offsetZ = -3; });
		Host.Run(2);
		Near(new Vector3(1, 0, 0), s.Blocks.transform.position, 0.05f);

		// Pressing the left wall: listed, counted by the camera, the follow locked.
		Walk(-2.2f);
		Assert.Contains(s.P1, blocks.objs);
		Assert.Equal(1, camSrc.blocks);
		Assert.True(ftg.locked);

		// Leaving it: the camera and its walls move on with the player.
		Walk(4);
		Assert.Empty(blocks.objs);
		Assert.Equal(0, camSrc.blocks);
		Host.Run(3);
		Near(Aim, s.Cam.transform.position);
		Near(new Vector3(4, 0, 0), s.Blocks.transform.position, 0.05f);

		// A player who dies against a wall is taken off the list.
		Walk(0.8f);
		Assert.Contains(s.P1, blocks.objs);
		s.P1Src.Danos(Make("VoadorFall"));
		Host.Run(0.5f);
		Assert.Contains(s.P1, blocks.objs);
		Host.Run(0.7f);
		Assert.Empty(blocks.objs);
		Assert.False(ftg.locked);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ReachingACamMoveTurnsTheCameraWakesAnimalsAndStartsTheBoss()
	{
		Start1(mestre: true);
		var sheep = Animal<OvelhaSrc>("Ovelha", new Vector3(7, 0, 2), new Vector3(20, 0, 6));
		var pig = Animal<PorcoSrc>("Porco", new Vector3(6, 0, 3), new Vector3(-10, 0, 3));
		Trigger<CamMoveSrc>("CamMove0", 1, camSrc.moves, m => { m.direcX = TDirecX.RIGHT; m.offsetZ = -3; });
		var turn = Trigger<CamMoveSrc>("CamMove1", 5, camSrc.moves, m =>
		{
			m.direcX = TDirecX.FREE; m.direcZ = TDirecZ.UP; m.offsetZ = -5; m.far = 30;
			m.entities.Add(sheep.gameObject); m.entities.Add(pig.gameObject);
		});
		var boss = Trigger<CamMoveSrc>("CamMoveMestre", 9, camSrc.moves);
		Host.Run(1);
		Assert.NotNull(turn.GetComponent<Rigidbody>());
		Assert.Null(boss.GetComponent<Rigidbody>());
		Walk(3.5f);
		Assert.Equal(TDirecZ.FREE, ftg.direcZ);

		Walk(5);
		Assert.Equal(TDirecX.FREE, ftg.direcX);
		Assert.Equal(TDirecZ.UP, ftg.direcZ);
		Assert.Equal(-5, ftg.offset.z);
		Assert.Equal(31, s.Cam.GetComponent<Camera>().farClipPlane);
		Assert.Equal(90, s.Hud.setaGo.transform.rotation.eulerAngles.z, 2);
		Assert.False(turn.GetComponent<Collider>().enabled);
		Assert.NotNull(boss.GetComponent<Rigidbody>());
		Assert.True(sheep.gameObject.activeSelf);
		Assert.True(sheep.GetComponent<Animation>().IsPlaying("sheep_walk"));
		Assert.True(pig.GetComponent<Animation>().IsPlaying("Pig_001_Run"));
		Host.Run(1);
		Assert.True(sheep.transform.position.x > 9);
		Assert.True(pig.transform.position.x < 4);

		// The trigger named for the boss starts its intro: the HUD goes, the black bars come.
		Walk(9);
		Assert.False(s.Hud.gameObject.activeSelf);
		Assert.True(s.Blacks.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ArenaLockHoldsTheCameraUntilTheEnemiesAreGone()
	{
		Start1();
		Trigger<CamMoveSrc>("CamMove0", 1, camSrc.moves, m => { m.direcX = TDirecX.RIGHT; m.offsetZ = -3; });
		var arena = Trigger<CamLockSrc>("CamLock0", 5, camSrc.locks);
		var enemy = Level.Enemy(new Vector3(9, 0, 0));
		Level.Enemy(new Vector3(12, 0, 0), 0, "Inimigo_W");
		var go = s.Go.GetComponent<AudioSource>();
		GameObject text = s.Go.transform.Find("ImgGo").gameObject, hand = s.Go.transform.Find("ImgSeta").gameObject;
		Host.Run(1);

		Walk(5);
		Assert.Equal(0, ftg.speed);
		Assert.False(arena.GetComponent<Collider>().enabled);
		Walk(7);
		Host.Run(2);
		Assert.Equal(0, ftg.speed);
		Assert.True(s.Cam.transform.position.x < 5.5f);
		Assert.False(s.Go.activeSelf);

		// The last counted enemy goes ("_W" ones do not count): Go blinks with its sound, speed comes back.
		UnityEngine.Object.Destroy(enemy.gameObject);
		Until(() => s.Go.activeSelf, 0.4f);
		Assert.True(go.isPlaying);
		Assert.True(text.activeSelf);
		Assert.False(hand.activeSelf);
		Host.Run(0.33f);
		Assert.True(hand.activeSelf);
		Assert.False(text.activeSelf);
		Host.Run(2);
		Assert.False(s.Go.activeSelf);
		Assert.InRange(ftg.speed, 0.1f, 3.9f);
		Host.Run(4);
		Assert.Equal(4, ftg.speed);
		Near(Aim, s.Cam.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ReachingACamSpawnReleasesItsEnemiesWaveByWave()
	{
		Start1();
		Trigger<CamMoveSrc>("CamMove0", 1, camSrc.moves, m => { m.direcX = TDirecX.RIGHT; m.offsetZ = -3; });
		var first = Level.Enemy(new Vector3(10, 0, 1), 0, "Inimigo1");
		var second = Level.Enemy(new Vector3(10, 0, -1), 0, "Inimigo2");
		var fixo = Level.Enemy(new Vector3(14, 0, 0), 0, "Inimigo3");
		fixo.fixrnd = true;
		var spawn = Trigger<CamSpawnSrc>("CamSpawn6", 5, camSrc.spawns, c =>
		{
			c.inimigos.Add(new SpawnSrc { inimigo = first.gameObject, orda = 0, tempo = 0.5f });
			c.inimigos.Add(new SpawnSrc { inimigo = second.gameObject, orda = 1, tempo = 0.2f });
		});
		var later = Trigger<CamSpawnSrc>("CamSpawn7", 30, camSrc.spawns, c => c.inimigos.Add(new SpawnSrc { inimigo = fixo.gameObject }));
		Host.Run(1);
		Assert.False(first.gameObject.activeSelf);
		Assert.False(second.gameObject.activeSelf);
		Assert.True(fixo.gameObject.activeSelf);
		Assert.Equal("Inimigo3_W", fixo.name);

		Walk(5);
		Assert.True(first.gameObject.activeSelf);
		Assert.True(second.gameObject.activeSelf);
		Assert.Equal(spawn.gameObject, second.spawn);
		Assert.NotNull(later.GetComponent<Rigidbody>());
		Assert.Equal(PersonagemSrc.TState.NONE, first.state);
		Host.Run(0.6f);
		Assert.NotEqual(PersonagemSrc.TState.NONE, first.state);
		Host.Run(2);
		Assert.Equal(0, s.Game.ordas);
		Assert.Equal(PersonagemSrc.TState.NONE, second.state);
		// Level A's CamSpawn6 shakes the camera: it stays off its follow point while standing still.
		Assert.True((s.Cam.transform.position - Aim).magnitude > 0.001f);

		// Wave 0 gone: the fixed "_W" enemy is out of the count, so wave 1 is engaged.
		UnityEngine.Object.Destroy(first.gameObject);
		Host.Run(0.5f);
		Assert.Equal(1, s.Game.ordas);
		Host.Run(0.3f);
		Assert.NotEqual(PersonagemSrc.TState.NONE, second.state);
		Assert.Equal(PersonagemSrc.TState.NONE, fixo.state);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WallsListNobodyWhileLockedInASpecialOrAtLevelBDepthEdges()
	{
		Start1();
		var blocks = Walls();
		Trigger<CamMoveSrc>("CamMove0", 1, camSrc.moves, m => { m.direcX = TDirecX.RIGHT; m.offsetZ = -3; });
		Host.Run(2);

		blocks.Lock(true);
		Walk(-2.2f);
		Assert.Empty(blocks.objs);
		Walk(1);
		blocks.Lock(false);
		s.Game.em_espec = true;
		Walk(-2.2f);
		Assert.Empty(blocks.objs);
		Walk(1);
		s.Game.em_espec = false;

		// Level B: the up and down walls hold nobody, the side walls do.
		s.Game.level = "B";
		s.P1.transform.position = new Vector3(1, 0, 1.2f);
		Host.Step();
		Assert.Empty(blocks.objs);
		Walk(-2.2f);
		Assert.Contains(s.P1, blocks.objs);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WolvesBuffaloAndAdvancedEnemiesHoldTheLock()
	{
		Start1();
		Trigger<CamMoveSrc>("CamMove0", 1, camSrc.moves, m => { m.direcX = TDirecX.RIGHT; m.offsetZ = -3; });
		Trigger<CamLockSrc>("CamLock0", 5, camSrc.locks);
		var holders = new[] { Make("Lobo", null, "Wolf"), Make("Bufalo", null, "Buffalo"), Make("Pistoleiro", null, "InimigoAdv") };
		Host.Run(1);
		Walk(5);
		foreach (var h in holders)
		{
			Host.Run(1);
			Assert.Equal(0, ftg.speed);
			UnityEngine.Object.Destroy(h);
		}
		Host.Run(0.4f);
		Assert.True(s.Go.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ArrowAndFarPlaneFollowEachDirection()
	{
		Start1();
		Trigger<CamMoveSrc>("CamMove0", 1, camSrc.moves, m => { m.direcX = TDirecX.RIGHT; m.offsetZ = -3; m.far = 49; });
		var turns = new (TDirecX x, TDirecZ z, float angle)[]
		{
			(TDirecX.LEFT, TDirecZ.UP, 45), (TDirecX.LEFT, TDirecZ.DOWN, -45), (TDirecX.LEFT, TDirecZ.FREE, 0),
			(TDirecX.RIGHT, TDirecZ.UP, 135), (TDirecX.RIGHT, TDirecZ.DOWN, -135), (TDirecX.FREE, TDirecZ.DOWN, -90),
			(TDirecX.CLAMP, TDirecZ.CLAMP, 0),
		};
		for (int i = 0; i < turns.Length; i++)
		{
			var t = turns[i];
			Trigger<CamMoveSrc>("CamMove" + (i + 1), 3 + 2 * i, camSrc.moves, m => { m.direcX = t.x; m.direcZ = t.z; });
		}
		Host.Run(1);
		Assert.Equal(50, s.Cam.GetComponent<Camera>().farClipPlane);
		Assert.Equal(180, s.Hud.setaGo.transform.rotation.eulerAngles.z, 2);
		for (int i = 0; i < turns.Length; i++)
		{
			s.P1.transform.position = new Vector3(3 + 2 * i, 0, 0);
			Host.Run(0.06f);
			Assert.Equal(turns[i].x, ftg.direcX);
			Assert.InRange((s.Hud.setaGo.transform.rotation.eulerAngles.z - turns[i].angle + 540) % 360 - 180, -0.5f, 0.5f);
		}
		// far 0 keeps the far plane.
		Assert.Equal(50, s.Cam.GetComponent<Camera>().farClipPlane);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DisabledCamSpawnArmsTheNextButReleasesNobody()
	{
		Start1();
		Trigger<CamMoveSrc>("CamMove0", 1, camSrc.moves, m => { m.direcX = TDirecX.RIGHT; m.offsetZ = -3; });
		var enemy = Level.Enemy(new Vector3(10, 0, 0));
		var extra = Make("Carroca");
		Trigger<CamSpawnSrc>("CamSpawn1", 5, camSrc.spawns, c => { c.inimigos.Add(new SpawnSrc { inimigo = enemy.gameObject }); c.extra1 = extra; c.disabled = true; });
		var next = Trigger<CamSpawnSrc>("CamSpawn2", 30, camSrc.spawns);
		Host.Run(1);
		Assert.False(extra.activeSelf);
		Walk(5);
		Host.Run(1);
		Assert.NotNull(next.GetComponent<Rigidbody>());
		Assert.False(enemy.gameObject.activeSelf);
		Assert.False(extra.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CbCamSitsBetweenTwoPlayersOrOnTheOneLeft()
	{
		Level.Save(players: 2);
		s = Level.Build();
		camSrc = s.Cam.GetComponent<CameraSrc>();
		Host.Run(1);
		s.Game.player1.transform.position = new Vector3(2, 0, 0);
		s.Game.player2.transform.position = new Vector3(6, 0, 2);
		Host.Step();
		Near(new Vector3(4, 0, 1), s.CbCam.transform.position);
		// Player 1 out of the game: the camera takes player 2 plus its offset.
		camSrc.morto = "p1#";
		camSrc.offset = new Vector3(1, 0, 0);
		Host.Step();
		Near(new Vector3(7, 0, 2), s.CbCam.transform.position);
		Assert.Equal(2, camSrc.GetCamCp());
		Assert.Empty(Host.Errors);
	}

}
