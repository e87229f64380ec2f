// Stand-in for the rest of UnityEngine the game touches: PlayerPrefs (a text file), Debug, Screen,
// Camera, TouchScreenKeyboard and components that only store their values (no drawing, physics or sound).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// One key a line: key<TAB>type<TAB>value; the file named by TAPBATTLE_PREFS (default playerprefs.txt).
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string FilePath
		{
			get { var p = Environment.GetEnvironmentVariable("TAPBATTLE_PREFS"); return string.IsNullOrEmpty(p) ? "playerprefs.txt" : p; }
		}
		static Dictionary<string, object> D { get { if (data == null) Reload(); return data; } }

		public static void Reload()
		{
			data = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string v = Unesc(p[2]);
				data[Unesc(p[0])] = p[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
					: p[1] == "float" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
			}
		}
		public static int GetInt(string key, int defaultValue = 0) { object v; return D.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return D.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return D.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return D.ContainsKey(key); }
		/// <summary>
		/// Each setter writes the whole file at once, while Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { D[key] = value; Save(); }
		public static void SetFloat(string key, float value) { D[key] = value; Save(); }
		public static void SetString(string key, string value) { D[key] = value ?? ""; Save(); }
		public static void DeleteKey(string key) { D.Remove(key); Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in D)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(Esc(kv.Key)).Append('\t').Append(type).Append('\t').Append(Esc(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}
		static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unesc(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
				sb.Append(c);
			}
			return sb.ToString();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
	}

	public static class Screen { public static int sleepTimeout = SleepTimeout.SystemSetting; }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public static Camera main { get { var g = GameObject.FindWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); } }
		/// <summary>
		/// This only divides x and y by 100 and keeps z, whereas Unity's version uses the camera's
		/// projection and position.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x / 100f, p.y / 100f, p.z); }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NamePhonePad }
	public class TouchScreenKeyboard
	{
		public string text;
		public bool done;
		/// <summary>
		/// Only the text is kept; the other options are ignored, and no system keyboard opens as it
		/// would in Unity.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
			bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			var k = new TouchScreenKeyboard { text = text };
			Engine.keyboard = k;
			return k;
		}
	}

	public class ParticleSystem : Component
	{
		public bool loop = true;
		public int maxParticles = 1000;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		/// <summary>
		/// This emits nothing, whereas Unity spawns the particles.
		/// </summary>
		public void Emit(int count) { }
	}
	public class Rigidbody : Component { public Vector3 velocity; }
	public class Rigidbody2D : Component { public Vector2 velocity; public float gravityScale = 1f; }
	public class TextMesh : Component { public string text = ""; public Color color = Color.white; public int fontSize; }

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}
	public class Animator : Behaviour
	{
		string state = "";
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		internal override void Rebind(GameObject g) { base.Rebind(g); bools = new Dictionary<string, bool>(bools); }
		public void Play(string stateName) { state = stateName; }
		public void PlayInFixedTime(string stateName) { state = stateName; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		/// <summary>
		/// layerIndex is ignored, so every layer reports the one stored state.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
	}
	public class Animation : Behaviour
	{
		public string playing = "";
		public bool Play(string animation) { playing = animation; return true; }
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// This plays nothing and leaves isPlaying unchanged, whereas in Unity it plays the clip
		/// once.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}
	public class Material : Object { public Color color = Color.white; }
	public class SkinnedMeshRenderer : Component { public Material material; }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
