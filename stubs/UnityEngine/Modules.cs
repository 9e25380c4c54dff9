// Stand-in for the Unity engine: the UI, AI, Audio, SceneManagement, Rendering and Events modules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
	}
}

namespace UnityEngine.Rendering
{
	public enum OpaqueSortMode { Default, FrontToBack, NoDistanceSort }
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }

	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		/// <summary>
		/// Any name is stored and true is always returned, unlike Unity, which returns false for a
		/// parameter the mixer has not exposed; GetFloat likewise finds only names set here before.
		/// </summary>
		public bool SetFloat(string name, float value) { floats[name] = value; return true; }
		public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static string active = "Scene";
		static List<(string name, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();

		/// <summary>Told each time a scene is made active, so the start or a test can build its objects.</summary>
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void Reset(string scene) { active = scene; pending.Clear(); }

		public static Scene GetActiveScene() => new Scene { name = active };

		/// <summary>
		/// The old scene ends and sceneLoaded fires within this call, unlike Unity, which finishes
		/// a LoadScene call on the next frame.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Host.EndScene();
			active = sceneName;
			sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			pending.Add((sceneName, op));
			return op;
		}

		/// <summary>
		/// Async loads wait here until this is called, then each is marked done and loaded in the
		/// order requested; loads asked for during this call wait for the next call.
		/// </summary>
		internal static void LoadPending()
		{
			var due = pending.ToArray();
			pending.Clear();
			foreach (var (name, op) in due) { op.progress = 1f; op.isDone = true; LoadScene(name); }
		}
	}
}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public class NavMeshPath
	{
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	public class NavMeshObstacle : Behaviour { }

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, angularSpeed = 120f, stoppingDistance, baseOffset;
		Vector3 target;
		bool hasPath;
		public Vector3 velocity { get; set; }
		public Vector3 destination { get => target; set => SetDestination(value); }

		/// <summary>Every path is complete.</summary>
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { path.status = NavMeshPathStatus.PathComplete; return true; }
		public bool SetDestination(Vector3 t) { target = t; hasPath = true; return true; }

		Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
		public float remainingDistance => hasPath ? Flat(target - transform.position).magnitude : 0f;
		/// <summary>Paths are computed at once, so none is ever pending.</summary>
		public bool pathPending => false;

		/// <summary>Moves toward the destination at speed, standing baseOffset over the ground, until stoppingDistance.</summary>
		internal void Tick(float dt)
		{
			if (!enabled) return;
			Vector3 p = transform.position;
			float ground = Terrain.activeTerrain != null ? Terrain.activeTerrain.SampleHeight(p) : 0f;
			Vector3 d = Flat(target - p);
			float dist = d.magnitude;
			if (!hasPath || dist <= stoppingDistance || dist < 1e-4f) velocity = Vector3.zero;
			else
			{
				float step = Math.Min(speed * dt, dist);
				velocity = d / dist * speed;
				p += d / dist * step;
				transform.rotation = Quaternion.LookRotation(d);
			}
			transform.position = new Vector3(p.x, ground + baseOffset, p.z);
		}
	}
}

namespace UnityEngine.UI
{
	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public void SetAlpha(float alpha) => this.alpha = alpha;
		public float GetAlpha() => alpha;
	}

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		/// <summary>Data only: the alpha is set at once.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : Behaviour
	{
		[SerializeField] Image targetImage;
		public Image image { get => targetImage ?? GetComponent<Image>(); set => targetImage = value; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public float value;
	}
}
