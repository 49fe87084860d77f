// Stand-in for part of the Unity engine: time, input, screen and GUI, cameras, sound, animation, effects and art placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> held = new HashSet<string>();
		static HashSet<string> heldBefore = new HashSet<string>();
		static HashSet<string> down = new HashSet<string>();
		static string[] joysticks = new string[0];

		public static Vector3 mousePosition { get; set; }

		// Host side: the keyboard, mouse and pad of the stand-in.
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		public static void SetButton(string buttonName, bool isHeld)
		{
			if (isHeld)
			{
				held.Add(buttonName);
			}
			else
			{
				held.Remove(buttonName);
			}
		}

		public static void SetMouseButton(int button, bool isHeld)
		{
			SetButton("mouse " + button, isHeld);
		}

		public static void SetJoystickNames(params string[] names)
		{
			joysticks = names;
		}

		internal static void Reset()
		{
			axes.Clear();
			held.Clear();
			heldBefore.Clear();
			down.Clear();
			joysticks = new string[0];
			mousePosition = Vector3.zero;
		}

		// A button is down in the first frame it is held.
		internal static void NextFrame()
		{
			down = new HashSet<string>(held);
			down.ExceptWith(heldBefore);
			heldBefore = new HashSet<string>(held);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetButton(string buttonName)
		{
			return held.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return down.Contains(buttonName);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down.Contains("mouse " + button);
		}

		public static string[] GetJoystickNames()
		{
			return joysticks;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static bool lockCursor { get; set; }
	}

	public static class GUI
	{
		public static Color color = new Color(1f, 1f, 1f, 1f);
		// Host side: what the last OnGUI pass drew, the screen, each in the colour it was drawn with.
		public static readonly List<(Rect rect, Texture texture, string text, Color color)> drawn = new List<(Rect rect, Texture texture, string text, Color color)>();

		public static void DrawTexture(Rect position, Texture image)
		{
			drawn.Add((position, image, null, color));
		}

		public static void Label(Rect position, string text)
		{
			drawn.Add((position, null, text, color));
		}
	}

	public class GUISkin : Object
	{
	}

	// Art is a blank placeholder that the host makes.
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	// Plays for its duration of real time.
	public class MovieTexture : Texture
	{
		public float duration;
		double started = double.NegativeInfinity;

		public MovieTexture(float duration)
		{
			this.duration = duration;
		}

		public bool isPlaying
		{
			get { return Engine.realTime - started < duration; }
		}

		public void Play()
		{
			started = Engine.realTime;
		}
	}

	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(string name)
		{
			this.name = name;
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Light : Behaviour
	{
	}

	public class AudioListener : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		internal float fieldOfView = 60f;

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam && cam.enabled)
					{
						return cam;
					}
				}
				return null;
			}
		}

		float Tan()
		{
			return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
		}

		float Aspect()
		{
			return (float)Screen.width / Screen.height;
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 local = new Vector3((position.x * 2f - 1f) * Tan() * Aspect(), (position.y * 2f - 1f) * Tan(), 1f);
			return new Ray(transform.position, transform.rotation * local);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
		}

		// Pixels from the bottom left; z is the depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = (local.x / (local.z * Tan() * Aspect()) + 1f) / 2f * Screen.width;
			float y = (local.y / (local.z * Tan()) + 1f) / 2f * Screen.height;
			return new Vector3(x, y, local.z);
		}
	}

	// Has a length, as a clip made by the host.
	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	// Plays in real time; keeps the clips it started.
	public class AudioSource : Behaviour
	{
		AudioClip current;

		// Giving a playing source another clip stops it.
		public AudioClip clip
		{
			get { return current; }
			set
			{
				if (value != current)
				{
					playing = null;
				}
				current = value;
			}
		}

		// Host side: every clip started here, the speaker, and the volume of each.
		public List<AudioClip> played = new List<AudioClip>();
		public List<float> volumes = new List<float>();
		internal bool awoken;
		AudioClip playing;
		double started;

		public bool isPlaying
		{
			get { return playing != null && Engine.realTime - started < playing.length; }
		}

		public void Play()
		{
			playing = clip;
			started = Engine.realTime;
			if (clip != null)
			{
				played.Add(clip);
				volumes.Add(1f);
			}
		}

		public void Stop()
		{
			playing = null;
		}

		public void Pause()
		{
			playing = null;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null)
			{
				played.Add(clip);
				volumes.Add(volumeScale);
			}
		}
	}

	// Holds its parameters; curves that clips would drive are set by the host.
	public class Animator : Behaviour
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<int, float> layers = new Dictionary<int, float>();

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			layers[layerIndex] = weight;
		}
	}

	public class AnimationState
	{
		public int layer;
		internal List<Transform> mixing = new List<Transform>();

		public void AddMixingTransform(Transform mix)
		{
			mixing.Add(mix);
		}
	}

	// The legacy animation component: a clip played or faded to replaces the one on its layer.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		List<string> playing = new List<string>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					state = new AnimationState();
					states[name] = state;
				}
				return state;
			}
		}

		public void Play(string animation)
		{
			int layer = this[animation].layer;
			playing.RemoveAll(name => this[name].layer == layer);
			playing.Add(animation);
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public bool IsPlaying(string name)
		{
			return playing.Contains(name);
		}
	}

	// Plays for its duration, or for good when it loops; particles live startLifetime seconds of
	// scaled time after they are emitted or the system stops.
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		// Host side: the values the level sets on the system.
		public float duration = 5f;
		public bool loop = true;
		internal float startLifetime = 1f;
		internal bool playing;
		internal bool awoken;
		double playedAt;
		double aliveUntil = double.NegativeInfinity;

		public bool isPlaying
		{
			get { return playing && (loop || Engine.time - playedAt < duration); }
		}

		public void Play()
		{
			playing = true;
			playedAt = Engine.time;
		}

		public void Stop()
		{
			if (isPlaying)
			{
				aliveUntil = Engine.time + startLifetime;
			}
			playing = false;
		}

		public void Emit(int count)
		{
			aliveUntil = Math.Max(aliveUntil, Engine.time + startLifetime);
		}

		public bool IsAlive()
		{
			return isPlaying || Engine.time < aliveUntil || (playing && Engine.time < playedAt + duration + startLifetime);
		}
	}

	public static class Application
	{
		// Host side: the scene that LoadLevel asked for; there are no scenes to load.
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}
}
