/*
 * Runs the game's menus and in-game HUD. Awake finds the shared "AllScripts" object and its
 * allscripts component. Start and InitUI then cache the HUD bars and labels, and each frame Update
 * copies the simulation's health, energy, coal, points and torch count onto them. Button handlers
 * toggle the help and info panels, load unlocked maps by their MapMan scene names, and pause,
 * resume, restart or quit a level. Restarting and quitting run coroutines that load the "blank"
 * scene, clear the simulation's map and cell references and reset its counters, then reload
 * levelToLoad or reopen the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class interfaceManager : MonoBehaviour
{
	//Canvasses
	public GameObject Title;
	public GameObject MainMenu;
	//Menu Buttons
	public GameObject ButtonMenu;
	public GameObject play;
	public GameObject ghostPlay;
	public GameObject canvas;
	public GameObject Help;
	public GameObject Info;
	public GameObject Loading;
	public GameObject GameHUD;
	public GameObject buttonMenu;
	public GameObject pauseMenu;
	//FX
	public GameObject exitMess;
	public GameObject exitIcon;
	public GameObject lstars;
	public GameObject ls1;
	public GameObject ls2;
	public GameObject ls3;
	public GameObject pointsFX;
	public GameObject pointsUIFX;
	public GameObject energyUIFX;
	public GameObject healthUIFX;
	public GameObject coalUIFX;
	public GameObject torchIcon;
	public GameObject flameIcon;
	public GameObject unlockIcon;
	public GameObject smashIcon;
	public GameObject compassPlane;
	public GameObject spawnFX;
	public GameObject interactSound;

	/*****************************/
	//MAP SELECT UI
	/*****************************/
	[HideInInspector]
	public Button M1BS;
	[HideInInspector]
	public Button M2BS;
	[HideInInspector]
	public Button M3BS;
	[HideInInspector]
	public Button M4BS;
	[HideInInspector]
	public Button M5BS;
	[HideInInspector]
	public Button M6BS;
	[HideInInspector]
	public Button M7BS;
	[HideInInspector]
	public Button M8BS;
	//Misc
	public GameObject Mselected;
	public GameObject Mbutton1;
	public GameObject Mbutton2;
	public GameObject Mbutton3;
	public GameObject Mbutton4;
	public GameObject Mbutton5;
	public GameObject Mbutton6;
	public GameObject Mbutton7;
	public GameObject Mbutton8;
	public GameObject Mbutton1Lock;
	public GameObject Mbutton2Lock;
	public GameObject Mbutton3Lock;
	public GameObject Mbutton4Lock;
	public GameObject Mbutton5Lock;
	public GameObject Mbutton6Lock;
	public GameObject Mbutton7Lock;
	public GameObject Mbutton8Lock;

	//////////
	//GAME-HUD////
	//////////
	[HideInInspector]
	public allscripts AS;
	[HideInInspector]
	public GameObject AllScripts;

	[HideInInspector]
	public Slider TheSlider;

	[HideInInspector]
	public Image ebar;
	[HideInInspector]
	public Image hbar;
	[HideInInspector]
	public Image cbar;
	[HideInInspector]
	public Text tval;
	[HideInInspector]
	public Text evallab;
	[HideInInspector]
	public Text hvallab;
	[HideInInspector]
	public Text cvallab;
	[HideInInspector]
	public Text mscorelab;
	[HideInInspector]
	public Text score;


	/// <summary>
	/// Scene that RestartLevel reloads. It is separate from AS.MapMan.levelToLoad, which the map
	/// buttons and LoadSelected use.
	/// </summary>
	public string levelToLoad;

	/// <summary>
	/// Latched by holding U while pressing H (or E for unlimE). Nothing in this class clears them,
	/// so once set, Update refills health or energy to 100 every frame.
	/// </summary>
	public bool unlimH;
	public bool unlimE;

	/// <summary>
	/// AS must be set here before Start, Update or any button handler runs, because they all reach
	/// game state through it.
	/// </summary>
	public void Awake()
	{
		AllScripts = GameObject.Find("AllScripts");
		AS = AllScripts.GetComponentInChildren<allscripts>();
		if(Application.isPlaying) {
			buttonMenu.SetActive(true);
		}
	}
	public void Start()
	{

		// GameObject.Find only returns active objects, so the HUD is switched on before InitUI
		// looks up its bars and labels. InitUI switches it off again once they are cached.
		AS.InterfaceHub.GameHUD.SetActive(true);
		InitUI();
		// Caches the first Button found under each map entry. Start runs this after InitUI, so the
		// map buttons are looked up with the HUD already hidden again.
		M1BS = (Button)Mbutton1.GetComponentInChildren(typeof(Button));
		M2BS = (Button)Mbutton2.GetComponentInChildren(typeof(Button));
		M3BS = (Button)Mbutton3.GetComponentInChildren(typeof(Button));
		M4BS = (Button)Mbutton4.GetComponentInChildren(typeof(Button));
		M5BS = (Button)Mbutton5.GetComponentInChildren(typeof(Button));
		M6BS = (Button)Mbutton6.GetComponentInChildren(typeof(Button));
		M7BS = (Button)Mbutton7.GetComponentInChildren(typeof(Button));
		M8BS = (Button)Mbutton8.GetComponentInChildren(typeof(Button));
	}
	public void InitUI()
	{

		ebar = (Image)GameObject.Find("EBar").GetComponent(typeof(Image));
		hbar = (Image)GameObject.Find("HBar").GetComponent(typeof(Image));
		cbar = (Image)GameObject.Find("CBar").GetComponent(typeof(Image));
		tval = (Text)GameObject.Find("torchesVal").GetComponent(typeof(Text));
		evallab = (Text)GameObject.Find("EValue").GetComponent(typeof(Text));
		hvallab = (Text)GameObject.Find("HValue").GetComponent(typeof(Text));
		cvallab = (Text)GameObject.Find("CValue").GetComponent(typeof(Text));
		score = (Text)GameObject.Find("Score").GetComponent(typeof(Text));
		// When energy is merged into another stat or ignored, the whole energy bar group (the EBar
		// object's parent) is hidden.
		if(AS.sim.mergeEnergy || AS.sim.ignoreEnergy) {
			GameObject.Find("EBar").transform.parent.gameObject.SetActive(false);
		}
		AS.InterfaceHub.GameHUD.SetActive(false);
	}
	public void Update()

	{
		bool ii = true;
		// These three action icons are turned off at the start of every frame before the HUD
		// refresh.
		smashIcon.SetActive(false);
		unlockIcon.SetActive(false);
		flameIcon.SetActive(false);
		UpdateUI();
		// Only while a map is loaded and its intro panel is showing, Space or Return starts the
		// map via ReadyMap.
		if(AS.sim.map != null)
		if(AS.sim.MapS.introPanel.activeSelf)
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
				AS.sim.MapS.ReadyMap();
		if(Input.GetKeyDown(KeyCode.H) && Input.GetKey(KeyCode.U)) {
			unlimH = true;
		}
		if(Input.GetKeyDown(KeyCode.E) && Input.GetKey(KeyCode.U)) {
			unlimE = true;
		}


		// A plain H press refills health to 100 once. A press made while U is held also sets the
		// latch above, so it refills every frame from then on.
		if(Input.GetKeyDown(KeyCode.H)) {
			AS.sim.pHealth = 100;
		}
		if(Input.GetKeyDown(KeyCode.E)) {
			AS.sim.pEnergy = 100;
		}
		if(unlimH)
			AS.sim.pHealth = 100;
		if(unlimE)
			AS.sim.pEnergy = 100;

		// M flips the autoTS flag; the comparison with ii only selects the opposite value.
		if(Input.GetKeyDown(KeyCode.M)) {
			bool r = AS.sim.autoTS;
			if(r == ii) {

				AS.sim.autoTS = false;
			} else if(r == false) {
				AS.sim.autoTS = true;
			}
		}
		if(AS.sim.autoTS) {
			// The compass turns against the camera pivot's yaw. For example, a pivot at y = 90
			// sets the compass plane to y = -90, which is the same angle as 270.
			float ass = (AS.camD.pivot.transform.localEulerAngles.y * -1);

			Vector3 by = compassPlane.transform.localEulerAngles;
			by.y = ass;
			compassPlane.transform.localEulerAngles = by;
		}

	}
	public void GotPointsFX()
	{
		// Plays the points sound on the player controller's AudioSource and bursts 40 particles
		// from the UI effect.
		AS.sim.playerCont.GetComponent<AudioSource>().PlayOneShot(AS.Lsounds.points);
		pointsUIFX.GetComponent<ParticleSystem>().Emit(40);
	}

	public void UpdateUI()
	{
		// Negative stats are written back as 0, so the simulation never keeps a negative value
		// once the HUD has refreshed.
		if(AS.sim.pEnergy < 0)
			AS.sim.pEnergy = 0;
		if(AS.sim.pHealth < 0)
			AS.sim.pHealth = 0;
		if(AS.sim.pCoal < 0)
			AS.sim.pCoal = 0;
		// Each bar shows its stat out of 100. Image.fillAmount is clamped to the 0 to 1 range, so
		// values above 100 still show a full bar.
		ebar.fillAmount = (AS.sim.pEnergy / 100);
		hbar.fillAmount = (AS.sim.pHealth / 100);
		cbar.fillAmount = (AS.sim.pCoal / 100);

		evallab.text = RuntimeServices.op_Addition(string.Empty, AS.sim.pEnergy);
		// Only health is rounded for its label. Energy and coal are shown as their raw values
		// appended to an empty string.
		hvallab.text = RuntimeServices.op_Addition(string.Empty, Mathf.RoundToInt(AS.sim.pHealth));
		cvallab.text = RuntimeServices.op_Addition(string.Empty, AS.sim.pCoal);
		score.text = AS.sim.points.ToString();
		if(AS.sim.torchesLit > 0) {
			torchIcon.SetActive(true);
			tval.text = AS.sim.torchesLit.ToString();
		}
		// When no torches are lit, the torch icon is hidden and the count text is cleared.
		if(AS.sim.torchesLit <= 0) {
			torchIcon.SetActive(false);
			tval.text = null;
		}
	}

	/* SCENE LOADING FROM SELECTION */
	public void LoadSelected()
	{
		GameHUD.SetActive(false);
		Loading.SetActive(true);
		MainMenu.SetActive(false);
		// The flag is reset before the load, so it reads false when the chosen scene starts.
		AS.sim.mapinit = false;
		Application.LoadLevel(AS.MapMan.levelToLoad);
	}

	/// <summary>
	/// Toggles the help panel. Closing it brings back the button menu and title; opening it hides
	/// them and always closes the info panel.
	/// </summary>
	public void HelpPanel()
	{
		bool ii = true;
		bool r = Help.activeSelf;
		if(r == ii) {
			Help.SetActive(false);
			Info.SetActive(false);
			ButtonMenu.SetActive(true);
			Title.SetActive(true);
		} else if(r == false) {
			Help.SetActive(true);
			Info.SetActive(false);
			ButtonMenu.SetActive(false);
			Title.SetActive(false);
		}

	}

	/// <summary>
	/// Mirror of HelpPanel for the info panel: opening one closes the other.
	/// </summary>
	public void InfoPanel()
	{
		bool ii = true;
		bool r = Info.activeSelf;
		if(r == ii) {
			Help.SetActive(false);
			Info.SetActive(false);
			ButtonMenu.SetActive(true);
			Title.SetActive(true);
		} else if(r == false) {
			Help.SetActive(false);
			Info.SetActive(true);
			ButtonMenu.SetActive(false);
			Title.SetActive(false);

		}
	}
	public void InGPause()
	{
		// Pausing is refused while the fail or intro panel is up, or while the simulation is not
		// ready. Clearing simReady below also makes a second call do nothing until InGResume.
		if(!AS.sim.MapS.failPanel.activeSelf && !AS.sim.MapS.introPanel.activeSelf && AS.sim.simReady) {
			AS.sim.gamePaused = true;
			AS.sim.simReady = false;
			AS.sim.lockout = true;
			pauseMenu.SetActive(true);
			AS.sim.MapS.objPanel.SetActive(true);
			// AudioListener.pause stops all game audio until the resume, restart or quit paths set
			// it back to false.
			AudioListener.pause = true;
		}
	}
	public void InGRestart()
	{

		exitMess.SetActive(false);
		exitIcon.SetActive(false);
		GameHUD.SetActive(false);
		torchIcon.SetActive(false);
		AS.sim.MapS.objPanel.SetActive(false);
		pauseMenu.SetActive(false);
		Loading.SetActive(true);
		// The restart itself is handed to MapS.PrepRestart after the overlays are hidden and the
		// loading screen is shown. The gamePaused flag is left as it is here.
		AS.sim.MapS.PrepRestart();
		AudioListener.pause = false;
	}
	/// <summary>
	/// Undoes every flag InGPause set and hides the pause and objective panels.
	/// </summary>
	public void InGResume()
	{
		AS.sim.gamePaused = false;
		AS.sim.lockout = false;
		AS.sim.simReady = true;
		AS.sim.MapS.objPanel.SetActive(false);
		pauseMenu.SetActive(false);
		AudioListener.pause = false;
	}

	public void PrepLevelQuit()
	{

		// Moves the level stars back under the hub canvas. Passing false keeps their local
		// position, rotation and scale values relative to the new parent.
		lstars.transform.SetParent(AS.InterfaceHub.canvas.transform, false);
		lstars.SetActive(false);
		exitMess.SetActive(false);
		exitIcon.SetActive(false);
		torchIcon.SetActive(false);
		pauseMenu.SetActive(false);
		GameHUD.SetActive(false);
		AS.sim.MapS.objPanel.SetActive(false);
		AS.sim.MapS.failPanel.SetActive(false);
		// The ambient source is unmuted before its object is disabled, so it starts unmuted the
		// next time it is enabled.
		AS.Lsounds.ambient.GetComponent<AudioSource>().mute = false;
		AS.Lsounds.ambient.SetActive(false);
		StartCoroutine(LevelQuit());
	}
	/// <summary>
	/// Shows the exit message and icon half a second after the start, then hides only the message
	/// 2.25 seconds later; the icon stays visible.
	/// </summary>
	public IEnumerator ExitMessage()
	{
		yield return new WaitForSeconds(0.5F);
		exitMess.SetActive(true);
		exitIcon.SetActive(true);
		AS.sim.playerCont.GetComponent<AudioSource>().PlayOneShot(AS.Lsounds.points);
		yield return new WaitForSeconds(2.25F);
		exitMess.SetActive(false);
	}
	/// <summary>
	/// Coroutine that tears down the current level state and reloads levelToLoad with the loading
	/// screen shown. It repeats the same reset as LevelQuit.
	/// </summary>
	public IEnumerator RestartLevel()
	{


		torchIcon.SetActive(false);
		AS.sim.MapS.InitRot();
		GameHUD.SetActive(false);
		exitMess.SetActive(false);
		exitIcon.SetActive(false);
		AS.sim.MapS.winPanel.SetActive(false);
		yield return new WaitForSeconds(0.2F);
		// The reset below zeroes the character's x rotation and local y and z, then disables it.
		// It also drops every map, cell and helper reference so nothing from the old level stays
		// attached.
		Application.LoadLevel("blank");
		Vector3 charEuler = AS.sim.charCont.transform.localEulerAngles;
		charEuler.x = 0;
		AS.sim.charCont.transform.localEulerAngles = charEuler;
		Vector3 charPos = AS.sim.charCont.transform.localPosition;
		charPos.y = 0;
		AS.sim.charCont.transform.localPosition = charPos;
		Vector3 charPosZ = AS.sim.charCont.transform.localPosition;
		charPosZ.z = 0;
		AS.sim.charCont.transform.localPosition = charPosZ;
		AS.sim.charCont.SetActive(false);
		AS.sim.simReady = false;
		AS.sim.mapinit = false;
		AS.sim.MapS = null;
		AS.sim.map = null;
		AS.sim.northCell = null;
		AS.sim.eastCell = null;
		AS.sim.southCell = null;
		AS.sim.westCell = null;
		AS.sim.playerCell = null;
		AS.sim.touchedCell = null;
		AS.sim.walled = false;
		AS.ET = null;
		AS.CCM = null;
		AS.theComb = null;
		AS.CT = null;
		AS.WT = null;
		AS.MountPoint = null;
		AS.sim.ResetTally();
		AS.sim.actions = 0;
		AS.sim.stepsTaken = 0;
		AS.sim.points = 0;
		// Health and energy restart at 1, not 0, while points, coal, torches, actions and steps
		// restart at 0.
		AS.sim.pHealth = 1;
		AS.sim.pEnergy = 1;
		AS.sim.pCoal = 0;
		AS.sim.torchesLit = 0;
		Vector3 camEuler = AS.camD.pivot.transform.localEulerAngles;
		camEuler.y = 0;
		AS.camD.pivot.transform.localEulerAngles = camEuler;
		AS.sim.charDir = 0;
		AS.sim.CcharDir = 0;
		AS.sim.lookDir = 1;
		AS.KeyHandler.NoKeys();
		AS.UiKeyHandler.HideAllKeys();

		Loading.SetActive(true);
		AS.sim.mapinit = false;
		AS.sim.gamePaused = false;
		Application.LoadLevel(levelToLoad);
	}
	/// <summary>
	/// Same teardown as RestartLevel, except it waits 0.2 seconds before hiding the win panel. It
	/// ends on the main menu instead of reloading a level.
	/// </summary>
	public IEnumerator LevelQuit()
	{

		torchIcon.SetActive(false);
		yield return new WaitForSeconds(0.2F);
		AS.sim.MapS.winPanel.SetActive(false);
		exitMess.SetActive(false);
		exitIcon.SetActive(false);


		Application.LoadLevel("blank");
		Vector3 charEuler = AS.sim.charCont.transform.localEulerAngles;
		charEuler.x = 0;
		AS.sim.charCont.transform.localEulerAngles = charEuler;
		Vector3 charPos = AS.sim.charCont.transform.localPosition;
		charPos.y = 0;
		AS.sim.charCont.transform.localPosition = charPos;
		Vector3 charPosZ = AS.sim.charCont.transform.localPosition;
		charPosZ.z = 0;
		AS.sim.charCont.transform.localPosition = charPosZ;
		AS.sim.charCont.SetActive(false);
		AS.sim.simReady = false;
		AS.sim.mapinit = false;
		AS.sim.MapS = null;
		AS.sim.map = null;
		AS.sim.northCell = null;
		AS.sim.eastCell = null;
		AS.sim.southCell = null;
		AS.sim.westCell = null;
		AS.sim.playerCell = null;
		AS.sim.touchedCell = null;
		AS.sim.walled = false;
		AS.ET = null;
		AS.CCM = null;
		AS.theComb = null;
		AS.CT = null;
		AS.WT = null;
		AS.MountPoint = null;
		AS.sim.ResetTally();
		AS.sim.actions = 0;
		AS.sim.stepsTaken = 0;
		AS.sim.points = 0;
		AS.sim.pHealth = 1;
		AS.sim.pEnergy = 1;
		AS.sim.pCoal = 0;
		AS.sim.torchesLit = 0;
		Vector3 camEuler = AS.camD.pivot.transform.localEulerAngles;
		camEuler.y = 0;
		AS.camD.pivot.transform.localEulerAngles = camEuler;
		AS.sim.charDir = 0;
		AS.sim.CcharDir = 0;
		AS.sim.lookDir = 1;
		AS.KeyHandler.NoKeys();
		AS.UiKeyHandler.HideAllKeys();

		// After the reset, this leaves the loading screen, reopens the main menu, resumes audio
		// and starts the menu music. It also re-enables the character that the reset disabled.
		Loading.SetActive(false);
		MainMenu.SetActive(true);
		AudioListener.pause = false;
		AS.Lsounds.menuMusic.GetComponent<AudioSource>().Play();
		AS.sim.gamePaused = false;
		AS.sim.charCont.SetActive(true);
	}
	/// <summary>
	/// Logs a debug line and starts the menu music.
	/// </summary>
	public void FriggenPlay()
	{


		print("play shit");

		AS.Lsounds.menuMusic.GetComponent<AudioSource>().Play();

	}
	public void MyTest()
	{

		print("shit");
		print(TheSlider.value);

	}
	/// <summary>
	/// Takes the slider as a parameter, so it can be wired to a UI event that passes a Slider. It
	/// logs the slider's value and a debug string.
	/// </summary>
	public void TestSlider(Slider testSlide)
	{

		print(testSlide.value);
		print("shitDDD");

	}
	/// <summary>
	/// Runs only if map 1 is unlocked. It stores the scene name in MapMan.levelToLoad, so
	/// LoadSelected reloads the same map later, then loads that scene behind the loading screen.
	/// Map02 to Map06 follow the same pattern with their own lock flags and scene names.
	/// </summary>
	public void Map01()
	{
		if(AS.MapMan.m1Locked == false) {
			AS.MapMan.levelToLoad = AS.MapMan.m1SceneName;
			Loading.SetActive(true);
			MainMenu.SetActive(false);
			AS.sim.mapinit = false;
			Application.LoadLevel(AS.MapMan.m1SceneName);

		}
	}
	public void Map02()
	{
		if(AS.MapMan.m2Locked == false) {
			AS.MapMan.levelToLoad = AS.MapMan.m2SceneName;
			Loading.SetActive(true);
			MainMenu.SetActive(false);
			AS.sim.mapinit = false;
			Application.LoadLevel(AS.MapMan.m2SceneName);

		}
	}
	public void Map03()
	{
		if(AS.MapMan.m3Locked == false) {
			AS.MapMan.levelToLoad = AS.MapMan.m3SceneName;
			Loading.SetActive(true);
			MainMenu.SetActive(false);
			AS.sim.mapinit = false;
			Application.LoadLevel(AS.MapMan.m3SceneName);

		}
	}
	public void Map04()
	{
		if(AS.MapMan.m4Locked == false) {
			AS.MapMan.levelToLoad = AS.MapMan.m4SceneName;
			Loading.SetActive(true);
			MainMenu.SetActive(false);
			AS.sim.mapinit = false;
			Application.LoadLevel(AS.MapMan.m4SceneName);

		}
	}
	public void Map05()
	{
		if(AS.MapMan.m5Locked == false) {
			AS.MapMan.levelToLoad = AS.MapMan.m5SceneName;
			Loading.SetActive(true);
			MainMenu.SetActive(false);
			AS.sim.mapinit = false;
			Application.LoadLevel(AS.MapMan.m5SceneName);

		}
	}
	public void Map06()
	{
		if(AS.MapMan.m6Locked == false) {
			AS.MapMan.levelToLoad = AS.MapMan.m6SceneName;
			Loading.SetActive(true);
			MainMenu.SetActive(false);
			AS.sim.mapinit = false;
			Application.LoadLevel(AS.MapMan.m6SceneName);

		}
	}

}
