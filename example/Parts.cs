using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>Building blocks for the scenes: objects, blank placeholder art, buttons.</summary>
	public static class Parts
	{
		public static readonly Material Blank = new Material("blank");

		public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x, y, z);
			go.SetActive(active);
			return go;
		}

		/// <summary>An object holding a blank renderer.</summary>
		public static GameObject Shown(string name, GameObject parent, float x = 0, float y = 0, float z = 0, bool active = true)
		{
			GameObject go = Obj(name, parent, x, y, z, active);
			go.AddComponent<MeshRenderer>().sharedMaterial = Blank;
			return go;
		}

		public static GameObject Sound(string name, GameObject parent, bool active = true, float seconds = 0.5f, bool loop = false)
		{
			GameObject go = Obj(name, parent, active: active);
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = Clip(name, seconds);
			source.loop = loop;
			return go;
		}

		public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

		/// <summary>A short animation clip that ends at this local position or these euler angles.</summary>
		public static AnimationClip Pose(Vector3? position, Vector3? angles) =>
			new AnimationClip { length = 0.1f, localPosition = position, localEulerAngles = angles };

		/// <summary>A small quad, the placeholder mesh of a cell's state mask.</summary>
		public static Mesh Quad()
		{
			var mesh = new Mesh();
			mesh.vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f) };
			mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			return mesh;
		}

		public static Button Button(string name, GameObject parent, Action onClick, bool active = true)
		{
			GameObject go = Obj(name, parent, active: active);
			Button button = go.AddComponent<Button>();
			button.onClick.AddListener(() => onClick());
			return button;
		}

		public static Text Label(string name, GameObject parent) => Obj(name, parent).AddComponent<Text>();

		/// <summary>A prefab: kept outside the scene, only cloned by Instantiate.</summary>
		public static GameObject Prefab(string name, Action<GameObject> fill = null)
		{
			GameObject go = Shown(name, null);
			fill?.Invoke(go);
			return Engine.MakePrefab(go);
		}
	}
}
