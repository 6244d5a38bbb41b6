// Stand-in for the Unity engine (not Unity's code): time, input, preferences, logging, physics
// raycasts and meshes do their real work, and an animation brings its object to the pose its
// clip ends in; drawing, sound, particles and light only hold the values the scripts set, since
// nothing is drawn or played here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public enum KeyCode
	{
		None, Return, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, D, E, H, K, L, M, O, P, T, U, V, X, UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static bool mouseDown;
		internal static Vector3 mouse;

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static Vector3 mousePosition => mouse;
	}

	public static class Application
	{
		public static bool isPlaying => true;
		public static void LoadLevel(string name) => Engine.QueueLoad(name);
	}

	/// <summary>Kept in a file, so progress survives a restart of the program.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		/// <summary>The file the preferences live in; the host sets it before the first read.</summary>
		public static string path { set { file = value; values = null; } }

		static Dictionary<string, string> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (file != null && File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			return values;
		}

		static void Set(string key, string value)
		{
			Values()[key] = value;
			if (file == null) return;
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(dir);
			var lines = new List<string>();
			foreach (var pair in values) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(file, lines);
		}

		static string Get(string key, char kind)
		{
			return Values().TryGetValue(key, out string v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null;
		}

		public static void SetInt(string key, int value) => Set(key, "i " + value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, "f " + value.ToString("R", CultureInfo.InvariantCulture));
		public static int GetInt(string key) => int.TryParse(Get(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;
		public static float GetFloat(string key) => float.TryParse(Get(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;
	}

	public static class Debug
	{
		static readonly HashSet<string> shown = new HashSet<string>();

		internal static void Log(object message) => Console.Error.WriteLine(message);
		internal static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

		// Like a console with Collapse on: the same error is shown once.
		internal static void LogException(Exception ex)
		{
			string where = ex.StackTrace == null ? "" : ex.StackTrace.Split('\n')[0].Trim();
			string text = ex.GetType().Name + ": " + ex.Message + " " + where;
			if (shown.Add(text)) Console.Error.WriteLine(text);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider == null ? null : collider.transform;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);

		// The nearest enabled box of an active object along the ray; a box holding the origin
		// isn't hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in Engine.colliders)
			{
				if (!(c is BoxCollider box) || !c.enabled || c.destroyed || !c.gameObject.activeInHierarchy) continue;
				Vector3 mid = c.transform.TransformPoint(box.center);
				Vector3 s = Vector3.Scale(c.transform.lossyScale, box.size);
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
					float v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
					float m = axis == 0 ? mid.x : axis == 1 ? mid.y : mid.z;
					float h = Math.Abs(axis == 0 ? s.x : axis == 1 ? s.y : s.z) / 2;
					if (Math.Abs(v) < 1e-9f) { miss = o < m - h || o > m + h; continue; }
					float t1 = (m - h - o) / v, t2 = (m + h - o) / v;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (miss || near > far || near < 0 || near > best) continue;
				best = near;
				hitInfo = new RaycastHit { collider = c };
			}
			return hitInfo.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;

		/// <summary>The active camera tagged "MainCamera".</summary>
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		// A plain top-down view: screen x and y are world x and z.
		public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, 100f, position.y), Vector3.down);
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Material(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		int[] tris = new int[0];

		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
		public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
		public int vertexCount => verts.Length;

		/// <summary>Merges the parts into this mesh, each moved by its matrix.</summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			var v = new List<Vector3>();
			var t = new List<int>();
			foreach (CombineInstance part in combine)
			{
				if (part.mesh == null) continue;
				int offset = v.Count;
				foreach (Vector3 p in part.mesh.verts) v.Add(part.transform.MultiplyPoint3x4(p));
				foreach (int i in part.mesh.tris) t.Add(i + offset);
			}
			verts = v.ToArray();
			tris = t.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	/// <summary>A clip held as the pose it ends in (the local position and euler angles it sets) and its length.</summary>
	public class AnimationClip : Object
	{
		public float length;
		public Vector3? localPosition;
		public Vector3? localEulerAngles;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		AnimationClip playing;
		double endsAt;

		/// <summary>The clip last played and how many plays there were.</summary>
		public string lastPlayed { get; private set; }
		public int timesPlayed { get; private set; }

		public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;

		public bool Play() => Play("default");

		// A clip that was added brings the object to its pose once its length has passed, after
		// the scripts' Update (Engine.Step); one that wasn't only counts the play.
		public bool Play(string animation)
		{
			lastPlayed = animation;
			timesPlayed++;
			clips.TryGetValue(animation, out playing);
			if (playing == null) return true;
			endsAt = Time.time + playing.length;
			if (!Engine.animations.Contains(this)) Engine.animations.Add(this);
			return true;
		}

		/// <summary>Applies the pose once the clip has ended; true when nothing is left to play.</summary>
		internal bool Sample()
		{
			if (destroyed || playing == null) return true;
			if (Time.time + 1e-6 < endsAt) return false;
			if (playing.localPosition is Vector3 position) transform.localPosition = position;
			if (playing.localEulerAngles is Vector3 angles) transform.localEulerAngles = angles;
			playing = null;
			return true;
		}
	}

	public class AudioClip : Object
	{
		internal float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	/// <summary>Plays nothing; a clip counts as playing for its length.</summary>
	public class AudioSource : Behaviour
	{
		double playingUntil = double.NegativeInfinity;
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public int timesPlayed { get; private set; }

		public bool isPlaying => loop ? playingUntil > double.NegativeInfinity : Time.time < playingUntil;

		public void Play()
		{
			timesPlayed++;
			playingUntil = Time.time + (clip == null ? 0 : clip.length);
		}

		public void Stop() { playingUntil = double.NegativeInfinity; }
		public void PlayOneShot(AudioClip oneShot) { timesPlayed++; }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { timesPlayed++; }
	}

	public class ParticleSystem : Component
	{
		public int emitted { get; private set; }
		public void Emit(int count) { emitted += count; }
	}

	public enum LightShadows { None, Hard }

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.QueueLoad(sceneName);
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		internal void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; }
	}

	public class Image : Behaviour
	{
		public float fillAmount { get; set; }
	}

	public class Slider : Behaviour
	{
		public float value { get; set; }
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}
}
