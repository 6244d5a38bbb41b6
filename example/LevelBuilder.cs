/*
 * Turns a list of text rows into a level scene. The constructor makes a Level root holding the map
 * component and its containers, then one named grid cell for every non-blank character. A second
 * pass then adds the object each character stands for. The layout is read through At, which flips
 * the rows so z grows upward. Panels are only built by Scenario<T>, which also wires the
 * scenario's tutorial panels, exit door and exit markers. The level code then adjusts built
 * objects found with Find, or adds extras such as Mover, Blink, Variant and HiddenDoor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Parts;

namespace Example
{
	/// <summary>
	/// Builds one level scene from a text layout, as the saved scene would hold it: the map object
	/// tagged "map", the cells named by grid position under the cell matrix, the containers, the
	/// panels, and the things in the level. Row 0 of the layout is the top (highest z).
	/// </summary>
	public sealed class LevelBuilder
	{
		/// <summary>
		/// Set first in the constructor and replaced by every new builder, so it names the level
		/// built last.
		/// </summary>
		public static LevelBuilder Current { get; private set; }

		public readonly string[] rows;
		public readonly int width;
		public readonly int height;
		public readonly GameObject level;
		public readonly map map;
		public readonly GameObject enemies;
		readonly GameObject matrix;
		/// <summary>
		/// Keyed by (x, z). Only non-blank layout characters get an entry, so CellAt on a blank or
		/// out-of-range position throws KeyNotFoundException.
		/// </summary>
		readonly Dictionary<(int, int), GameObject> cells = new Dictionary<(int, int), GameObject>();
		/// <summary>
		/// Filled by Panels, which only Scenario calls; until then every entry is null.
		/// </summary>
		readonly GameObject[] tuts = new GameObject[4];
		GameObject failObjPanel;

		public LevelBuilder(string name, int startDir, params string[] layout)
		{
			Current = this;
			rows = layout;
			height = layout.Length;
			// Width comes from the first row, so every row must be at least that long or At throws
			// for the larger x.
			width = layout[0].Length;
			level = Obj("Level");
			GameObject mapObject = Obj("Map", level);
			mapObject.tag = "map";
			map = mapObject.AddComponent<map>();
			map.mapName = name;
			map.startDir = startDir;
			map.startBlock = Shown("StartBlock", level);
			matrix = Obj("CellMatrix", level);
			map.cellMatrix = matrix;
			map.cellCont = Obj("CellContainer", level);
			map.wallCont = Obj("WallContainer", level);
			map.maskCont = Obj("MaskMount", level);
			map.maskCont.AddComponent<combineChildMeshes>();
			enemies = Obj("Enemies", level);
			map.enemyCont = enemies;
			// First pass: a cell for every non-blank character, bottom row (z 0) first. The second
			// pass places things and reads only the layout, so a thing's neighbours are judged
			// from letters, not from built cells.
			for (int z = 0; z < height; z++)
				for (int x = 0; x < width; x++)
					if (At(x, z) != ' ') cells[(x, z)] = Cell(x, z, At(x, z));
			for (int z = 0; z < height; z++)
				for (int x = 0; x < width; x++)
					Thing(x, z, At(x, z));
		}

		/// <summary>
		/// Layout row 0 is the top, so z counts up from the last row: with five rows, At(x, 0)
		/// reads rows[4] and At(x, 4) reads rows[0]. Any position outside the grid reads as a
		/// blank, which Walkable treats as blocked.
		/// </summary>
		public char At(int x, int z) => z < 0 || z >= height || x < 0 || x >= width ? ' ' : rows[height - 1 - z][x];

		public GameObject CellAt(int x, int z) => cells[(x, z)];

		/// <summary>
		/// Scans from the top row down and left to right, the layout's reading order, so the first
		/// entry is the top-left occurrence. Scenario takes its first and last exit door and marker
		/// from this order.
		/// </summary>
		public List<(int x, int z)> All(char c)
		{
			var found = new List<(int, int)>();
			for (int z = height - 1; z >= 0; z--)
				for (int x = 0; x < width; x++)
					if (At(x, z) == c) found.Add((x, z));
			return found;
		}

		// Cells the player can stand on; the others are walls, or hold a wall-like thing.
		public static bool Walkable(char c) => "# TCBXDdw".IndexOf(c) < 0;

		GameObject Cell(int x, int z, char c)
		{
			// The name encodes the grid position: "2x_y3" for x 2, z 3. Host.TextMap and the door
			// dependency names depend on this exact form.
			GameObject cell = Obj(x + "x_y" + z, matrix, x, 0, z);
			GridCell grid = cell.AddComponent<GridCell>();
			grid.cellBodyObj = Shown("cellBody", cell);
			GameObject mask = Shown("statemask", cell, 0, 0.5f, 0);
			mask.AddComponent<MeshFilter>().mesh = Quad();
			grid.cellStateObj = mask;
			grid.cellOverlayObj = Shown("overlay", cell);
			GameObject collider = Obj("collider", cell);
			// Only plain walls and coal torches get the "wall" collider tag. The other blocking
			// things keep "cell" here, even though isWall below marks their cell as a wall.
			collider.tag = c == '#' || c == 'T' ? "wall" : "cell";
			BoxCollider box = collider.AddComponent<BoxCollider>();
			box.center = new Vector3(0, 1, 0);
			box.size = new Vector3(1, 2, 1);
			// Chests, barrels, doors, webs and breakable walls leave their cell a wall in the saved
			// scene.
			grid.isWall = !Walkable(c);
			grid.isStartCell = c == 'S';
			return cell;
		}

		// Which neighbours (north, east, south, west) can be stood on.
		bool[] Sides(int x, int z) => new[] { Walkable(At(x, z + 1)), Walkable(At(x + 1, z)), Walkable(At(x, z - 1)), Walkable(At(x - 1, z)) };

		void Thing(int x, int z, char c)
		{
			// Walkability of the north, east, south and west neighbours, handed to each thing's
			// Ndepend to Wdepend fields through Depends.
			bool[] s = Sides(x, z);
			// Characters with no case here, such as '#', '.', 'S', 'E', 'd' and 't', get a cell
			// from the first pass but no thing. Exit doors and markers come from Scenario, and
			// triggers from the level code.
			switch (c)
			{
				case 'K': Key(Obj("Key", level, x, 0, z), 1); break;
				case 'L': Loot(Obj("Loot", level, x, 0, z), 0); break;
				case 'T':
				{
					coalTorch t = Obj("CoalTorch", level, x, 0, z).AddComponent<coalTorch>();
					// Every coal torch starts needing two coal; level code may change it, as map03
					// sets three.
					t.coalReq = 2;
					Depends(t, s);
					TorchParts(t);
					break;
				}
				case 'W':
				{
					torch t = Obj("WallTorch", level, x, 0, z).AddComponent<torch>();
					t.useUpdateLoop = true;
					t.fuel = 1;
					Depends(t, s);
					TorchParts(t);
					break;
				}
				case 'C':
				{
					GameObject go = Shown("Chest", level, x, 0, z);
					go.AddComponent<Animation>();
					chest ch = go.AddComponent<chest>();
					Depends(ch, s);
					ch.lootSit = 2;
					ch.lootVal = 20;
					ch.LidObject = Shown("Lid", go);
					ch.@lock = Shown("Lock", go);
					ch.unlockedGeo = Obj("Unlocked", go);
					ch.@base = Shown("Base", go);
					ch.container = Obj("ChestParts", level, x, 0, z);
					ch.openSound = Sound("openSound", go, active: false);
					ch.unlockSound = Sound("unlockSound", go);
					break;
				}
				case 'B':
				{
					barrel b = Shown("Barrel", level, x, 0, z).AddComponent<barrel>();
					b.breakable = true;
					Depends(b, s);
					b.lootSit = 1;
					b.lootVal = 20;
					b.breakFX = Prefab("BarrelBreak", go => go.AddComponent<BarrelBreakFX>());
					break;
				}
				case 'X':
				{
					BreakableWall w = Shown("BreakableWall", level, x, 0, z).AddComponent<BreakableWall>();
					w.breakable = true;
					Depends(w, s);
					w.lootSit = 3;
					w.lootVal = 4;
					w.myLoot = Prefab("WallLoot", go => Loot(go, 3));
					w.breakFX = Prefab("WallBreak");
					break;
				}
				case 'D':
				{
					DoorScript d = Obj("Door", level, x, 0, z).AddComponent<DoorScript>();
					d.locked = true;
					d.lockType = 1;
					// Along z the positive side is north; along x it is east.
					d.Xaxis = !(Walkable(At(x, z + 1)) && Walkable(At(x, z - 1)));
					// Example: a door at (5, 2) with walkable cells at (5, 3) and (5, 1) gets
					// Xaxis false, so its positive side is "5x_y3" and its negative side "5x_y1".
					// If north or south is blocked, the east and west cells are named instead.
					d.posDepName = d.Xaxis ? (x + 1) + "x_y" + z : x + "x_y" + (z + 1);
					d.negDepName = d.Xaxis ? (x - 1) + "x_y" + z : x + "x_y" + (z - 1);
					d.frame = Shown("frame", d.gameObject);
					d.HingeDoor = Shown("hinge", d.gameObject);
					d.HingeDoor.AddComponent<Animation>();
					d.hasp = Shown("hasp", d.gameObject);
					d.@lock = Shown("lock", d.gameObject);
					d.unlockSound = Sound("unlockSound", d.gameObject, active: false);
					d.openSound = Sound("openSound", d.gameObject, active: false);
					break;
				}
				case '^':
				{
					GameObject go = Obj("Spikes", enemies, x, 0, z);
					go.AddComponent<AudioSource>();
					spikes sp = go.AddComponent<spikes>();
					sp.autoDly = 1;
					sp.fz = Shown("blades", go, 0, -0.7f, 0);
					sp.setSnd = Clip("spikeSet", 0.2f);
					sp.upSnd = Clip("spikeUp", 0.2f);
					sp.hitSnd = Clip("spikeHit", 0.2f);
					break;
				}
				case 's':
				{
					SawTrap saw = Obj("SawTrap", enemies, x, 0, z).AddComponent<SawTrap>();
					saw.aGap = true;
					saw.autoDly = 1;
					SawParts(saw);
					break;
				}
				case 'o':
				{
					SawParts(Obj("OldSaw", enemies, x, 0, z).AddComponent<saw_oldbackup>());
					break;
				}
				case 'w':
				{
					cobweb web = Obj("Cobweb", level, x, 0, z).AddComponent<cobweb>();
					web.spiderType = 1;
					Depends(web, s);
					web.myWeb = Shown("web", web.gameObject);
					web.spawnFX = Prefab("spawnFX");
					web.spawnSound = Prefab("spawnSound", go => go.AddComponent<AudioSource>());
					web.spider1 = Prefab("Spider", go =>
					{
						go.AddComponent<AudioSource>();
						spider sp = go.AddComponent<spider>();
						sp.head = Obj("head", go, 0, 1, 0);
						sp.body = Shown("body", go);
						sp.hitPlayerFX = Prefab("spiderHitFX");
						sp.hitPlayerSound = Prefab("spiderHitSound", h => h.AddComponent<AudioSource>());
						sp.dieSound = Prefab("spiderDieSound", h => h.AddComponent<AudioSource>());
						sp.webKillSound = Prefab("webKillSound", h => h.AddComponent<AudioSource>());
					});
					break;
				}
				case 'G':
				{
					ghost g = Obj("Ghost", enemies, x, 0, z).AddComponent<ghost>();
					g.head = Obj("head", g.gameObject, 0, 1, 0);
					g.body = Shown("body", g.gameObject);
					g.sound = Prefab("ghostSound", go => go.AddComponent<AudioSource>());
					g.maxSteps = 12;
					g.stepToTurn = 5;
					break;
				}
				case 'Z':
				{
					GameObject go = Obj("Zombie", enemies, x, 0, z);
					go.AddComponent<AudioSource>();
					zombie zb = go.AddComponent<zombie>();
					zb.head = Obj("head", go, 0, 1, 0);
					zb.body = Shown("body", go);
					zb.hitPlayerFX = Prefab("zombieHitFX");
					zb.hitPlayerSound = Prefab("zombieHitSound", h => h.AddComponent<AudioSource>());
					zb.dieSound = Prefab("zombieDieSound", h => h.AddComponent<AudioSource>());
					break;
				}
			}
		}

		/// <summary>
		/// Sets a public field by name through reflection, so one helper serves unrelated component
		/// types that share field names. The target's type must declare that public field, and the
		/// value must fit its type, or the call throws.
		/// </summary>
		static void Set(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

		/// <summary>
		/// The four flags follow the order of Sides: index 0 north, 1 east, 2 south, 3 west.
		/// </summary>
		static void Depends(Component thing, bool[] sides)
		{
			Set(thing, "Ndepend", sides[0]);
			Set(thing, "Edepend", sides[1]);
			Set(thing, "Sdepend", sides[2]);
			Set(thing, "Wdepend", sides[3]);
		}

		// A torch's art: unlit and lit geometry, its light, the mount and the sounds.
		static void TorchParts(Component torch)
		{
			GameObject go = torch.gameObject;
			Set(torch, "unlitGeo", Shown("unlit", go));
			Set(torch, "litGeo", Shown("lit", go, active: false));
			GameObject light = Obj("light", go);
			light.AddComponent<Light>();
			Set(torch, "myLight", light);
			Set(torch, "mount", Shown("mount", go));
			Set(torch, "lightSound", Sound("lightSound", go));
			Set(torch, "burnSound", Sound("burnSound", go, loop: true));
		}

		// A saw over four cells: the blade waits below the floor until the saw switches on.
		static void SawParts(Component saw)
		{
			GameObject go = saw.gameObject;
			// Every saw spans four cells with a one-cell gap. The blade starts inactive one unit
			// below the saw.
			Set(saw, "width", 4);
			Set(saw, "gapwidth", 1);
			GameObject blade = Shown("blade", go, 0, -1, 0, active: false);
			blade.AddComponent<Animation>();
			Set(saw, "sawGeo", blade);
			Set(saw, "sawgap", Shown("gap", go, active: false));
			Set(saw, "cutSound", Sound("cutSound", go));
			Set(saw, "cutFX", Obj("cutFX", go, active: false));
		}

		/// <summary>
		/// Points a saw along its direction (1 +z, 2 +x, 3 -z, 4 -x); the blade's clips carry it to
		/// its second, third and fourth cell and back again.
		/// </summary>
		public static void Direct(Component saw, int direction)
		{
			Set(saw, "direction", direction);
			// Any direction other than 1 to 3 falls through to -x, the same as 4.
			Vector3 step = direction == 1 ? Vector3.forward : direction == 2 ? Vector3.right : direction == 3 ? Vector3.back : Vector3.left;
			Animation blade = saw.transform.Find("blade").GetComponent<Animation>();
			// For each k, the clip "saw_p"+k places the blade k cells along the direction and
			// "saw_Rp"+k places it one cell back. With direction 2, saw_p3 ends at (3, 0, 0) and
			// saw_Rp3 at (2, 0, 0). This needs the child named "blade" that SawParts adds.
			for (int k = 1; k <= 3; k++)
			{
				blade.AddClip(Pose(step * k, null), "saw_p" + k);
				blade.AddClip(Pose(step * (k - 1), null), "saw_Rp" + k);
			}
		}

		/// <summary>
		/// Adds the level's scenario to the map object and sets what every scenario holds by the
		/// same names: the tutorial panels, the objective-failed panel, the exit door and cells
		/// ('d') and the exit markers ('E').
		/// </summary>
		public T Scenario<T>() where T : MonoBehaviour
		{
			T sc = map.gameObject.AddComponent<T>();
			// The panels are built here, not in the constructor, because their OK buttons call the
			// scenario's TutResume. T must declare an instance method TutResume with no
			// parameters, or CreateDelegate throws. Each call to Scenario builds another
			// LevelCanvas.
			Panels((Action)Delegate.CreateDelegate(typeof(Action), sc, "TutResume"));
			// T must declare fields tut1 to tut4. failObjPanel is set only when T declares it.
			for (int i = 0; i < 4; i++) Set(sc, "tut" + (i + 1), tuts[i]);
			if (typeof(T).GetField("failObjPanel") != null) Set(sc, "failObjPanel", failObjPanel);
			// The exit door object stands on the first 'd' in reading order. door1cell and
			// door2cell are the first and last 'd' cells, which are the same cell when there is
			// only one. In map01 the two 'd' at (2, 3) and (3, 3) give door1cell (2, 3) and
			// door2cell (3, 3).
			List<(int x, int z)> d = All('d');
			if (d.Count > 0)
			{
				Set(sc, "doorClosed", Shown("ExitDoorClosed", level, d[0].x, 0, d[0].z));
				Set(sc, "doorOpen", Shown("ExitDoorOpen", level, d[0].x, 0, d[0].z, active: false));
				Set(sc, "door1cell", CellAt(d[0].x, d[0].z));
				Set(sc, "door2cell", CellAt(d[d.Count - 1].x, d[d.Count - 1].z));
			}
			List<(int x, int z)> e = All('E');
			// The layout needs at least one 'E'. Scenarios that declare EX1 get EX1 and EX2;
			// others get exitMarkerA and exitMarkerB. Both are markers on the first and last 'E',
			// so with one 'E' they stand on the same cell.
			bool first = typeof(T).GetField("EX1") != null;
			Set(sc, first ? "EX1" : "exitMarkerA", Marker("ExitMarker", e[0]));
			Set(sc, first ? "EX2" : "exitMarkerB", Marker("ExitMarker", e[e.Count - 1]));
			return sc;
		}

		/// <summary>
		/// Also used by MainScene for the key loot prefabs; the take sound starts inactive.
		/// </summary>
		public static void Key(GameObject go, int type)
		{
			KeyPickup key = go.AddComponent<KeyPickup>();
			key.keyType = type;
			key.takeKeySound = Sound("takeKeySound", go, active: false);
		}

		public static void Loot(GameObject go, int type)
		{
			loot l = go.AddComponent<loot>();
			l.lootType = type;
			l.takeLootSound = Sound("takeLootSound", go, active: false);
		}

		public GameObject Marker(string name, (int x, int z) at) => Obj(name, level, at.x, 0, at.z);

		/// <summary>
		/// Searches every T under the Level root, Enemies included, and returns the first whose
		/// rounded x and z match, or null when none stands there.
		/// </summary>
		public T Find<T>(int x, int z) where T : Component
		{
			foreach (T t in level.GetComponentsInChildren<T>())
				if (Mathf.RoundToInt(t.transform.position.x) == x && Mathf.RoundToInt(t.transform.position.z) == z) return t;
			return null;
		}

		/// <summary>The level's panels; their buttons call the map and the scenario's TutResume.</summary>
		void Panels(Action tutResume)
		{
			// The fail panel's retry and quit buttons call the map's restart and quit preparation.
			// The objective-failed panel and each tutorial's OK button call the scenario's
			// TutResume.
			GameObject canvas = Obj("LevelCanvas", level);
			map.canvas = canvas;
			map.introPanel = Shown("IntroPanel", canvas);
			map.objPanel = Shown("ObjectivesPanel", canvas);
			map.failPanel = Shown("FailPanel", canvas);
			Button("FailRetry", map.failPanel, map.PrepRestart);
			Button("FailQuit", map.failPanel, map.PrepLevelQuit);
			map.failObjPanel = Shown("ObjectiveFailedPanel", canvas, active: false);
			failObjPanel = map.failObjPanel;
			Button("FailObjOK", map.failObjPanel, tutResume);
			map.winPanel = Shown("WinPanel", canvas, active: false);
			map.wscore = Label("ScoreValue", map.winPanel);
			map.winButtons = Obj("WinButtons", map.winPanel);
			Button("WinReplay", map.winButtons, map.PrepRestart);
			Button("WinMenu", map.winButtons, map.PrepLevelQuit);
			map.energyBonusText = Shown("EnergyBonus", map.winPanel, active: false);
			// Four tutorial panels are always made, inactive, named Tut1 to Tut4; Host looks them
			// up by these names.
			for (int i = 0; i < 4; i++)
			{
				tuts[i] = Shown("Tut" + (i + 1), canvas, active: false);
				Button("TutOK", tuts[i], tutResume);
			}
		}

		/// <summary>
		/// These extras have no layout letter. Each places one object at the given cell under the
		/// Level root, where Find and TextMap see it.
		/// </summary>
		public void Mover(int x, int z)
		{
			mover m = Shown("Crystal", level, x, 0.5f, z).AddComponent<mover>();
			m.direction = 2;
			m.travel = 0.1f;
			m.speed = 2;
		}

		public void Blink(int x, int z)
		{
			blinkAway b = Shown("Hint", level, x, 0.1f, z).AddComponent<blinkAway>();
			b.Countdown = 3;
			b.speed = 0.25f;
		}

		public void Variant(int x, int z, int variant)
		{
			GameObject go = Obj("Variant", level, x, 0, z);
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material("floor");
			go.AddComponent<cellvar>().myVar = variant;
		}

		public void HiddenDoor(int x, int z, int toX, int toZ)
		{
			hidDoor h = Obj("HiddenDoor", level, x, 0, z).AddComponent<hidDoor>();
			h.door = Shown("door", h.gameObject);
			h.door.AddComponent<Animation>();
			// The destination is a plain object at (toX, toZ), not a grid cell.
			h.Destination = Obj("HiddenDoorDestination", level, toX, 0, toZ);
		}
	}
}
