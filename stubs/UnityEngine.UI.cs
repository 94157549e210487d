// Stand-in for the Unity engine (UnityEngine.UI, .Events, .EventSystems, .Audio, .SceneManagement, .SocialPlatforms, .Scripting): a plain .NET replacement that lets the game's scripts run; not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		UnityAction a;
		public void AddListener(UnityAction call) { a += call; }
		public void Invoke() { if (a != null) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		UnityAction<T0> a;
		public void AddListener(UnityAction<T0> call) { a += call; }
		public void Invoke(T0 arg0) { if (a != null) a(arg0); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		Action<float> fade;
		// Tweens color.a on Host frames; a newer fade replaces the running one.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			// Unlike Unity, which fades the CanvasRenderer alpha and leaves color as set, this
			// stub rewrites color.a.
			float from = color.a, t = 0;
			Action<float> f = null;
			f = dt =>
			{
				if (fade != f || !this) { Host.Frame -= f; return; }
				t += ignoreTimeScale ? Time.unscaledDeltaTime : dt;
				color.a = Mathf.Lerp(from, alpha, duration > 0 ? t / duration : 1);
				if (t >= duration) { Host.Frame -= f; fade = null; }
			};
			fade = f;
			Host.Frame += f;
		}
	}

	public class Image : Graphic { public Sprite sprite; }

	public class Text : Graphic { public string text = ""; }

	public class Selectable : UIBehaviour { public bool interactable = true; }

	public class Button : Selectable { public UnityEvent onClick = new UnityEvent(); }

	public class Toggle : Selectable
	{
		[SerializeField] bool v;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		public bool isOn
		{
			get { return v; }
			set { if (v == value) return; v = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft }
		public float value;
		public Direction direction;
		/// <summary>
		/// includeRectLayouts is ignored and only the field changes, while Unity can also flip the
		/// slider's layout.
		/// </summary>
		public void SetDirection(Direction direction, bool includeRectLayouts) { this.direction = direction; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		/// <summary>
		/// Does nothing here; Unity moves the mixer toward this snapshot.
		/// </summary>
		public void TransitionTo(float timeToReach) { }
	}

	public class AudioMixerGroup : Object { }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get; internal set; }
	}

	public enum LoadSceneMode { Single, Additive }

	// Scenes are build actions registered by the host; a load runs the build at the start of the next frame.
	public static class SceneManager
	{
		internal static Dictionary<string, Action> builds = new Dictionary<string, Action>();
		internal static Dictionary<string, List<GameObject>> loaded = new Dictionary<string, List<GameObject>>();
		public static void Register(string sceneName, Action build) { builds[sceneName] = build; }
		public static Scene GetSceneByName(string name) { return new Scene { name = name, isLoaded = loaded.ContainsKey(name) }; }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			Action b;
			if (!builds.TryGetValue(sceneName, out b)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded"); return null; }
			var op = new AsyncOperation();
			Host.next.Add(() =>
			{
				var old = new HashSet<GameObject>(Host.roots);
				b();
				List<GameObject> l;
				if (!loaded.TryGetValue(sceneName, out l)) loaded[sceneName] = l = new List<GameObject>();
				l.AddRange(Host.roots.Where(r => !old.Contains(r)));
				op.isDone = true;
			});
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			Host.next.Add(() =>
			{
				List<GameObject> l;
				if (loaded.TryGetValue(sceneName, out l)) foreach (var g in l) Object.Destroy(g);
				loaded.Remove(sceneName);
				op.isDone = true;
			});
			return op;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { }

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}
}

namespace UnityEngine.Scripting
{
	public class PreserveAttribute : Attribute { }
}
