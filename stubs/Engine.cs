// Stand-in for the Unity engine (not Unity's code): the host's side of it. A host registers
// scene builders by name, loads the first scene, feeds keys and clicks, and steps frames; each
// frame runs Start, Update, coroutines, animations and LateUpdate in script order, then Destroy
// and scene loads take effect, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal const int Kept = -1;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Animation> animations = new List<Animation>();
		static readonly List<string> loadQueue = new List<string>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<MonoBehaviour> built;
		static bool sorted = true;
		static long serials;
		static int sceneId;
		static double levelLoadTime;

		internal static long frame { get; private set; }
		internal static double clock { get; private set; }
		public static string sceneName { get; private set; } = "";

		/// <summary>Clears every object, scene, setting and input, for a fresh start.</summary>
		public static void Reset()
		{
			objects.Clear(); behaviours.Clear(); colliders.Clear(); routines.Clear();
			destroyQueue.Clear(); animations.Clear(); loadQueue.Clear(); scenes.Clear(); executionOrder.Clear();
			built = null; frame = 0; clock = 0; levelLoadTime = 0; sceneName = ""; sceneId = 0;
			Time.deltaTime = 0; Input.held.Clear(); Input.down.Clear(); Input.mouseDown = false;
			AudioListener.pause = false;
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>Script execution order, as a project's settings give it: lower runs first.</summary>
		public static void SetExecutionOrder(Type script, int order) => executionOrder[script] = order;

		/// <summary>Keeps an object outside the scene, as a prefab asset: never found, never called.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.prefab = true;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour mb) { behaviours.Remove(mb); built?.Remove(mb); }
				if (c is Collider col) colliders.Remove(col);
			}
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
			return go;
		}

		public static void Press(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }
		public static void Release(KeyCode key) => Input.held.Remove(key);

		public static void Click(Vector3 screenPosition) { Input.mouse = screenPosition; Input.mouseDown = true; }

		/// <summary>Clicks a UI button: its listeners run only while it is enabled and active.</summary>
		public static bool ClickButton(UI.Button button)
		{
			if (button == null || !button.enabled || !button.gameObject.activeInHierarchy) return false;
			button.onClick.Invoke();
			return true;
		}

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Step(float dt)
		{
			Time.deltaTime = dt;
			Time.time = (float)clock;
			Time.timeSinceLevelLoad = (float)Math.Max(0, clock - levelLoadTime);
			foreach (MonoBehaviour mb in Ordered())
				if (!mb.started && Live(mb))
				{
					mb.started = true;
					object result = Call(mb, "Start");
					if (result is IEnumerator e) StartRoutine(mb, e);
				}
			foreach (MonoBehaviour mb in Ordered())
				if (mb.started && Live(mb)) Call(mb, "Update");
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (frame >= co.resumeFrame && clock + 1e-6 >= co.resumeAt && (co.waitingOn == null || co.waitingOn.done))
					Advance(co);
			}
			routines.RemoveAll(c => c.done);
			foreach (Animation a in animations.ToArray())
				if (a.Sample()) animations.Remove(a);
			foreach (MonoBehaviour mb in Ordered())
				if (mb.started && Live(mb)) Call(mb, "LateUpdate");
			FlushDestroys();
			while (loadQueue.Count > 0)
			{
				string next = loadQueue[0];
				loadQueue.RemoveAt(0);
				Load(next);
			}
			Input.down.Clear();
			Input.mouseDown = false;
			frame++;
			clock = frame * (double)dt;
		}

		internal static void QueueLoad(string name) => loadQueue.Add(name);

		static void Load(string name)
		{
			if (name == null || !scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.scene != Kept && go.transform.parent == null) Remove(go);
			routines.RemoveAll(c => c.owner.destroyed);
			sceneId++;
			sceneName = name;
			levelLoadTime = clock;
			built = new List<MonoBehaviour>();
			try { build(); }
			catch (Exception ex) { Debug.LogException(ex); }
			List<MonoBehaviour> wake = built;
			built = null;
			wake.Sort(Compare);
			foreach (MonoBehaviour mb in wake) Wake(mb);
		}

		internal static void Register(GameObject go)
		{
			go.serial = ++serials;
			go.scene = sceneId;
			objects.Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			if (c is Collider col) colliders.Add(col);
			if (!(c is MonoBehaviour mb)) return;
			mb.serial = ++serials;
			executionOrder.TryGetValue(mb.GetType(), out mb.order);
			behaviours.Add(mb);
			sorted = false;
			if (built != null) built.Add(mb);
			else Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || mb.gameObject.prefab || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		// Wakes the scripts of an object tree that has just become active.
		internal static void AwakeTree(GameObject root)
		{
			if (built != null || root.prefab) return;
			var list = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
				if (!mb.awoken) list.Add(mb);
			list.Sort(Compare);
			foreach (MonoBehaviour mb in list) Wake(mb);
		}

		static bool Live(MonoBehaviour mb) => mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

		static int Compare(MonoBehaviour a, MonoBehaviour b) => a.order != b.order ? a.order.CompareTo(b.order) : a.serial.CompareTo(b.serial);

		static MonoBehaviour[] Ordered()
		{
			if (!sorted) { behaviours.Sort(Compare); sorted = true; }
			return behaviours.ToArray();
		}

		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			methods[(type, name)] = m;
			return m;
		}

		// Calls a script's method by name, public or not; an exception is logged and play goes on.
		static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(mb, null); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			return null;
		}

		internal static void Message(MonoBehaviour mb, string name)
		{
			object result = Call(mb, name);
			if (result is IEnumerator e) StartRoutine(mb, e);
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			routines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); more = false; }
			if (!more) { co.done = true; return; }
			object wait = co.routine.Current;
			co.resumeFrame = frame + 1;
			co.resumeAt = clock + (wait is WaitForSeconds w ? w.seconds : 0);
			co.waitingOn = wait as Coroutine;
		}

		static void FlushDestroys()
		{
			Object[] queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in queue)
			{
				if (o.destroyed) continue;
				if (o is GameObject go) Remove(go);
				else if (o is Component c && !(c is Transform))
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
					if (c is MonoBehaviour mb) behaviours.Remove(mb);
					if (c is Collider col) colliders.Remove(col);
				}
			}
		}

		static void Remove(GameObject go)
		{
			go.transform.parentTransform?.children.Remove(go.transform);
			go.transform.parentTransform = null;
			Kill(go);
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb) behaviours.Remove(mb);
				if (c is Collider col) colliders.Remove(col);
			}
			foreach (Transform child in go.transform.children) Kill(child.gameObject);
		}

		// Instantiate: clones the whole hierarchy with its components and their field values; a
		// reference into the original hierarchy points into the clone.
		internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			var made = new List<Component>();
			GameObject copy = CloneTree(source, null, map, made);
			copy.name = source.name + "(Clone)";
			foreach (Component c in made) Remap(c, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			var wake = new List<MonoBehaviour>();
			foreach (Component c in made)
				if (c is MonoBehaviour mb) wake.Add(mb);
			wake.Sort(Compare);
			if (built != null) built.AddRange(wake);
			else foreach (MonoBehaviour mb in wake) Wake(mb);
			return (T)map[original];
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			var copy = new GameObject(source.name) { tag = source.tag };
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var clone = (Component)memberwise.Invoke(c, null);
				clone.owner = copy;
				if (clone is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
				copy.components.Add(clone);
				map[c] = clone;
				made.Add(clone);
			}
			foreach (Transform child in source.transform.children.ToArray())
				CloneTree(child.gameObject, copy.transform, map, made);
			return copy;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
						f.SetValue(c, mapped);
			if (c is Collider col) colliders.Add(col);
			if (c is MonoBehaviour mb)
			{
				mb.serial = ++serials;
				behaviours.Add(mb);
				sorted = false;
			}
		}
	}
}
