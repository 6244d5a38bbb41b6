using UnityEngine;

namespace Example
{
	/// <summary>
	/// The six level scenes. Layout letters (the README has the full legend): # wall, . floor,
	/// S start, E exit, d scenario exit door, T coal torch, W wall torch, K key, L loot, C chest,
	/// B barrel, X breakable wall, D locked door, ^ spikes, s saw trap, o old saw trap, w cobweb,
	/// G ghost, Z zombie.
	/// </summary>
	public static class Levels
	{
		public static void Register()
		{
			Engine.RegisterScene("map01", Map01);
			Engine.RegisterScene("map02", Map02);
			Engine.RegisterScene("map03", Map03);
			Engine.RegisterScene("map04", Map04);
			Engine.RegisterScene("map05", Map05);
			Engine.RegisterScene("map06", Map06);
		}

		// The tutorial: the torch beside the start, then the door to the exits; two torches that
		// are always lit.
		static void Map01()
		{
			var lv = new LevelBuilder("map01", 2,
				"#######",
				"#Edd.W#",
				"#E###.T",
				"#TS.L.#",
				"#######");
			lv.CellAt(1, 1).GetComponent<GridCell>().staged = true;
			lv.Find<torch>(5, 3).alwaysLit = true;
			lv.Find<coalTorch>(6, 2).alwaysLit = true;
			lv.Scenario<map01_Scenario>().torch = lv.Find<coalTorch>(1, 1).gameObject;
			lv.Mover(5, 2);
			lv.Blink(3, 1);
			lv.Variant(1, 3, -2);
			lv.Variant(2, 1, -1);
		}

		// Trigger tiles; exactly three lit torches open the exit.
		static void Map02()
		{
			var lv = new LevelBuilder("map02", 3,
				"#######",
				"#T.t.T#",
				"#EdSW.#",
				"###T.t#",
				"#######");
			var sc = lv.Scenario<map02_Scenario>();
			sc.tutorialTriggerA = lv.Marker("Trigger", (3, 3));
			sc.tutorialTriggerB = lv.Marker("Trigger", (5, 1));
			lv.Variant(5, 1, 0);
		}

		// Two lit torches that need three coal each; a chest of coal and a breakable wall.
		static void Map03()
		{
			var lv = new LevelBuilder("map03", 1,
				"#######",
				"#T.C..#",
				"##S.X.#",
				"#Ed#T.#",
				"#######");
			chest ch = lv.Find<chest>(3, 3);
			ch.lootSit = 3;
			ch.lootVal = 3;
			ch.revealBehind = true;
			lv.Find<coalTorch>(1, 3).coalReq = 3;
			lv.Find<coalTorch>(4, 1).coalReq = 3;
			lv.Scenario<map03_Scenario>();
			lv.Variant(5, 3, 1);
		}

		// Two lit torches and key 3 or 4; a chest locked with key 3, a ghost and a hidden door.
		static void Map04()
		{
			var lv = new LevelBuilder("map04", 1,
				"#######",
				"#T.KKG#",
				"##S...#",
				"#EdC.T#",
				"#######");
			lv.Find<KeyPickup>(3, 3).keyType = 3;
			lv.Find<KeyPickup>(4, 3).keyType = 4;
			chest ch = lv.Find<chest>(3, 1);
			ch.locked = true;
			ch.lockType = 3;
			ch.lootSit = 1;
			lv.HiddenDoor(4, 2, 3, 2);
			lv.Scenario<map04_Scenario>();
		}

		// A locked exit door and its key; two torches to win; a manual and an auto saw.
		static void Map05()
		{
			var lv = new LevelBuilder("map05", 1,
				"#########",
				"#T.K....#",
				"#.S..s..#",
				"##D#Ts..#",
				"##E######");
			LevelBuilder.Direct(lv.Find<SawTrap>(5, 2), 2);
			SawTrap auto = lv.Find<SawTrap>(5, 1);
			auto.auto = true;
			LevelBuilder.Direct(auto, 2);
			var sc = lv.Scenario<map05_Scenario>();
			sc.door1cell = lv.CellAt(2, 1);
			sc.door2cell = sc.door1cell;
			sc.exDoor1 = lv.Find<DoorScript>(2, 1).gameObject;
			sc.exDoor2 = sc.exDoor1;
		}

		// The big one: a chest holding key 2 for the exit door, two torches, a chest of health
		// beside the spikes, a barrel, loot, the old saw, a cobweb and a zombie.
		static void Map06()
		{
			var lv = new LevelBuilder("map06", 4,
				"###########",
				"#w..^.^#Z.#",
				"#.#CC.#T#.#",
				"#L...S...B#",
				"###T#.###o#",
				"#####D###.#",
				"#####E###L#",
				"###########");
			lv.Find<chest>(3, 5).lootSit = 1002;
			lv.Find<chest>(4, 5).lootSit = 2;
			lv.Find<DoorScript>(5, 2).lockType = 2;
			lv.Find<spikes>(4, 6).auto = true;
			lv.Find<loot>(1, 4).lootType = 2;
			lv.Find<loot>(9, 1).lootType = 1;
			LevelBuilder.Direct(lv.Find<saw_oldbackup>(9, 3), 1);
			var sc = lv.Scenario<map06_Scenario>();
			sc.exDoor1 = lv.Find<DoorScript>(5, 2).gameObject;
			sc.exDoor2 = sc.exDoor1;
		}
	}
}
