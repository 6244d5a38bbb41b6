/*
 * Runs a keyed-exit level's scenario every frame while sim.mapinit is true. Start seeds zero coal,
 * 100 health and 40 energy. The exit opens, once, only when two or more torches are lit and
 * KeyHandler reports key 3 or key 4; OpenExit then swaps the door and frees its cells. Reaching an
 * exit marker pauses the sim, clears MapMan.m5Locked, calls ManageLocked and starts Win. After the
 * win only ManageStars repeats each frame. SenStarsRule and ScenHS score against the m4 values.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class map04_Scenario : MonoBehaviour {

	public bool showT1;
	public GameObject tut1;

	public bool showT2;
	public GameObject tut2;

	public bool showT3;
	public GameObject tut3;

	public bool showT4;
	public GameObject tut4;

	public float player2Trig1Dist;
	public GameObject doorClosed;
	public GameObject doorOpen;
	public GameObject door1cell;
	public GameObject door2cell;
	public GridCell door1Script;
	public GridCell door2Script;

	public GameObject tutorialTriggerA;
	public GameObject tutorialTriggerB;

	public GameObject exitMarkerA;
	public GameObject exitMarkerB;

	public GameObject trig1;

	public bool exitOpen;

	public bool scenarioWon;

	[HideInInspector] public allscripts scripts;
	[HideInInspector] public GameObject AllScripts;

/// <summary>
/// The lookups here need an "AllScripts" object with an allscripts child and both door cells
/// assigned before Start and Update read them.
/// </summary>
public void Awake() {
		AllScripts = GameObject.Find ("AllScripts");
		scripts = AllScripts.GetComponentInChildren<allscripts> ();

		door1Script = door1cell.GetComponentInChildren<GridCell> ();
		door2Script = door2cell.GetComponentInChildren<GridCell> ();
}

	public void Start () {

		scenarioWon = false;

		scripts.sim.pCoal = 0;
		scripts.sim.pHealth = 100;
		scripts.sim.pEnergy = 40;
		}

	public void Update () {
	
		if (scripts.sim.mapinit) {
			Scenario ();
		}
		}

	public void Scenario(){

		// All of these must hold: at least two lit torches, showT2 false and the exit not yet
		// open. Then either key is enough. For example, three torches with only hasKey4 opens the
		// exit, and three torches with no key waits.
		if (scripts.sim.torchesLit >= 2 && !showT2 && !exitOpen) {
			if (scripts.KeyHandler.hasKey3 || scripts.KeyHandler.hasKey4) {
				exitOpen = true;
				OpenExit ();
			}
		}

		if (!scenarioWon) {
			// Reaching an exit marker wins without any torch or key test; scenarioWon keeps this
			// to one frame.
			if (scripts.sim.playerObject.transform.position == exitMarkerA.transform.position || scripts.sim.playerObject.transform.position == exitMarkerB.transform.position) {
				scripts.sim.simReady = false;
				scenarioWon = true;
				// Moving both markers to y = -5 takes them off the player's position after the
				// win.
				int x1 = -5;
				Vector3 pos101 = exitMarkerA.transform.position;
				pos101.y = x1;
				exitMarkerA.transform.position = pos101;
				int x2 = -5;
				Vector3 pos102 = exitMarkerB.transform.position;
				pos102.y = x2;
				exitMarkerB.transform.position = pos102;

				scripts.MapMan.m5Locked = false;
				scripts.MapMan.ManageLocked ();

				StartCoroutine (scripts.sim.MapS.Win ());					
			}
		} 
		// After the win, only ManageStars repeats each frame; the unlock above runs once.
		if (scenarioWon) {
			scripts.MapMan.ManageStars ();
		}

	}

	/// <summary>
	/// Starts the exit message, shows the open door and makes both door cells non-wall cells tagged
	/// "cell".
	/// </summary>
	public void OpenExit(){
		StartCoroutine (scripts.InterfaceHub.ExitMessage ());
		
		doorOpen.SetActive (true);
		doorClosed.SetActive (false);

		door1Script.isWall = false;
		door1Script.tag = "cell";

		door2Script.isWall = false;
		door2Script.tag = "cell";
	}

	/// <summary>
	/// Hides all star icons, then shows those whose m4 threshold points reaches. For example, 300
	/// points against 100, 200 and 300 shows all three.
	/// </summary>
	public void SenStarsRule(){

		scripts.InterfaceHub.ls1.SetActive (false);
		scripts.InterfaceHub.ls2.SetActive (false);
		scripts.InterfaceHub.ls3.SetActive (false);

		if (scripts.sim.points >= scripts.MapMan.m4star1val) {
			scripts.InterfaceHub.ls1.SetActive (true);
		}
		if (scripts.sim.points >= scripts.MapMan.m4star2val) {
			scripts.InterfaceHub.ls2.SetActive (true);
		}
		if (scripts.sim.points >= scripts.MapMan.m4star3val) {
			scripts.InterfaceHub.ls3.SetActive (true);
		}
	}

	/// <summary>
	/// Only a strictly higher score overwrites m4HS and recomputes the totals.
	/// </summary>
	public void ScenHS(){
		if (scripts.sim.points > scripts.MapMan.m4HS) {
			scripts.MapMan.m4HS = scripts.sim.points;
			scripts.MapMan.TotalmScores ();
		}
	}

	/// <summary>
	/// Clears all tutorial flags and hides their four panels; the sim pause state is left
	/// unchanged.
	/// </summary>
	public void ResetScenario(){
		showT1 = false;
		showT2 = false;
		showT3 = false;
		showT4 = false;
		tut1.SetActive (false);
		tut2.SetActive (false);
		tut3.SetActive (false);
		tut4.SetActive (false);
		print ("scenario tut reset");
	}

	public void Tut2(){
		scripts.sim.simReady = false;
		tut2.SetActive (true);
	}

	public void Tut3(){
		scripts.sim.simReady = false;
		tut3.SetActive (true);
	}

	/// <summary>
	/// This is an iterator, so it runs only via StartCoroutine. It pauses at once and shows tut4
	/// after 0.5 seconds.
	/// </summary>
	public IEnumerator Tut4(){
		scripts.sim.simReady = false;
		yield return new WaitForSeconds(0.5f);
		tut4.SetActive (true);
	}

	/// <summary>
	/// Resumes the sim and hides tutorials two to four. With showT4 set, it swaps the door and
	/// frees its cells like OpenExit, but starts no exit message and leaves exitOpen unset.
	/// </summary>
	public void TutResume(){
			scripts.sim.simReady = true;
			tut2.SetActive (false);
			tut3.SetActive (false);
			tut4.SetActive (false);
			if (showT4) {
				tut4.SetActive (false);
				doorOpen.SetActive (true);
				doorClosed.SetActive (false);

				door1Script.isWall = false;
				door1Script.tag = "cell";

				door2Script.isWall = false;
				door2Script.tag = "cell";
			}
	
	}
}
