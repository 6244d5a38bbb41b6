/*
 * Drives the game headlessly through Engine. The constructor fixes the culture, random seed and
 * frame step, registers the splash, main, blank and level scenes, loads "splash" and steps one
 * frame. Do parses one input word (wait, click, drag, tap or a '+'-joined key chord), steps the
 * engine and returns Screen. Screen is a one-line text report of the scene, menu, player, camera
 * and visible panels, read through the AllScripts hub. TextMap's grid follows it once
 * LevelBuilder.Current is set. Settings.Apply receives the constructor's name=value pairs when
 * MainScene.Build makes the "main" scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>Sets simulation inspector fields from "name=value" pairs.</summary>
	public static class Settings
	{
		/// <summary>
		/// Each key must be the exact name of a public instance field of simulation. Its value goes
		/// through Convert.ChangeType with the invariant culture, so a float field given "0.5"
		/// reads the dot as a decimal point on any machine. A null dictionary leaves every field as
		/// Simulation set it.
		/// </summary>
		public static void Apply(simulation sim, IDictionary<string, string> settings)
		{
			if (settings == null) return;
			foreach (var pair in settings)
			{
				FieldInfo field = typeof(simulation).GetField(pair.Key);
				field.SetValue(sim, Convert.ChangeType(pair.Value, field.FieldType, CultureInfo.InvariantCulture));
			}
		}
	}

	/// <summary>
	/// The engine host's part: registers the scenes, starts at "splash", runs the frames at a fixed
	/// step with a fixed random seed, turns input words into keys and clicks, and reads the screen.
	/// </summary>
	public sealed class Host
	{
		public const float Step = 1f / 60f;
		public const int Seed = 7;

		/// <summary>
		/// The settings dictionary is captured by the "main" scene lambda, so it is applied
		/// whenever that scene is built, not once here.
		/// </summary>
		public Host(string prefsPath, IDictionary<string, string> settings = null)
		{
			// With the current culture invariant, number formatting and parsing throughout the run
			// do not depend on the machine's locale, in addition to the explicit InvariantCulture
			// arguments below.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Engine.Reset();
			PlayerPrefs.path = prefsPath;
			// A fixed seed makes UnityEngine.Random give the same sequence on every run, so the
			// random values the game draws repeat from run to run.
			UnityEngine.Random.InitState(Seed);
			// As the project's script execution order: the interface first, then the hub that
			// loads the saved progress, then the map manager that draws it.
			Engine.SetExecutionOrder(typeof(interfaceManager), -3);
			Engine.SetExecutionOrder(typeof(allscripts), -2);
			Engine.SetExecutionOrder(typeof(mapManager), -1);
			Engine.RegisterScene("splash", MainScene.Splash);
			Engine.RegisterScene("main", () => MainScene.Build(settings));
			Engine.RegisterScene("blank", MainScene.Blank);
			Levels.Register();
			UnityEngine.SceneManagement.SceneManager.LoadScene("splash");
			Engine.Step(Step);
		}

		/// <summary>
		/// Null until the "main" scene has made the AllScripts object; Screen uses that null to
		/// tell the splash from the game.
		/// </summary>
		public allscripts AS => GameObject.Find("AllScripts")?.GetComponent<allscripts>();

		public void Run(float seconds)
		{
			// Frames are whole: seconds are divided by the 1/60 step and rounded. Run(1) steps 60
			// frames, Run(0.5) steps 30, and Run(0.005) steps none because 0.3 rounds to 0.
			for (int i = 0; i < Math.Round(seconds / Step); i++) Engine.Step(Step);
		}

		/// <summary>Plays one input word and returns what the screen then shows.</summary>
		public string Do(string word)
		{
			// The word splits at its first colon into verb and argument. "wait:2.5" gives verb
			// "wait" and argument "2.5"; "Space" has no colon, so the whole word is the verb and
			// the argument is empty.
			int colon = word.IndexOf(':');
			string verb = colon < 0 ? word : word.Substring(0, colon);
			string arg = colon < 0 ? "" : word.Substring(colon + 1);
			switch (verb)
			{
				case "wait":
					Run(float.Parse(arg, CultureInfo.InvariantCulture));
					break;
				case "click":
				{
					// The name is looked up with GameObject.Find, and the Button may sit on that
					// object or on any child. When Engine.ClickButton reports failure, the message
					// says whether no Button was found or one was found but not clicked, followed
					// by the current screen. On success a full second is run before the report.
					Button button = GameObject.Find(arg)?.GetComponentInChildren<Button>();
					if (!Engine.ClickButton(button)) return (button == null ? "no button: " : "button not enabled: ") + arg + "\n" + Screen();
					Run(1);
					break;
				}
				case "drag":
				{
					// drag:Name=V moves the slider on Name to V, as the drag does, before OnDrag.
					string[] to = arg.Split('=', 2);
					GameObject go = GameObject.Find(to[0]);
					if (go == null) return "nothing to drag: " + to[0] + "\n" + Screen();
					// Splitting with a limit of two keeps any later '=' inside the value. Without
					// "=V", or when the object has no Slider, only OnDrag is sent. Only one frame
					// is stepped afterwards, unlike click, tap and keys.
					if (to.Length > 1 && go.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(to[1], CultureInfo.InvariantCulture);
					go.SendMessage("OnDrag");
					Engine.Step(Step);
					break;
				}
				case "tap":
				{
					string[] xz = arg.Split(',');
					// The argument is two comma-separated numbers, parsed with the invariant
					// culture and passed as the first two coordinates of the click point; the
					// third coordinate is zero.
					Engine.Click(new Vector3(float.Parse(xz[0], CultureInfo.InvariantCulture), float.Parse(xz[1], CultureInfo.InvariantCulture), 0));
					Run(1);
					break;
				}
				default:
				{
					// Any other verb lands here, and the whole word, colon included, is read as a
					// key chord: "LeftShift+Space" gives two KeyCodes. A part that does not parse,
					// or that parses to KeyCode.None, rejects the whole word before any key is
					// pressed.
					string[] keys = word.Split('+');
					var codes = new KeyCode[keys.Length];
					for (int i = 0; i < keys.Length; i++)
						if (!Enum.TryParse(keys[i], out codes[i]) || codes[i] == KeyCode.None) return "unknown input: " + word + "\n" + Screen();
					// All keys go down in the same frame, are held for one step and come up
					// together; then one second is run.
					foreach (KeyCode k in codes) Engine.Press(k);
					Engine.Step(Step);
					foreach (KeyCode k in codes) Engine.Release(k);
					Run(1);
					break;
				}
			}
			return Screen();
		}

		static bool On(GameObject go) => go != null && go.activeInHierarchy;

		/// <summary>One line of what the screen shows, and in a level the text map.</summary>
		public string Screen()
		{
			allscripts hub = AS;
			// Before the main scene exists there is no hub, so only the scene name and whether
			// IntroSlide is active are reported.
			if (hub == null) return "[" + Engine.sceneName + "] " + (On(GameObject.Find("IntroSlide")) ? "intro slide" : "splash");
			simulation sim = hub.sim;
			interfaceManager ui = hub.InterfaceHub;
			mapManager mm = hub.MapMan;
			var line = new StringBuilder("[" + Engine.sceneName + "]");
			var showing = new List<string>();
			if (On(ui.MainMenu))
			{
				showing.Add("menu");
				GameObject[] locks = { ui.Mbutton1Lock, ui.Mbutton2Lock, ui.Mbutton3Lock, ui.Mbutton4Lock, ui.Mbutton5Lock, ui.Mbutton6Lock, ui.Mbutton7Lock, ui.Mbutton8Lock };
				GameObject[] stars = { mm.m1s1, mm.m1s2, mm.m1s3, mm.m2s1, mm.m2s2, mm.m2s3, mm.m3s1, mm.m3s2, mm.m3s3, mm.m4s1, mm.m4s2, mm.m4s3,
					mm.m5s1, mm.m5s2, mm.m5s3, mm.m6s1, mm.m6s2, mm.m6s3 };
				line.Append(" maps:");
				// Each of the eight map buttons prints its number, then "-locked" if its lock is
				// active; otherwise maps 1 to 6 print a star count, so map 2 unlocked with two
				// star objects active prints " 2*2". The i < 6 guard keeps maps 7 and 8 out of the
				// eighteen-entry star array, so when unlocked they print the bare number.
				for (int i = 0; i < 8; i++)
				{
					int n = 0;
					for (int s = 0; i < 6 && s < 3; s++) if (stars[i * 3 + s].activeSelf) n++;
					line.Append(" " + (i + 1) + (locks[i].activeSelf ? "-locked" : i < 6 ? "*" + n : ""));
				}
				line.Append(" | best " + Num(mm.m1HS) + "/" + Num(mm.m2HS) + "/" + Num(mm.m3HS) + "/" + Num(mm.m4HS) + "/" + Num(mm.m5HS) + "/" + Num(mm.m6HS) + " total " + Num(mm.mScores));
			}
			if (sim.map != null)
			{
				Vector3 p = sim.playerObject.transform.position;
				// Cells are one unit apart, so rounding x and z gives the nearest cell, the same
				// coordinates TextMap uses for '@'.
				line.Append(" cell " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.z) + " facing " + sim.charDir + " look " + sim.lookDir);
				line.Append(" | health " + Num(sim.pHealth) + " energy " + Num(sim.pEnergy) + " coal " + Num(sim.pCoal) + " points " + Num(sim.points) + " torches " + sim.torchesLit);
				line.Append(" keys " + Keys(hub.KeyHandler) + " | steps " + sim.stepsTaken + " actions " + Num(sim.actions));
				cameraControl cam = hub.camD;
				line.Append(" | camera " + Mathf.RoundToInt(cam.pivot.transform.localEulerAngles.y) + (cam.topCam ? " top" : "")
					+ (UnityEngine.Camera.main != null && UnityEngine.Camera.main.orthographic ? " ortho" : ""));
			}
			(GameObject go, string label)[] panels =
			{
				(ui.Help, "help"), (ui.Info, "info"), (ui.Loading, "loading"), (ui.pauseMenu, "pause"), (ui.exitMess, "exit message"),
				(ui.lstars, "stars " + (On(ui.ls1) ? 1 : 0) + (On(ui.ls2) ? 1 : 0) + (On(ui.ls3) ? 1 : 0)),
				(ui.unlockIcon, "unlock prompt"), (ui.smashIcon, "smash prompt"), (ui.flameIcon, "flame prompt"),
			};
			// A panel is listed only if it and all its parents are active. The stars label encodes
			// which of the three stars are on: "stars 110" means the first two.
			foreach (var (go, label) in panels) if (On(go)) showing.Add(label);
			map level = sim.MapS;
			if (level != null && sim.map != null)
			{
				(GameObject go, string label)[] levelPanels =
				{
					(level.introPanel, "intro"), (level.objPanel, "objectives"), (level.failPanel, "fail"), (level.failObjPanel, "objective failed"),
					(level.winPanel, "win " + (level.wscore != null ? level.wscore.text : "")),
				};
				foreach (var (go, label) in levelPanels) if (On(go)) showing.Add(label);
				// Tutorial panels are looked up by the names LevelBuilder.Panels gives them, Tut1
				// to Tut4.
				for (int i = 1; i <= 4; i++) if (On(GameObject.Find("Tut" + i))) showing.Add("tutorial " + i);
			}
			if (hub.Lsounds.menuMusic.GetComponent<AudioSource>().isPlaying) showing.Add("music");
			AudioSource zoom = hub.Lsounds.zoomClkSndObj.GetComponent<AudioSource>();
			// Zoom clicks are listed only while the main menu is up, and only once the sound has
			// played at least once.
			if (On(ui.MainMenu) && zoom.timesPlayed > 0) showing.Add("zoom clicks " + zoom.timesPlayed);
			line.Append(" | showing: " + string.Join(", ", showing));
			if (sim.map != null && LevelBuilder.Current != null) line.Append("\n" + TextMap(sim));
			return line.ToString();
		}

		/// <summary>
		/// Rounds to two decimals and prints with a dot and no trailing zeros: 3.14159 prints
		/// "3.14" and 5 prints "5".
		/// </summary>
		static string Num(float f) => Math.Round(f, 2).ToString(CultureInfo.InvariantCulture);

		static string Keys(keyManager k)
		{
			bool[] has = { k.hasKey1, k.hasKey2, k.hasKey3, k.hasKey4, k.hasKey5, k.hasKey6, k.hasKey7, k.hasKey8, k.hasKey9 };
			var held = new List<string>();
			for (int i = 0; i < 9; i++) if (has[i]) held.Add((i + 1).ToString());
			// hasNumb comes first, then the numbers of the key types held, in brackets. A hasNumb
			// of 2 with keys 1 and 3 gives "2[1,3]"; with no key held the brackets are left out.
			return k.hasNumb + (held.Count > 0 ? "[" + string.Join(",", held) + "]" : "");
		}

		/// <summary>Two letters a cell: what stands there, then the cell's state (README legend).</summary>
		public static string TextMap(simulation sim)
		{
			LevelBuilder lv = LevelBuilder.Current;
			// Maps each rounded (x, z) cell to one letter. Put scans every live component of one
			// type, and a later Put overwrites an earlier letter at the same cell. The call order
			// below is therefore the priority order, with enemies over traps and the player last
			// over everything. A blank returned by a letter function writes nothing and keeps any
			// earlier letter.
			var things = new Dictionary<(int, int), char>();
			void Put<T>(Func<T, char> letter) where T : Component
			{
				foreach (T t in UnityEngine.Object.FindObjectsOfType<T>())
				{
					var at = (Mathf.RoundToInt(t.transform.position.x), Mathf.RoundToInt(t.transform.position.z));
					char c = letter(t);
					if (c != ' ') things[at] = c;
				}
			}
			Put<mover>(t => 'm');
			Put<cellvar>(t => 'v');
			Put<blinkAway>(t => 'b');
			Put<hidDoor>(t => 'H');
			Put<loot>(t => 'L');
			Put<KeyPickup>(t => 'K');
			Put<spikes>(t => t.cycleState == 1 ? '!' : '^');
			Put<SawTrap>(t => t.turnedon ? '%' : 'S');
			Put<saw_oldbackup>(t => t.turnedon ? '%' : 'O');
			Put<cobweb>(t => t.myWeb.activeSelf ? 'w' : ' ');
			Put<barrel>(t => t.broken ? ' ' : 'B');
			Put<BreakableWall>(t => t.broken ? ' ' : 'X');
			Put<chest>(t => t.open ? 'c' : 'C');
			Put<DoorScript>(t => t.open ? '/' : 'D');
			Put<coalTorch>(t => t.isLit || t.litGeo.activeSelf ? '*' : 'T');
			Put<torch>(t => t.isLit || t.litGeo.activeSelf ? '*' : 'W');
			// This pass visits every Transform in the scene and picks out three marker names.
			// Objects below y = -1 are skipped, and every other Transform yields a blank, which
			// writes nothing.
			Put<Transform>(t => t.position.y < -1 ? ' ' : t.name == "ExitMarker" ? 'E' : t.name == "Trigger" ? 't' : t.name == "ExitDoorClosed" ? 'd' : ' ');
			Put<ghost>(t => 'G');
			Put<zombie>(t => 'Z');
			Put<spider>(t => 's');
			Vector3 p = sim.playerObject.transform.position;
			things[(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.z))] = '@';
			var map = new StringBuilder();
			// Rows print from the highest z down, so the text reads as the layout did. Each row
			// starts with its z padded to two characters, and no newline follows the last row.
			for (int z = lv.height - 1; z >= 0; z--)
			{
				map.Append(z.ToString().PadLeft(2) + " ");
				for (int x = 0; x < lv.width; x++)
				{
					// Cells are found by the name LevelBuilder.Cell gives them, "3x_y1" for x 3, z
					// 1. A grid position without a cell prints two spaces.
					GameObject cellObject = GameObject.Find(x + "x_y" + z);
					GridCell cell = cellObject == null ? null : cellObject.GetComponent<GridCell>();
					if (cell == null) { map.Append("  "); continue; }
					// With nothing standing on it, a cell shows '#' if it is a wall and '.'
					// otherwise.
					char what = things.TryGetValue((x, z), out char c) ? c : cell.isWall ? '#' : '.';
					// The state prints as one character: -2 as '~', -1 as '?', 0 to 9 as the
					// digit. Any value whose text is longer, such as 10 or -3, prints as '='.
					string state = cell.cellState == -2 ? "~" : cell.cellState == -1 ? "?" : cell.cellState.ToString();
					map.Append(what).Append(state.Length == 1 ? state : "=");
				}
				if (z > 0) map.Append('\n');
			}
			return map.ToString();
		}
	}
}
