// Stand-in for the Unity engine: the one added class. It steps frames (Step, Run), resets the engine
// to an empty scene at time 0 (Reset), makes prefab assets (Prefab) and records what the engine would
// hand to the device (OpenedURL, QuitCalled, QualityLevel) and the errors the engine would log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<(Object obj, double at)> destroys = new List<(Object, double)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static Dictionary<(Type, string), Object> assets = new Dictionary<(Type, string), Object>();
		internal static double time, unscaledTime;

		public static int Frame { get; private set; }
		public static List<Exception> Errors { get; } = new List<Exception>();
		public static string OpenedURL { get; internal set; }
		public static bool QuitCalled { get; internal set; }
		public static int QualityLevel { get; internal set; } = -1;

		/// <summary>Empties the engine: no objects, time 0, time scale 1, the named scene active.</summary>
		public static void Reset(string scene = "Scene")
		{
			foreach (var go in objects.ToArray()) go.destroyed = true;
			objects.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear(); touching.Clear(); assets.Clear(); Errors.Clear();
			time = unscaledTime = 0; Frame = 0;
			Time.timeScale = 1; Time.deltaTime = 0; Time.unscaledDeltaTime = 0;
			OpenedURL = null; QuitCalled = false; QualityLevel = -1;
			SceneManager.Reset(scene);
		}

		/// <summary>A prefab asset: outside the scene, it gets no messages until a copy is instantiated.</summary>
		public static GameObject Prefab(string name) => new GameObject(true) { name = name };

		/// <summary>Runs frames of the given length until that much real time has passed.</summary>
		public static void Run(float seconds, float frame = 0.02f)
		{
			for (double end = unscaledTime + seconds - 1e-6; unscaledTime < end;) Step(frame);
		}

		/// <summary>One frame lasting the given real seconds.</summary>
		public static void Step(float seconds = 0.02f)
		{
			Frame++;
			SceneManager.LoadPending();
			// Start runs at the time the component came in, before the frame's time passes.
			foreach (var mb in Behaviours()) if (!mb.started && mb.enabled && Live(mb)) { mb.started = true; Send(mb, "Start"); }
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			unscaledTime += seconds;
			time += Time.deltaTime;
			// FixedUpdate runs once per frame with the frame's deltaTime, while Unity runs it zero
			// or more times per frame in fixedDeltaTime steps.
			foreach (var mb in Behaviours()) if (mb.started && mb.enabled && Live(mb)) Send(mb, "FixedUpdate");
			foreach (var agent in Components<NavMeshAgent>()) agent.Tick(Time.deltaTime);
			Triggers();
			foreach (var mb in Behaviours()) if (mb.started && mb.enabled && Live(mb)) Send(mb, "Update");
			Resume(false);
			foreach (var mb in Behaviours()) if (mb.started && mb.enabled && Live(mb)) Send(mb, "LateUpdate");
			Resume(true);

			foreach (var inv in invokes.ToArray())
			{
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (time < inv.at - 1e-5) continue;
				if (inv.repeat < 0) invokes.Remove(inv); else inv.at += Math.Max(inv.repeat, 1e-4);
				Call(inv.owner, inv.method);
			}

			foreach (var d in destroys.ToArray())
				if (time >= d.at - 1e-5) { destroys.Remove(d); DestroyNow(d.obj); }
		}

		static bool Live(Component c) => !c.destroyed && c.go.activeInHierarchy;
		static List<MonoBehaviour> Behaviours() => Components<MonoBehaviour>();
		static List<T> Components<T>() => objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

		// ---- messages ----

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name);
			return methods[(type, name)] = found;
		}

		internal static void Log(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Errors.Add(e);
			Console.Error.WriteLine("[engine] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>Calls a message by name, as the engine does; a returned IEnumerator runs as a coroutine.</summary>
		internal static void Send(Component c, string message, params object[] args)
		{
			var m = Method(c.GetType(), message);
			if (m == null || m.GetParameters().Length != args.Length) return;
			object result = null;
			try { result = m.Invoke(c, args); }
			catch (Exception e) { Log(e); return; }
			if (result is IEnumerator e2 && c is MonoBehaviour mb) StartRoutine(mb, e2, null);
		}

		internal static object Call(MonoBehaviour mb, string method, params object[] args)
		{
			var m = Method(mb.GetType(), method);
			if (m == null) { Log(new MissingMethodException($"Trying to Invoke method: {mb.GetType().Name}.{method} couldn't be called.")); return null; }
			try { return m.Invoke(mb, args); }
			catch (Exception e) { Log(e); return null; }
		}

		internal static void Activate(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
			if (c is Behaviour b && b.enabled && !c.destroyed && c.go.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void Activated(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Activate(c);
			foreach (var child in go.transform.children.ToArray()) Activated(child.gameObject);
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (var r in routines) if (!r.done && !r.owner.destroyed && Within(r.owner.go, go)) r.done = true;
		}

		static bool Within(GameObject go, GameObject root)
		{
			for (Transform t = go.transform; t != null; t = t.parent) if (t.go == (object)root) return true;
			return false;
		}

		// ---- coroutines ----

		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public int yieldFrame;
			public double resumeAt;
			public bool done { get => handle.done; set => handle.done = value; }
			public Coroutine handle = new Coroutine();
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name)
		{
			if (e == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Log(new InvalidOperationException($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!"));
				return null;
			}
			var r = new Routine { owner = owner, name = name };
			r.stack.Push(e);
			routines.Add(r);
			Advance(r);
			return r.handle;
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			foreach (var r in routines) if (r.owner == (object)owner && r.name == name) r.done = true;
		}

		static void Advance(Routine r)
		{
			while (!r.done)
			{
				IEnumerator top = r.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Log(e); r.done = true; return; }
				if (!moved)
				{
					r.stack.Pop();
					if (r.stack.Count == 0) r.done = true;
					continue;
				}
				if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = top.Current;
				r.yieldFrame = Frame;
				if (r.wait is WaitForSeconds w) r.resumeAt = time + w.seconds;
				return;
			}
		}

		static bool Ready(Routine r, bool endOfFrame)
		{
			if (r.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Frame <= r.yieldFrame) return false;
			switch (r.wait)
			{
				case WaitForSeconds _: return time >= r.resumeAt - 1e-5;
				case WaitWhile w: return !w.predicate();
				case WaitUntil u: return u.predicate();
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void Resume(bool endOfFrame)
		{
			foreach (var r in routines.ToArray())
			{
				if (!r.done && (r.owner.destroyed || !r.owner.go.activeInHierarchy)) r.done = true;
				if (r.done) { routines.Remove(r); continue; }
				bool ready;
				try { ready = Ready(r, endOfFrame); }
				catch (Exception e) { Log(e); r.done = true; continue; }
				if (ready) Advance(r);
			}
		}

		// ---- invokes ----

		class Invocation { public MonoBehaviour owner; public string method; public double at; public float repeat; }

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) =>
			invokes.Add(new Invocation { owner = owner, method = method, at = time + delay, repeat = repeat });

		internal static void CancelInvokes(MonoBehaviour owner, string method) =>
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, time + t));

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				go.transform.SetParentRaw(null);
				// No OnDisable or OnDestroy message is sent to the destroyed components, unlike
				// Unity.
				foreach (var c in go.components) c.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else if (!(obj is Component)) obj.destroyed = true;
		}

		/// <summary>Ends every object of the scene (prefab assets stay).</summary>
		internal static void EndScene()
		{
			foreach (var go in objects.ToArray()) if (!go.destroyed && !go.transform.root.gameObject.asset) DestroyNow(go);
			destroys.Clear();
		}

		// ---- triggers ----

		static GameObject Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Rigidbody>() != null || t.gameObject.GetComponent<CharacterController>() != null) return t.gameObject;
			return null;
		}

		internal static bool Overlap(Vector3 p, float r, Collider c) => (c.transform.position - p).magnitude <= r + c.Radius;

		static void Triggers()
		{
			var colliders = Components<Collider>().Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.go == (object)b.go || !(a.isTrigger || b.isTrigger)) continue;
					GameObject ba = Body(a), bb = Body(b);
					if ((ba == null && bb == null) || (ba != null && ba == (object)bb)) continue;
					// Overlap is a distance test between centres against the sum of both
					// colliders' Radius values, so a box counts as a sphere of half its largest
					// side and a capsule as 0.5. Unity tests the real shapes.
					if (Overlap(a.transform.position, a.Radius, b)) now.Add((a, b));
				}
			foreach (var pair in touching.ToArray())
			{
				if (now.Contains(pair)) continue;
				touching.Remove(pair);
				var (a, b) = pair;
				if (Live(a) && Live(b) && a.enabled && b.enabled) Both(a, b, "OnTriggerExit");
			}
			foreach (var pair in now)
			{
				bool entered = touching.Add(pair);
				var (a, b) = pair;
				if (Live(a) && Live(b) && a.enabled && b.enabled) Both(a, b, entered ? "OnTriggerEnter" : "OnTriggerStay");
			}
		}

		static void Both(Collider a, Collider b, string message)
		{
			foreach (var mb in a.go.components.OfType<MonoBehaviour>().ToArray()) if (!mb.destroyed) Send(mb, message, b);
			foreach (var mb in b.go.components.OfType<MonoBehaviour>().ToArray()) if (!mb.destroyed) Send(mb, message, a);
		}

		internal static Collider[] OverlapSphere(Vector3 p, float r) =>
			Components<Collider>().Where(c => c.enabled && Overlap(p, r, c)).ToArray();

		// ---- copies ----

		internal static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>(), typeof(Object), true);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(false) { name = source.name, tag = source.tag, layer = source.layer };
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (var c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in source.transform.children)
			{
				var cg = CloneTree(child.gameObject, map);
				cg.transform.SetParentRaw(copy.transform);
			}
			return copy;
		}

		/// <summary>Copies each component's serialized fields, references into the copied hierarchy remapped.</summary>
		internal static void CopyComponents(Dictionary<Object, Object> map)
		{
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from) CopyFields(from, pair.Value, map, typeof(Component), false);
		}

		static bool EngineType(Type t) => t.Assembly == typeof(Object).Assembly;

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type stop, bool forceAll)
		{
			for (Type t = from.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				bool engine = forceAll || EngineType(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (Clone(f.GetValue(from), map, engine, out object value)) f.SetValue(to, value);
				}
			}
		}

		static bool Clone(object v, Dictionary<Object, Object> map, bool engine, out object result)
		{
			result = v;
			switch (v)
			{
				case null: return true;
				case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
				case string _: return true;
				case ValueType _: return true;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) if (Clone(a.GetValue(i), map, engine, out var e)) arr.SetValue(e, i);
					result = arr; return true;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)v) { Clone(item, map, engine, out var e); list.Add(e); }
				result = list; return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				if (!engine) return false;
				var dict = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry entry in (IDictionary)v) dict[entry.Key] = entry.Value;
				result = dict; return true;
			}
			if (v is Delegate) return false;
			if ((type.Attributes & TypeAttributes.Serializable) != 0 || v is Events.UnityEvent)
			{
				// A UnityEvent is copied as a new empty event, losing the persistent listeners
				// that Unity's Instantiate keeps.
				result = Activator.CreateInstance(type, true);
				if (!(v is Events.UnityEvent)) CopyFields(v, result, map, typeof(object), engine && EngineType(type));
				return true;
			}
			return engine;
		}
	}
}
