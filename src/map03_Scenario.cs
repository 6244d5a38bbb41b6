/*
 * Runs another level's scenario every frame while sim.mapinit is true, using the same shared
 * allscripts hub and door cells. Start seeds zero coal, 100 health and 30 energy. Two or more lit
 * torches show tutorial two and open the exit door, latched by showT2. Reaching an exit marker
 * pauses the sim, clears MapMan.m4Locked and starts Win. After that, the unlock and star updates
 * repeat every frame. SenStarsRule and ScenHS score the level against MapMan's m3 thresholds and
 * high score.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class map03_Scenario : MonoBehaviour {

	public bool showT1;
	public GameObject tut1;

	public bool showT2;
	public GameObject tut2;

	public bool showT3;
	public GameObject tut3;

	public bool showT4;
	public GameObject tut4;

	public float player2torchDist;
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

	public bool scenarioWon;

	[HideInInspector] public allscripts scripts;
	[HideInInspector] public GameObject AllScripts;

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
		scripts.sim.pEnergy = 30;
		}

	public void Update () {
	
		if (scripts.sim.mapinit) {
			Scenario ();
		}
		}

	public void Scenario(){
		// showT2 latches this block. The first frame with at least two lit torches shows tutorial
		// two, starts the exit message and opens the door. ResetScenario clears showT2, which lets
		// this block run again.
		if (scripts.sim.torchesLit >= 2 && !showT2) {
			showT2 = true;
			Tut2 ();

			StartCoroutine (scripts.InterfaceHub.ExitMessage ());
			doorOpen.SetActive (true);
			doorClosed.SetActive (false);

			// Both door cells stop being walls and are retagged "cell", matching the swap from
			// closed to open door.
			door1Script.isWall = false;
			door1Script.tag = "cell";

			door2Script.isWall = false;
			door2Script.tag = "cell";
		}

		if (!scenarioWon) {
			// Reaching either exit marker wins regardless of torch count; scenarioWon keeps Win
			// from starting twice.
			if (scripts.sim.playerObject.transform.position == exitMarkerA.transform.position || scripts.sim.playerObject.transform.position == exitMarkerB.transform.position) {
				scripts.sim.simReady = false;
				scenarioWon = true;
				// Dropping both markers to y = -5 moves them off the player's position.
				int x1 = -5;
				Vector3 pos101 = exitMarkerA.transform.position;
				pos101.y = x1;
				exitMarkerA.transform.position = pos101;
				int x2 = -5;
				Vector3 pos102 = exitMarkerB.transform.position;
				pos102.y = x2;
				exitMarkerB.transform.position = pos102;

				// The unlock is applied here on the winning frame, then again by the block below
				// on the same frame and every frame after.
				scripts.MapMan.m4Locked = false;
				scripts.MapMan.ManageLocked ();

				StartCoroutine (scripts.sim.MapS.Win ());					
			}
		} 
		// Runs on every frame after the win, repeating the unlock, ManageLocked and ManageStars.
		if (scenarioWon) {
			scripts.MapMan.m4Locked = false;
			scripts.MapMan.ManageLocked ();
			scripts.MapMan.ManageStars ();
		}

	}

	/// <summary>
	/// Resets the three star icons, then shows each whose m3 threshold points meets or exceeds. For
	/// example, 150 points against 100, 200 and 300 shows only ls1.
	/// </summary>
	public void SenStarsRule(){

		scripts.InterfaceHub.ls1.SetActive (false);
		scripts.InterfaceHub.ls2.SetActive (false);
		scripts.InterfaceHub.ls3.SetActive (false);

		if (scripts.sim.points >= scripts.MapMan.m3star1val) {
			scripts.InterfaceHub.ls1.SetActive (true);
		}
		if (scripts.sim.points >= scripts.MapMan.m3star2val) {
			scripts.InterfaceHub.ls2.SetActive (true);
		}
		if (scripts.sim.points >= scripts.MapMan.m3star3val) {
			scripts.InterfaceHub.ls3.SetActive (true);
		}
	}

	/// <summary>
	/// Stores sim.points as m3HS only when it is strictly higher, then recomputes the totals.
	/// </summary>
	public void ScenHS(){
		if (scripts.sim.points > scripts.MapMan.m3HS) {
			scripts.MapMan.m3HS = scripts.sim.points;
			scripts.MapMan.TotalmScores ();
		}
	}

	/// <summary>
	/// Clears all four tutorial flags and hides their panels. Clearing showT2 re-arms the torch
	/// block in Scenario.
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

	/// <summary>
	/// Pauses the sim until TutResume sets simReady back to true.
	/// </summary>
	public void Tut2(){
		scripts.sim.simReady = false;
		tut2.SetActive (true);
	}

	public void Tut3(){
		scripts.sim.simReady = false;
		tut3.SetActive (true);
	}

	/// <summary>
	/// This is an iterator, so it runs only through StartCoroutine. The pause is immediate, and
	/// tut4 shows after half a second.
	/// </summary>
	public IEnumerator Tut4(){
		scripts.sim.simReady = false;
		yield return new WaitForSeconds(0.5f);
		tut4.SetActive (true);
	}

	/// <summary>
	/// Resumes the sim and hides tutorials two to four. With showT4 set, it also replays the exit
	/// message and door opening.
	/// </summary>
	public void TutResume(){
			scripts.sim.simReady = true;
			tut2.SetActive (false);
			tut3.SetActive (false);
			tut4.SetActive (false);
			if (showT4) {

				StartCoroutine (scripts.InterfaceHub.ExitMessage ());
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
