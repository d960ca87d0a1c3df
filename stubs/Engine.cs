// Stand-in for the Unity player's own loop (UnityEngine): what the host (the example, the tests)
// drives. It keeps the scene's objects in the order they were made, loads scenes through the
// builders the host registers, runs frames in Unity's order and delivers messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>The scene's objects, in the order they were made.</summary>
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string scene;
		public static Action<string> log = Console.WriteLine;
		internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object obj, double at)>();
		internal static KeyCode keyDown;
		static bool loading;
		static string pendingLoad;
		static AsyncOperation pendingOperation;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Routine
		{
			public IEnumerator body;
			public double wake;
			public int frame;
		}

		internal static void Add(GameObject go)
		{
			go.inScene = true;
			objects.Add(go);
		}

		/// <summary>Keeps the object and its children out of the scene, as a prefab.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (GameObject g in Tree(go))
			{
				g.inScene = false;
				objects.Remove(g);
			}
			return go;
		}

		internal static IEnumerable<GameObject> Tree(GameObject go)
		{
			return new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
		}

		public static void Load(string name)
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			scene = name;
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.Log("Scene '" + name + "' couldn't be loaded: no builder for it");
				return;
			}
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject go in objects.ToList()) if (go.activeInHierarchy) WakeAll(go);
		}

		internal static AsyncOperation LoadAtEndOfFrame(string name)
		{
			pendingLoad = name;
			return pendingOperation = new AsyncOperation();
		}

		internal static void WakeAll(GameObject go)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
		}

		/// <summary>Awake once, then OnEnable, as the script's object becomes active.</summary>
		internal static void Wake(MonoBehaviour mb)
		{
			if (loading) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled) Call(mb, "OnEnable");
		}

		/// <summary>Copies the object (or the component's object) with its children into the scene.</summary>
		internal static T Clone<T>(T original, Action<Transform> place) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, map);
			copy.name = source.name + "(Clone)";
			foreach (Component c in map.Values.OfType<MonoBehaviour>())
				for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object v = f.GetValue(c) as Object;
						if ((object)v != null && map.ContainsKey(v)) f.SetValue(c, map[v]);
					}
			if (place != null) place(copy.transform);
			foreach (GameObject go in Tree(copy)) if (go.activeInHierarchy) WakeAll(go);
			return (T)map[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActive(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component d = c.Copy();
				d.gameObject = go;
				go.components.Add(d);
				map[c] = d;
			}
			foreach (Transform child in source.transform.children) Copy(child.gameObject, map).transform.SetParentLocal(go.transform);
			return go;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m))
				methods[(type, name)] = m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return m;
		}

		static void Call(MonoBehaviour mb, string name, object value = null)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value is IConvertible && ps[0].ParameterType.IsPrimitive ? Convert.ChangeType(value, ps[0].ParameterType) : value };
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
		}

		/// <summary>Sends to each object in turn; with RequireReceiver, no receiver on any is an error.</summary>
		internal static void Send(IList<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (GameObject go in targets) found |= Send(go, name, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver on " + targets[0].name + "!");
		}

		/// <summary>Calls the named method on every script of the object, disabled ones too.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool found = false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (Method(mb.GetType(), name) == null) continue;
				found = true;
				Call(mb, name, value);
			}
			return found;
		}

		internal static void Advance(MonoBehaviour mb, Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				more = false;
			}
			if (!more)
			{
				mb.routines.Remove(r);
				return;
			}
			// Any yielded value other than WaitForSeconds resumes the routine on the next frame,
			// whereas Unity would, for instance, wait for a yielded coroutine to finish.
			WaitForSeconds w = r.body.Current as WaitForSeconds;
			r.frame = Time.frameCount;
			r.wake = Time.now + (w == null ? 0 : w.seconds);
		}

		/// <summary>The components of that type on active scene objects, as they are now.</summary>
		internal static List<T> Live<T>() where T : Component
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
		}

		static bool Runs(Behaviour b)
		{
			return !b.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy && b.enabled;
		}

		static void Each(string name)
		{
			foreach (MonoBehaviour mb in Live<MonoBehaviour>()) if (mb.started && Runs(mb)) Call(mb, name);
		}

		/// <summary>Whether game time has reached the moment, within float rounding.</summary>
		static bool Due(double at) { return Time.now + 1e-5 >= at; }

		/// <summary>One frame of 0.02 s of game time times Time.timeScale, in Unity's order.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			// Each frame lasts a fixed 0.02 s of game time times the scale, whereas Unity's
			// deltaTime follows the real time the frame took.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.now += Time.deltaTime;
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				if (!mb.started && Runs(mb))
				{
					mb.started = true;
					Call(mb, "Start");
				}
			if (Time.timeScale > 0)
			{
				// FixedUpdate and the physics step run exactly once per frame, using deltaTime,
				// whereas Unity runs them as many times as its fixed timestep fits into the
				// elapsed time, which can be zero.
				Each("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			Each("Update");
			foreach (Behaviour b in Live<Behaviour>()) if (Runs(b)) b.Tick();
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				foreach (Routine r in mb.routines.ToList())
					if (mb.gameObject.inScene && mb.routines.Contains(r) && r.frame < Time.frameCount && Due(r.wake))
						Advance(mb, r);
			Each("LateUpdate");
			GUI.draws.Clear();
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				if (mb.started && Runs(mb) && Method(mb.GetType(), "OnGUI") != null)
				{
					GUI.matrix = Matrix4x4.identity;
					GUI.turn = 0;
					Call(mb, "OnGUI");
				}
			foreach (var d in destroyQueue.Where(d => Due(d.at)).ToList())
			{
				Kill(d.obj);
				destroyQueue.Remove(d);
			}
			keyDown = KeyCode.None;
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				pendingLoad = null;
				Load(name);
				pendingOperation.isDone = true;
			}
		}

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Frame();
		}

		public static void PressKey(KeyCode key) { keyDown = key; }

		static void Kill(Object o)
		{
			GameObject go = o as GameObject;
			if ((object)go == null)
			{
				Component c = (Component)o;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			if (go.transform.parent != null) go.transform.SetParentLocal(null);
			foreach (GameObject g in Tree(go))
			{
				g.destroyed = true;
				g.inScene = false;
				objects.Remove(g);
			}
		}
	}
}
