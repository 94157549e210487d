// Stand-in for the Unity engine (UnityEngine value types, attributes, Time, Debug, Application, Resources, Input, JsonUtility, WWW, Social): a plain .NET replacement that lets the game's scripts run; not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Round(float f) { return (float)Math.Round(f); }
		/// <summary>
		/// Near zero the tolerance here is 1e-6, not Unity's eight float epsilons, so tiny nonzero
		/// values count as equal.
		/// </summary>
		public static bool Approximately(float a, float b) { return Math.Abs(a - b) <= 1e-6f * Math.Max(1, Math.Max(Math.Abs(a), Math.Abs(b))); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
	}

	public static class Time
	{
		internal static double clock;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)clock; } }
		public static float timeScale { get; set; } = 1;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage { English = 10 }

	public static class Application
	{
		static string path;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath
		{
			// Here this is a folder under the system temp path, created on first read and
			// settable, unlike Unity's read-only property.
			get { return path ?? (path = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "UnityStandIn")).FullName); }
			set { path = value; }
		}
		/// <summary>
		/// Only sets a flag for the host to read; unlike a Unity player, nothing closes.
		/// </summary>
		public static void Quit() { Host.quitRequested = true; }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> reg = new Dictionary<string, Object>();
		public static void Register(string name, Object asset) { reg[name] = asset; }
		/// <summary>
		/// Finds only assets added with Register under the exact path; no Resources folders are
		/// read.
		/// </summary>
		public static Object Load(string path) { Object o; return reg.TryGetValue(path, out o) ? o : null; }
	}

	public static class Shader
	{
		internal static Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal static Dictionary<string, float> floats = new Dictionary<string, float>();
		public static void SetGlobalColor(string name, Color value) { colors[name] = value; }
		public static void SetGlobalFloat(string name, float value) { floats[name] = value; }
		public static float GetGlobalFloat(string name) { float f; floats.TryGetValue(name, out f); return f; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static bool down, pend;
		/// <summary>
		/// Only Escape can be down, and only for the one frame after Host.Back.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return down && key == KeyCode.Escape; }
	}

	public static class JsonUtility
	{
		static JsonSerializerOptions flat = new JsonSerializerOptions { IncludeFields = true }, pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
		/// <summary>
		/// Writes public fields and public properties, so private SerializeField fields are left
		/// out, unlike Unity's JsonUtility.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint = false) { return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : flat); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, flat); }
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public abstract class PropertyAttribute : Attribute { }
	public sealed class SerializeField : Attribute { }
	public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height = 8) { } }
	public class TextAreaAttribute : PropertyAttribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type[] types;
		public RequireComponent(params Type[] requiredComponents) { types = requiredComponents; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	// Real HTTP GET in the background; header names upper-cased as the legacy WWW gives them.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		volatile bool done;
		public string error;
		public byte[] bytes;
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
		public WWW(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					var r = await http.GetAsync(url);
					foreach (var h in r.Headers.NonValidated.Concat(r.Content.Headers.NonValidated)) responseHeaders[h.Key.ToUpperInvariant()] = h.Value.ToString();
					bytes = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { error = e.Message; }
				done = true;
			});
		}
		public bool isDone { get { return done; } }
		/// <summary>
		/// Stays 0 until the request ends, unlike Unity, which reports download progress in
		/// between.
		/// </summary>
		public float progress { get { return done ? 1 : 0; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public override bool keepWaiting { get { return !done; } }
		public void Dispose() { }
	}

	public class Sprite : Object { }
	public class Material : Object { }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var o = (T)Activator.CreateInstance(typeof(T), true);
			Host.Msg(o, "Awake");
			Host.Msg(o, "OnEnable");
			return o;
		}
	}

	public static class Social
	{
		public static Dictionary<string, double> reported = new Dictionary<string, double>();
		public static ISocialPlatform Active { get; set; } = new Platform();
		public static ILocalUser localUser { get { return Active.localUser; } }
		class Platform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public void Authenticate(ILocalUser user, Action<bool> callback) { if (callback != null) callback(true); }
			public void ReportProgress(string achievementID, double progress, Action<bool> callback)
			{
				reported[achievementID] = progress;
				if (callback != null) callback(true);
			}
		}
	}
}
