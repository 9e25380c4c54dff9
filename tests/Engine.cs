using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene at time 0, no saved data and a fixed random seed.</summary>
public abstract class SceneTest : IDisposable
{
	protected SceneTest() : this("Scene") { }
	protected SceneTest(string scene)
	{
		Host.Reset(scene);
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(1);
	}

	public virtual void Dispose() => Host.Reset();

	protected static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	/// <summary>A new active object, optionally under a parent.</summary>
	protected static GameObject Make(string name, GameObject parent = null, string tag = null)
	{
		var go = new GameObject { name = name };
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}
}
