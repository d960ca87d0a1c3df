// Stand-in for the rest of Unity's runtime API (UnityEngine) that the scripts call: time, scenes,
// input, PlayerPrefs, the log, attributes, animation, audio, rendering flags and the immediate GUI.
// Nothing is drawn or heard: sounds, animation changes and ads become log lines, GUI draws are kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		/// <summary>Destroys the scene's objects and builds the named scene at once.</summary>
		public static void LoadLevel(string name) { Engine.Load(name); }

		/// <summary>Does the same at the end of the frame.</summary>
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadAtEndOfFrame(name); }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keyDown == key; }
	}

	/// <summary>800x480 unless a test sets another size.</summary>
	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}

	/// <summary>In memory; Save writes them to the file that Open named (none: kept in memory only),
	/// which Open reads back.</summary>
	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, int> prefs = new SortedDictionary<string, int>();
		static string file;

		public static void Open(string path)
		{
			file = path;
			prefs.Clear();
			if (path != null && File.Exists(path))
				foreach (string[] kv in File.ReadAllLines(path).Select(l => l.Split('=')).Where(kv => kv.Length == 2))
					prefs[kv[0]] = int.Parse(kv[1]);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return prefs.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { prefs[key] = value; }

		public static void Save()
		{
			if (file != null) File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.log(message.ToString()); }
		public static void LogError(object message) { Engine.log("ERROR " + message); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	public class ExecuteInEditMode : Attribute { }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationState
	{
		public float speed = 1f;
		public float length;
		public WrapMode wrapMode;
	}

	/// <summary>Clips are added by name with a length; playing one makes it the current clip.</summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string current { get; private set; }

		public void AddClip(string name, float length) { states[name] = new AnimationState { length = length }; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return states.TryGetValue(name, out s) ? s : null;
			}
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			if (!states.ContainsKey(animation)) return false;
			if (current != animation) Debug.Log("animation " + name + ": " + animation);
			current = animation;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void Rewind(string animation) { }
		public void Stop() { current = null; }

		internal override Component Copy()
		{
			Animation a = (Animation)base.Copy();
			a.states = states.ToDictionary(p => p.Key, p => new AnimationState { speed = p.Value.speed, length = p.Value.length, wrapMode = p.Value.wrapMode });
			return a;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { Debug.Log("sound " + clip.name); }
		public void Play() { Debug.Log("sound " + clip.name); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Debug.Log("sound " + clip.name + " at " + position); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public class MeshFilter : Component { }

	public class Light : Behaviour { }

	public class ParticleSystem : Component
	{
		public float time;
		public bool isPlaying { get; private set; }
		public void Simulate(float t, bool withChildren, bool restart) { time = t; }
		public void Stop() { isPlaying = false; }
		public void Play() { isPlaying = true; }
	}

	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public static class GUI
	{
		public struct Draw
		{
			public Rect rect;
			public Texture texture;
			public float turn;
		}

		/// <summary>The draws of the last frame's OnGUI calls.</summary>
		public static readonly List<Draw> draws = new List<Draw>();
		public static Matrix4x4 matrix = Matrix4x4.identity;
		internal static float turn;

		/// <summary>Records where the texture lands on the screen: its centre moved by matrix, its size
		/// stretched by it; a turn is kept apart.</summary>
		public static void DrawTexture(Rect position, Texture image)
		{
			Vector2 c = matrix * new Vector2(position.x + position.width / 2, position.y + position.height / 2);
			Vector2 s = matrix.Stretch;
			float w = position.width * s.x, h = position.height * s.y;
			draws.Add(new Draw { rect = new Rect(c.x - w / 2, c.y - h / 2, w, h), texture = image, turn = turn });
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.matrix = Matrix4x4.TurnAbout(angle, pivotPoint) * GUI.matrix;
			GUI.turn += angle;
		}
	}
}
