using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>A player at the keyboard: starts the game from the splash and plays input words.</summary>
	public sealed class Play : IDisposable
	{
		public readonly string prefs;
		public Host host;
		public string screen;

		public Play(string prefsFile = null, params string[] settings)
		{
			prefs = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
			var set = new System.Collections.Generic.Dictionary<string, string>();
			foreach (string s in settings) set[s.Split('=')[0]] = s.Split('=')[1];
			host = new Host(prefs, set);
			host.Run(4);
		}

		public allscripts AS => host.AS;
		public simulation Sim => AS.sim;

		public string Do(params string[] words)
		{
			foreach (string w in words) screen = host.Do(w);
			return screen;
		}

		/// <summary>Opens a map from its button (unlocking it with L+digit first) and readies it.</summary>
		public void Open(int map)
		{
			if (map > 1) Do("L+Alpha" + map);
			Do("click:Mbutton" + map, "Space");
		}

		public GridCell Cell(int x, int z) => GameObject.Find(x + "x_y" + z).GetComponent<GridCell>();

		public T One<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>()[0];

		public T At<T>(int x, int z) where T : Component
		{
			foreach (T t in UnityEngine.Object.FindObjectsOfType<T>())
				if (Mathf.RoundToInt(t.transform.position.x) == x && Mathf.RoundToInt(t.transform.position.z) == z) return t;
			return null;
		}

		public (int, int) Player => (Mathf.RoundToInt(Sim.playerObject.transform.position.x), Mathf.RoundToInt(Sim.playerObject.transform.position.z));

		public bool Showing(string what) => screen.Split('\n')[0].Contains(what);

		public void Dispose() => File.Delete(prefs);
	}
}
