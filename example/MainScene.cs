/*
 * Builds the three non-level scenes by hand. Splash holds only the splash script and its hidden
 * intro slide, and Blank holds nothing. Build makes a "Game" root carrying DontDestroy, puts an
 * AllScripts hub and one holder object per subsystem under it, then adds and wires each subsystem.
 * The order matters because later steps read what earlier ones made: the simulation's player feeds
 * the camera, and the interface's map buttons and HUD feed the map manager and the key slots. Host
 * looks up AllScripts and IntroSlide by the names given here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Parts;

namespace Example
{
	/// <summary>
	/// The scenes "splash", "main" and "blank", built as the saved scenes would hold them. "main"
	/// holds everything that lives through the whole game, kept by DontDestroy on its root.
	/// </summary>
	public static class MainScene
	{
		public static void Splash()
		{
			GameObject splash = Obj("Splash");
			// IntroSlide starts inactive; Host.Screen reports "splash" until it becomes active and
			// "intro slide" after.
			splash.AddComponent<open_spash>().introSlide = Shown("IntroSlide", splash, active: false);
		}

		public static void Blank() { }

		public static void Build(IDictionary<string, string> settings)
		{
			GameObject root = Obj("Game");
			root.AddComponent<DontDestroy>();
			// The hub only receives the holder objects here; each subsystem component is added to
			// its holder further down.
			allscripts hub = Obj("AllScripts", root).AddComponent<allscripts>();
			hub.SimScriptObj = Obj("Simulation", root);
			hub.CamScriptObj = Obj("CameraRig", root);
			hub.UIManager = Obj("UI", root);
			hub.mapManObject = Obj("MapManager", root);
			hub.SoundsObj = Obj("Sounds", root);
			hub.lootManagerObject = Obj("LootManager", root);
			hub.keyManObject = Obj("KeyManager", root);
			hub.uiKeyObject = Obj("KeySlots", root);
			hub.CellMatObj = Obj("CellMaterials", root);

			simulation sim = Simulation(root, hub.SimScriptObj);
			// Settings are applied right after Simulation assigns its defaults, so a name=value
			// pair overrides any of them by field name, such as actionEnergyCost.
			Settings.Apply(sim, settings);
			Camera(hub.CamScriptObj, sim.playerObject);
			interfaceManager ui = Interface(hub.UIManager, hub);
			// Interface must run first: Maps reads the eight map buttons it stores on ui.
			Maps(hub.mapManObject.AddComponent<mapManager>(), ui);
			Sounds(hub.SoundsObj.AddComponent<localsounds>());
			Loot(hub.lootManagerObject.AddComponent<lootManager>());
			keyManager keys = hub.keyManObject.AddComponent<keyManager>();
			keys.key1mat = new Material("key1"); keys.key2mat = new Material("key2"); keys.key3mat = new Material("key3");
			keys.key4mat = new Material("key4"); keys.key5mat = new Material("key5"); keys.key6mat = new Material("key6");
			keys.key7mat = new Material("key7"); keys.key8mat = new Material("key8"); keys.key9mat = new Material("key9");
			keys.doorLockmat = new Material("doorLock");
			// The key slot bar goes under the HUD that Interface built.
			KeySlots(hub.uiKeyObject.AddComponent<uiKeys>(), ui.GameHUD);
			cellmaterials mats = hub.CellMatObj.AddComponent<cellmaterials>();
			mats.cellDebug = new Material("cellDebug"); mats.wallDebug = new Material("wallDebug");
			mats.state_X2 = new Material("state_X2"); mats.state_X1 = new Material("state_X1");
			mats.state_0X = new Material("state_0X"); mats.state_0 = new Material("state_0");
			mats.state_1 = new Material("state_1"); mats.state_2 = new Material("state_2");
			mats.interact = new Material("interact");
			mats.exit = new Texture2D(1, 1); mats.nook = new Texture2D(1, 1); mats.hole = new Texture2D(1, 1);
		}

		static simulation Simulation(GameObject root, GameObject holder)
		{
			simulation sim = holder.AddComponent<simulation>();
			GameObject player = Obj("Player", root);
			GameObject playerCont = Obj("PlayerCont", player);
			// One clip per ordered pair of distinct facings, twelve in all, named from + "z" + to.
			// "1z3" turns from 1 to 3 and ends at a yaw of (3 - 1) × 90 = 180°.
			Animation turns = playerCont.AddComponent<Animation>();
			// The turn clips "XzY", from facing X to facing Y, end at Y's yaw (1 north, 0°).
			for (int from = 1; from <= 4; from++)
				for (int to = 1; to <= 4; to++)
					if (from != to) turns.AddClip(Pose(null, new Vector3(0, (to - 1) * 90, 0)), from + "z" + to);
			playerCont.AddComponent<AudioSource>();
			GameObject charCont = Obj("CharCont", playerCont);
			charCont.AddComponent<Animation>();
			sim.playerObject = player;
			sim.playerCont = playerCont;
			sim.charCont = charCont;
			sim.chib = Obj("chib", charCont);
			sim.chib.AddComponent<Animation>();
			sim.charGeo = Shown("CharGeo", charCont);
			sim.charLights = Obj("CharLights", charCont);
			sim.charLights.AddComponent<Light>();
			// The markers move with the player but do not turn with it.
			GameObject markers = Obj("LocalCells", player);
			sim.localCells = markers;
			// Each marker sits one unit away on its axis: north +z, east +x, south -z, west -x,
			// matching the grid's one-unit cells.
			sim.NorthMarker = Obj("NorthMarker", markers, 0, 0, 1);
			sim.EastMarker = Obj("EastMarker", markers, 1, 0, 0);
			sim.SouthMarker = Obj("SouthMarker", markers, 0, 0, -1);
			sim.WestMarker = Obj("WestMarker", markers, -1, 0, 0);
			sim.poof = Prefab("poof", go => go.AddComponent<ParticleSystem>());
			sim.playerHit = Prefab("playerHit", go => go.AddComponent<ParticleSystem>());
			// Tuning defaults; Settings.Apply in Build can override any of them by field name.
			sim.actionEnergyCost = 1;
			sim.mergeEnergyRate = 2;
			sim.spikeHealthCost = 10;
			sim.spikeEnergyCost = 2;
			sim.sawHealthCost = 15;
			sim.sawEnergyCost = 2;
			sim.revealVal = 5;
			sim.torchVal = 20;
			sim.torchEbonus = 5;
			sim.barrelVal = 10;
			sim.keyVal = 15;
			sim.openChestVal = 15;
			sim.openDoorVal = 20;
			sim.LstepSpeed = 0.4f;
			sim.autoTS = true;
			return sim;
		}

		static void Camera(GameObject rig, GameObject player)
		{
			cameraControl cam = rig.AddComponent<cameraControl>();
			cam.pivot = Obj("Pivot", rig);
			cam.target = Obj("CameraTarget", player);
			// Both cameras sit under the pivot and carry the MainCamera tag. The top camera starts
			// inactive, and Host reports "top" and "ortho" from cameraControl and Camera.main.
			cam.cameraObj = Obj("PerspectiveCamera", cam.pivot, 0, 8, -6);
			cam.cameraObj.tag = "MainCamera";
			cam.cameraObj.AddComponent<UnityEngine.Camera>();
			cam.nonDOFcamera = Obj("TopCamera", cam.pivot, 0, 10, 0, active: false);
			cam.nonDOFcamera.tag = "MainCamera";
			cam.nonDOFcamera.AddComponent<UnityEngine.Camera>();
			cam.poofTarget = Obj("PoofTarget", cam.pivot, 0, 1, 0);
			cam.speed = 4;
		}

		static interfaceManager Interface(GameObject holder, allscripts hub)
		{
			// Fills interfaceManager's fields and wires the menu, pause and HUD buttons to its
			// methods. Help and Info start inactive, and each Back button calls the same method as
			// the button that opened its panel.
			interfaceManager ui = holder.AddComponent<interfaceManager>();
			GameObject canvas = Obj("Canvas", holder);
			ui.canvas = canvas;
			ui.MainMenu = Obj("MainMenu", canvas);
			ui.Title = Shown("Title", ui.MainMenu);
			ui.ButtonMenu = Obj("ButtonMenu", ui.MainMenu);
			ui.buttonMenu = ui.ButtonMenu;
			Button("HelpButton", ui.ButtonMenu, ui.HelpPanel);
			Button("InfoButton", ui.ButtonMenu, ui.InfoPanel);
			Button("ResetButton", ui.ButtonMenu, hub.ResetGameData);
			Button("MusicButton", ui.ButtonMenu, ui.FriggenPlay);
			Button("TestButton", ui.ButtonMenu, ui.MyTest);
			Button("PlayButton", ui.ButtonMenu, ui.LoadSelected);
			GameObject zoom = Obj("ZoomSlider", ui.ButtonMenu);
			ui.TheSlider = zoom.AddComponent<Slider>();
			// The zoom slider starts at its middle, 0.5; Host's drag verb sets its value and sends
			// OnDrag.
			ui.TheSlider.value = 0.5f;
			zoom.AddComponent<giZoomSlider>();
			Button("SliderButton", ui.ButtonMenu, () => ui.TestSlider(ui.TheSlider));
			ui.Help = Obj("Help", ui.MainMenu, active: false);
			Button("HelpBack", ui.Help, ui.HelpPanel);
			ui.Info = Obj("Info", ui.MainMenu, active: false);
			Button("InfoBack", ui.Info, ui.InfoPanel);
			GameObject mapSelect = Obj("MapSelect", ui.MainMenu);
			var buttons = new GameObject[8];
			var locks = new GameObject[8];
			// Map buttons 7 and 8 have no scene, so their handler slot is null and an empty action
			// is used instead.
			System.Action[] handlers = { ui.Map01, ui.Map02, ui.Map03, ui.Map04, ui.Map05, ui.Map06, null, null };
			for (int i = 0; i < 8; i++)
			{
				buttons[i] = Obj("Mbutton" + (i + 1), mapSelect);
				// Every map Button starts disabled with its Lock child shown. Host.Screen reports
				// a map as locked while that Lock is active.
				Button("Button", buttons[i], handlers[i] ?? (() => { })).enabled = false;
				locks[i] = Shown("Lock", buttons[i]);
			}
			ui.Mbutton1 = buttons[0]; ui.Mbutton2 = buttons[1]; ui.Mbutton3 = buttons[2]; ui.Mbutton4 = buttons[3];
			ui.Mbutton5 = buttons[4]; ui.Mbutton6 = buttons[5]; ui.Mbutton7 = buttons[6]; ui.Mbutton8 = buttons[7];
			ui.Mbutton1Lock = locks[0]; ui.Mbutton2Lock = locks[1]; ui.Mbutton3Lock = locks[2]; ui.Mbutton4Lock = locks[3];
			ui.Mbutton5Lock = locks[4]; ui.Mbutton6Lock = locks[5]; ui.Mbutton7Lock = locks[6]; ui.Mbutton8Lock = locks[7];
			ui.Loading = Shown("Loading", canvas, active: false);

			// The HUD bars and labels below are made under GameHUD but not assigned to any field
			// here.
			ui.GameHUD = Obj("GameHUD", canvas);
			GameObject energy = Obj("EnergyGroup", ui.GameHUD);
			Obj("EBar", energy).AddComponent<Image>();
			Obj("HBar", ui.GameHUD).AddComponent<Image>();
			Obj("CBar", ui.GameHUD).AddComponent<Image>();
			Label("torchesVal", ui.GameHUD);
			Label("EValue", energy);
			Label("HValue", ui.GameHUD);
			Label("CValue", ui.GameHUD);
			Label("Score", ui.GameHUD);
			Button("PauseButton", ui.GameHUD, ui.InGPause);
			ui.pauseMenu = Obj("PauseMenu", canvas, active: false);
			Button("PauseResume", ui.pauseMenu, ui.InGResume);
			Button("PauseRestart", ui.pauseMenu, ui.InGRestart);
			Button("PauseQuit", ui.pauseMenu, ui.PrepLevelQuit);

			ui.exitMess = Shown("ExitMessage", canvas, active: false);
			ui.exitIcon = Shown("ExitIcon", canvas, active: false);
			ui.lstars = Obj("LevelStars", canvas, active: false);
			ui.ls1 = Shown("Star1", ui.lstars);
			ui.ls2 = Shown("Star2", ui.lstars);
			ui.ls3 = Shown("Star3", ui.lstars);
			ui.pointsFX = Obj("PointsFX", canvas);
			ui.pointsUIFX = Obj("PointsUIFX", canvas);
			ui.pointsUIFX.AddComponent<ParticleSystem>();
			ui.energyUIFX = Obj("EnergyUIFX", canvas);
			ui.energyUIFX.AddComponent<ParticleSystem>();
			ui.healthUIFX = Obj("HealthUIFX", canvas);
			ui.healthUIFX.AddComponent<ParticleSystem>();
			ui.coalUIFX = Obj("CoalUIFX", canvas);
			ui.coalUIFX.AddComponent<ParticleSystem>();
			ui.torchIcon = Shown("TorchIcon", ui.GameHUD, active: false);
			ui.flameIcon = Shown("FlameIcon", canvas, active: false);
			ui.unlockIcon = Shown("UnlockIcon", canvas, active: false);
			ui.smashIcon = Shown("SmashIcon", canvas, active: false);
			ui.compassPlane = Shown("Compass", ui.GameHUD, active: false);
			ui.spawnFX = Prefab("spawnFX", go => go.AddComponent<ParticleSystem>());
			ui.interactSound = Sound("InteractSound", canvas, active: false);
			return ui;
		}

		static void Maps(mapManager mm, interfaceManager ui)
		{
			// Each map button gets a hidden Label and three hidden stars, Star1 to Star3. stars[i
			// * 3 + s] is star s + 1 of map i + 1, so map 2's second star is stars[4].
			GameObject[] b = { ui.Mbutton1, ui.Mbutton2, ui.Mbutton3, ui.Mbutton4, ui.Mbutton5, ui.Mbutton6, ui.Mbutton7, ui.Mbutton8 };
			var labels = new GameObject[8];
			var stars = new GameObject[24];
			for (int i = 0; i < 8; i++)
			{
				labels[i] = Shown("Label", b[i], active: false);
				for (int s = 0; s < 3; s++) stars[i * 3 + s] = Shown("Star" + (s + 1), b[i], active: false);
			}
			mm.m1Label = labels[0]; mm.m2Label = labels[1]; mm.m3Label = labels[2]; mm.m4Label = labels[3];
			mm.m5Label = labels[4]; mm.m6Label = labels[5]; mm.m7Label = labels[6]; mm.m8Label = labels[7];
			mm.m1s1 = stars[0]; mm.m1s2 = stars[1]; mm.m1s3 = stars[2];
			mm.m2s1 = stars[3]; mm.m2s2 = stars[4]; mm.m2s3 = stars[5];
			mm.m3s1 = stars[6]; mm.m3s2 = stars[7]; mm.m3s3 = stars[8];
			mm.m4s1 = stars[9]; mm.m4s2 = stars[10]; mm.m4s3 = stars[11];
			mm.m5s1 = stars[12]; mm.m5s2 = stars[13]; mm.m5s3 = stars[14];
			mm.m6s1 = stars[15]; mm.m6s2 = stars[16]; mm.m6s3 = stars[17];
			mm.m7s1 = stars[18]; mm.m7s2 = stars[19]; mm.m7s3 = stars[20];
			mm.m8s1 = stars[21]; mm.m8s2 = stars[22]; mm.m8s3 = stars[23];
			// Map 1 is the level to load at start and the only map unlocked; maps 7 and 8 get no
			// scene name.
			mm.levelToLoad = "map01";
			mm.m1SceneName = "map01"; mm.m2SceneName = "map02"; mm.m3SceneName = "map03";
			mm.m4SceneName = "map04"; mm.m5SceneName = "map05"; mm.m6SceneName = "map06";
			mm.m2Locked = mm.m3Locked = mm.m4Locked = mm.m5Locked = mm.m6Locked = mm.m7Locked = mm.m8Locked = true;
			// Star thresholds: a win scores its points plus the energy bonus (the energy left, 0 to
			// 100), so each is the points of a plain win of that map plus the energy a star asks for.
			mm.m1star1val = 125; mm.m1star2val = 155; mm.m1star3val = 170;
			mm.m2star1val = 135; mm.m2star2val = 145; mm.m2star3val = 155;
			mm.m3star1val = 110; mm.m3star2val = 120; mm.m3star3val = 130;
			mm.m4star1val = 130; mm.m4star2val = 145; mm.m4star3val = 160;
			mm.m5star1val = 120; mm.m5star2val = 125; mm.m5star3val = 135;
			mm.m6star1val = 180; mm.m6star2val = 210; mm.m6star3val = 230;
			// Maps 7 and 8 get thresholds of 100000, far above every other map's thresholds.
			mm.m7star1val = mm.m7star2val = mm.m7star3val = 100000;
			mm.m8star1val = mm.m8star2val = mm.m8star3val = 100000;
		}

		static void Sounds(localsounds sounds)
		{
			GameObject holder = sounds.gameObject;
			// Menu music loops and starts active; Host lists "music" while its AudioSource plays.
			sounds.menuMusic = Sound("MenuMusic", holder, loop: true);
			sounds.ambient = Sound("Ambient", holder, active: false, loop: true);
			sounds.gaspSndObj = Sound("Gasp", holder);
			sounds.stepSndObj = Sound("Step", holder);
			// The zoom click is the sound Host counts as "zoom clicks" on the menu.
			sounds.zoomClkSndObj = Sound("ZoomClick", holder, seconds: 0.3f);
			sounds.startSndObj = Sound("StartSound", holder);
			sounds.coinsSndObj = Sound("Coins", holder);
			sounds.crystalsSndObj = Sound("Crystals", holder);
			sounds.playerHit = Clip("playerHit", 0.3f);
			sounds.playerKilled = Clip("playerKilled", 1);
			sounds.playerFuneral = Clip("playerFuneral", 2);
			sounds.points = Clip("points", 0.3f);
			sounds.winSound = Prefab("winSound", go => go.AddComponent<AudioSource>());
		}

		static void Loot(lootManager loot)
		{
			GameObject[] kinds = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				// The loop variable is copied because a C# for variable is shared by all
				// iterations. Without the copy, a prefab lambda that runs after the loop would see
				// i's final value, 4.
				int type = i;
				kinds[i] = Prefab("L" + i, go =>
				{
					loot l = go.AddComponent<loot>();
					l.lootType = type;
					l.takeLootSound = Sound("takeLoot", go, active: false);
				});
			}
			loot.L0 = kinds[0]; loot.L1 = kinds[1]; loot.L2 = kinds[2]; loot.L3 = kinds[3];
			loot.L0fx = Prefab("L0fx"); loot.L1fx = Prefab("L1fx"); loot.L2fx = Prefab("L2fx"); loot.L3fx = Prefab("L3fx");
			var keys = new GameObject[9];
			for (int i = 0; i < 9; i++)
			{
				int type = i + 1;
				// Key prefabs L1001 to L1009 hold key types 1 to 9, built by the same
				// LevelBuilder.Key as keys placed in a layout; keyLoot is the type-1 key.
				keys[i] = Prefab("L100" + type, go => LevelBuilder.Key(go, type));
			}
			loot.L1001 = keys[0]; loot.L1002 = keys[1]; loot.L1003 = keys[2]; loot.L1004 = keys[3]; loot.L1005 = keys[4];
			loot.L1006 = keys[5]; loot.L1007 = keys[6]; loot.L1008 = keys[7]; loot.L1009 = keys[8];
			loot.keyLoot = keys[0];
			loot.goldFX = Prefab("goldFX");
			loot.crystFX = Prefab("crystFX");
			// Floor loot is worth what the last spawn cued; these are the starting values.
			loot.cueLootVal = 10;
			loot.cueElootVal = 15;
			loot.cueHlootVal = 15;
			loot.cueClootVal = 3;
		}

		static void KeySlots(uiKeys keys, GameObject hud)
		{
			GameObject bar = Obj("KeyBar", hud);
			var slots = new GameObject[9];
			var icons = new GameObject[9];
			for (int i = 0; i < 9; i++)
			{
				// Slots are spaced one unit apart along x; the nine key icons start inactive on
				// the bar.
				slots[i] = Obj("Slot" + (i + 1), bar, i);
				icons[i] = Shown("KeyIcon" + (i + 1), bar, active: false);
			}
			keys.slot1 = slots[0]; keys.slot2 = slots[1]; keys.slot3 = slots[2]; keys.slot4 = slots[3]; keys.slot5 = slots[4];
			keys.slot6 = slots[5]; keys.slot7 = slots[6]; keys.slot8 = slots[7]; keys.slot9 = slots[8];
			keys.key1 = icons[0]; keys.key2 = icons[1]; keys.key3 = icons[2]; keys.key4 = icons[3]; keys.key5 = icons[4];
			keys.key6 = icons[5]; keys.key7 = icons[6]; keys.key8 = icons[7]; keys.key9 = icons[8];
		}
	}
}
