// Stand-in for the Unity engine: components and services kept as data (no drawing, sound or physics
// beyond what DESIGN.md names), time, preferences, resources and attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute() { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time => (float)Host.time;
		public static float timeScale { get; set; } = 1f;
		/// <summary>The physics step, the engine's default.</summary>
		public static float fixedDeltaTime { get; } = 0.02f;
	}

	public static class Debug
	{
		/// <summary>
		/// The message is dropped in this stub; Unity writes it to the console and log.
		/// </summary>
		public static void Log(object message) { }
	}

	public static class Application
	{
		public static bool runInBackground { get; set; }
		/// <summary>
		/// This stub only records the link and the quit request; Unity opens the link and closes a
		/// built player.
		/// </summary>
		public static void OpenURL(string url) => Host.OpenedURL = url;
		public static void Quit() => Host.QuitCalled = true;
	}

	public static class QualitySettings
	{
		public static void SetQualityLevel(int index) => Host.QualityLevel = index;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the run, unlike Unity, which stores them on the device
		/// across sessions.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() => values.Clear();
	}

	public static class Resources
	{
		/// <summary>No assets exist: a blank placeholder named after the path, the same one for each load.</summary>
		public static T Load<T>(string path) where T : Object
		{
			// A missing asset gives a new blank object of the requested type in this stub, unlike
			// Unity, which returns null.
			if (Host.assets.TryGetValue((typeof(T), path), out var found)) return (T)found;
			Object asset = typeof(T) == typeof(GameObject) ? Host.Prefab(path) : (Object)Activator.CreateInstance(typeof(T), true);
			asset.name = path;
			Host.assets[(typeof(T), path)] = asset;
			return (T)asset;
		}
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius) => Host.OverlapSphere(position, radius);
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		/// <summary>The built-in layers, then each project layer in the order first asked for.</summary>
		public static int NameToLayer(string layerName)
		{
			// An unknown name is added as a new layer in this stub, unlike Unity, which returns
			// -1.
			int i = names.IndexOf(layerName);
			if (i < 0) { names.Add(layerName); i = names.Count - 1; }
			return i;
		}
	}

	// ---- assets ----

	public class Texture : Object { }
	public class Sprite : Object { }
	public class Avatar : Object { }
	public class RuntimeAnimatorController : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);
	}

	public class AudioClip : Object
	{
		/// <summary>A blank clip lasts one second unless set otherwise.</summary>
		public float length { get; set; } = 1f;
	}

	// ---- components ----

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;
		public Avatar avatar;
		public RuntimeAnimatorController runtimeAnimatorController;
		T Get<T>(string name) => parameters.TryGetValue(name, out var v) && v is T t ? t : default;
		public bool GetBool(string name) => Get<bool>(name);
		public float GetFloat(string name) => Get<float>(name);
		public int GetInteger(string name) => Get<int>(name);
		public void SetBool(string name, bool value) => Set(name, value);
		public void SetFloat(string name, float value) => Set(name, value);
		public void SetInteger(string name, int value) => Set(name, value);

		/// <summary>A parameter keeps the type it was first set with; a set of another type is refused and logged.</summary>
		void Set(string name, object value)
		{
			// Any name is accepted and created on its first set, unlike Unity, where parameters
			// come from the controller and setting an unknown one only logs a warning.
			if (parameters.TryGetValue(name, out var old) && old.GetType() != value.GetType())
				Host.Log(new ArgumentException($"Animator parameter '{name}' is a {old.GetType().Name}, not a {value.GetType().Name}"));
			else parameters[name] = value;
		}
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		public float time;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;
		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState { name = name };
		public bool isPlaying => playing != null;
		public bool IsPlaying(string name) => playing == name;
		public bool Play() { playing = playing ?? "default"; return true; }
		public void CrossFade(string animation) { playing = animation; this[animation].time = 0; }
		public void Stop() => playing = null;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float pitch = 1f, volume = 1f;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		double startedAt = -1;
		public bool isPlaying => startedAt >= 0 && clip != null && Host.unscaledTime >= startedAt - 1e-6
			&& (loop || Host.unscaledTime < startedAt + clip.length);
		public void Play() => startedAt = Host.unscaledTime;
		public void PlayDelayed(float delay) => startedAt = Host.unscaledTime + delay;
		public void Stop() => startedAt = -1;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[1];
		public Material material { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		public Material[] materials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }

		/// <summary>Seen when enabled, active and inside the main camera's view (16:9, up to its far plane).</summary>
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				if (!enabled || !go.activeInHierarchy || cam == null) return false;
				Vector3 d = Quaternion.Inverse(cam.transform.rotation) * (transform.position - cam.transform.position);
				float t = (float)Math.Tan(cam.fieldOfView * Math.PI / 360);
				return d.z > 0 && d.z <= cam.farClipPlane && Math.Abs(d.y) <= d.z * t + 0.5f && Math.Abs(d.x) <= d.z * t * 16 / 9 + 0.5f;
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float depth;
		public float farClipPlane = 1000f;
		public float fieldOfView = 60f;
		public OpaqueSortMode opaqueSortMode;
		public static Camera main => Host.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual float Radius => 0.5f;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override float Radius => Math.Max(size.x, Math.Max(size.y, size.z)) / 2;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Radius => radius;
	}

	public class CapsuleCollider : Collider { }

	public class CharacterController : Collider
	{
		public bool isGrounded { get; private set; }
		/// <summary>Moves the transform and keeps it on the ground (the active Terrain's y, else 0).</summary>
		public void Move(Vector3 motion)
		{
			// No collision is resolved: the move only snaps to the ground height, unlike Unity,
			// which slides the controller along colliders.
			Vector3 p = transform.position + motion;
			float ground = Terrain.activeTerrain != null ? Terrain.activeTerrain.SampleHeight(p) : 0f;
			isGrounded = p.y <= ground + 1e-3f;
			if (isGrounded) p.y = ground;
			transform.position = p;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic, useGravity = true;
		/// <summary>The forces given it are kept, nothing is simulated.</summary>
		public Vector3 velocity;
		/// <summary>
		/// The force is added to velocity as is, with no mass or time step, unlike Unity's default
		/// force mode.
		/// </summary>
		public void AddForce(Vector3 force) => velocity += force;
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			if (d.magnitude <= explosionRadius) velocity += d.normalized * explosionForce * (1 - d.magnitude / explosionRadius);
		}
	}

	public class Terrain : Behaviour
	{
		public static Terrain activeTerrain => Host.objects.Where(g => g.activeInHierarchy)
			.Select(g => g.GetComponent<Terrain>()).FirstOrDefault(t => t != null && t.enabled);
		/// <summary>A flat terrain: its height is its transform's y.</summary>
		public float SampleHeight(Vector3 worldPosition) => transform.position.y;
	}
}
