using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Xunit.Abstractions;

public class CameraTests : SceneTest
{
	readonly ITestOutputHelper o;
	public CameraTests(ITestOutputHelper o) : base("Level_A") { this.o = o; }

	LevelScene s;
	CameraSrc camSrc;
	FollowTarget ftg;

	/// <summary>A one-player level A whose CbCam carries the collider that reaches the camera triggers.</summary>
	void Start1()
	{
		Level.Save();
		s = Level.Build();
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
	public void Explore()
	{
		Start1();
		for (int i = 0; i < 10; i++) {
			Host.Step();
			o.WriteLine($"{Host.Frame} p1 {s.P1.name} {s.P1.transform.position} active {s.P1.activeSelf} cb {s.CbCam.transform.position} cam {s.Cam.transform.position} ftg {s.Cam.GetComponent<FollowTarget>().enabled} locked {s.Cam.GetComponent<FollowTarget>().locked}");
		}
		foreach (var e in Host.Errors) o.WriteLine(e.ToString());
	}
}
