// Stand-in for the Unity engine (UnityEngine components: Animator, AudioSource, AudioClip, Camera, Collider, SpriteRenderer, ParticleSystem, Animation): a plain .NET replacement that lets the game's scripts run; not the real engine.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	// Keeps parameters and states; no state machine.
	public class Animator : Behaviour
	{
		Dictionary<string, object> p = new Dictionary<string, object>();
		Dictionary<int, string> states = new Dictionary<int, string>();
		public List<string> layers = new List<string> { "Base Layer" };
		public float stateLength = 1;
		public Vector3 matchTarget;
		public void SetTrigger(string name) { p[name] = true; }
		public void ResetTrigger(string name) { p[name] = false; }
		public void SetBool(string name, bool value) { p[name] = value; }
		public void SetInteger(string name, int value) { p[name] = value; }
		public void SetFloat(string name, float value) { p[name] = value; }
		T Get<T>(string name) { object v; return p.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
		public bool GetTrigger(string name) { return Get<bool>(name); }
		public bool GetBool(string name) { return Get<bool>(name); }
		public int GetInteger(string name) { return Get<int>(name); }
		public float GetFloat(string name) { return Get<float>(name); }
		public int GetLayerIndex(string layerName) { return layers.IndexOf(layerName); }
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { states[layer] = stateName; }
		public string GetCurrentState(int layer) { string s; states.TryGetValue(layer, out s); return s; }
		/// <summary>
		/// Every layer reports the fixed stateLength in this stub, whereas Unity reports the
		/// playing state's own length.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { length = stateLength }; }
		/// <summary>
		/// Always false in this stub, unlike Unity, which reports real transitions.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime) { matchTarget = matchPosition; }
	}

	public struct AnimatorStateInfo { public float length { get; internal set; } }

	public enum AvatarTarget { Root }

	public struct MatchTargetWeightMask { public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { } }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time, spatialBlend;
		public bool loop;
		public AudioMixerGroup outputAudioMixerGroup;
		public bool isPlaying { get; private set; }
		public int timeSamples { get { return clip ? (int)(time * clip.frequency) : 0; } set { if (clip) time = (float)value / clip.frequency; } }
		public void Play() { if (isPlaying) time = 0; isPlaying = clip; }
		public void Stop() { isPlaying = false; time = 0; }
		/// <summary>
		/// Plays nothing in this stub, unlike Unity, where PlayOneShot plays the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		// Audio runs in real time, not game time.
		void Update()
		{
			if (!isPlaying || !clip) return;
			time += Time.unscaledDeltaTime * Math.Abs(pitch);
			if (time < clip.length) return;
			if (loop && clip.length > 0) time %= clip.length; else Stop();
		}
		void OnDisable() { isPlaying = false; }
	}

	public sealed class AudioClip : Object
	{
		float[] d = new float[0];
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public float length { get { return (float)samples / frequency; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, d = new float[lengthSamples * channels] };
		}
		public bool SetData(float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length && d.Length > 0; i++) d[(offsetSamples * channels + i) % d.Length] = data[i];
			return true;
		}
		public bool GetData(float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length && d.Length > 0; i++) data[i] = d[(offsetSamples * channels + i) % d.Length];
			return true;
		}
	}

	public class Camera : Behaviour { public float orthographicSize = 5; }

	public class Collider : Component { public bool enabled = true; }

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>
	/// Plays nothing and always returns true in this stub, whereas Unity returns false when there
	/// is nothing to play.
	/// </summary>
	public class Animation : Behaviour { public bool Play() { return true; } }
}
