/*
 * Runs one level's scenario rules every frame once the shared simulation reports sim.mapinit.
 * Awake finds the shared allscripts hub and the GridCell on each door cell. Start seeds the
 * player's coal, health and energy. Scenario then reads the shared sim state: standing on a
 * tutorial trigger pauses the sim and shows tutorial two, exactly three lit torches open the door,
 * and standing on an exit marker starts Win and clears MapMan.m3Locked. The tutorial methods pause
 * sim.simReady and TutResume restores it. SenStarsRule and ScenHS turn sim.points into star icons
 * and a stored high score.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class map02_Scenario : MonoBehaviour {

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

	public bool exitOpen;

	public bool scenarioWon;

	[HideInInspector] public allscripts scripts;
	[HideInInspector] public GameObject AllScripts;

/// <summary>
/// Awake needs an object named "AllScripts" with an allscripts child, and both door cell objects
/// assigned, or the later lookups fail.
/// </summary>
public void Awake() {
		AllScripts = GameObject.Find ("AllScripts");
		scripts = AllScripts.GetComponentInChildren<allscripts> ();

		door1Script = door1cell.GetComponentInChildren<GridCell> ();
		door2Script = door2cell.GetComponentInChildren<GridCell> ();
}

	public void Start () {

		scenarioWon = false;

		scripts.sim.pCoal = 120;
		scripts.sim.pHealth = 100;
		scripts.sim.pEnergy = 20;
		}

	public void Update () {
	
		if (scripts.sim.mapinit) {
			Scenario ();
		}
		}

	public void Scenario(){

		// Unity's Vector3 == only tolerates tiny float differences, so the player must stand on a
		// trigger's own position.
		if (scripts.sim.playerObject.transform.position == tutorialTriggerA.transform.position || scripts.sim.playerObject.transform.position == tutorialTriggerB.transform.position) {
				scripts.sim.simReady = false;
				int z1 = -5;
				// Dropping both triggers to y = -5 moves them off the player's spot, so this block
				// runs once even though Scenario runs every frame.
				Vector3 pos42 = tutorialTriggerA.transform.position;
				pos42.y = z1;
				tutorialTriggerA.transform.position = pos42;
				int z2 = -5;
				Vector3 pos43 = tutorialTriggerB.transform.position;
				pos43.y = z2;
				tutorialTriggerB.transform.position = pos43;

			showT2 = true;
			ShowTutorialTwo ();
			}

		// exitOpen latches this so the exit message and door swap run once. The test is for
		// exactly three lit torches.
		if (scripts.sim.torchesLit == 3 && !exitOpen) {
			StartCoroutine (scripts.InterfaceHub.ExitMessage ());
			exitOpen = true;
			doorOpen.SetActive (true);
			doorClosed.SetActive (false);

			// Both door cells stop being walls and are retagged "cell", the grid side of swapping
			// the door objects.
			door1Script.isWall = false;
			door1Script.tag = "cell";

			door2Script.isWall = false;
			door2Script.tag = "cell";
		}
		
		if (scripts.sim.mapinit) {

				// scenarioWon latches the win, so Win starts only on the first frame the player
				// reaches either exit marker.
				if (!scenarioWon) {
					if (scripts.sim.playerObject.transform.position == exitMarkerA.transform.position || scripts.sim.playerObject.transform.position == exitMarkerB.transform.position) {
						scripts.sim.simReady = false;
						scenarioWon = true;
						int x1 = -5;
						Vector3 pos101 = exitMarkerA.transform.position;
						pos101.y = x1;
						exitMarkerA.transform.position = pos101;
						int x2 = -5;
						Vector3 pos102 = exitMarkerB.transform.position;
						pos102.y = x2;
						exitMarkerB.transform.position = pos102;

						StartCoroutine (scripts.sim.MapS.Win ());					
					}
				} 
				// This runs on every frame after the win, not once: m3Locked is cleared and
				// ManageLocked and ManageStars are called again each frame.
				if (scenarioWon) {
					scripts.MapMan.m3Locked = false;
					scripts.MapMan.ManageLocked ();
					scripts.MapMan.ManageStars ();
				}
			}
	}

	/// <summary>
	/// Hides all three star icons, then shows each one whose threshold points reaches. For example,
	/// thresholds 100, 200 and 300 with 250 points show ls1 and ls2.
	/// </summary>
	public void SenStarsRule(){

		scripts.InterfaceHub.ls1.SetActive (false);
		scripts.InterfaceHub.ls2.SetActive (false);
		scripts.InterfaceHub.ls3.SetActive (false);

		if (scripts.sim.points >= scripts.MapMan.m2star1val) {
			scripts.InterfaceHub.ls1.SetActive (true);
		}
		if (scripts.sim.points >= scripts.MapMan.m2star2val) {
			scripts.InterfaceHub.ls2.SetActive (true);
		}
		if (scripts.sim.points >= scripts.MapMan.m2star3val) {
			scripts.InterfaceHub.ls3.SetActive (true);
		}
	}

	/// <summary>
	/// Only a strictly higher score replaces m2HS and recomputes totals; a tie changes nothing.
	/// </summary>
	public void ScenHS(){
		if (scripts.sim.points > scripts.MapMan.m2HS) {
				scripts.MapMan.m2HS = scripts.sim.points;
				scripts.MapMan.TotalmScores ();
			}
	}

	/// <summary>
	/// Clears every tutorial flag and hides all four panels, but leaves sim.simReady as it is.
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

	public void ShowTutorialTwo(){
		scripts.sim.simReady = false;
		tut2.SetActive (true);
	}

	public void ShowTutorialThree(){
		scripts.sim.simReady = false;
		tut3.SetActive (true);
	}

	/// <summary>
	/// This is an iterator, so it does nothing unless it is started with StartCoroutine. The sim
	/// pauses at once and tut4 appears 0.5 seconds later.
	/// </summary>
	public IEnumerator ShowTutorialFour(){
		scripts.sim.simReady = false;
		yield return new WaitForSeconds(0.5f);
		tut4.SetActive (true);
	}

	/// <summary>
	/// Resumes the sim and hides tutorials two to four. When showT4 is set, it also repeats the
	/// door-opening steps and exit message, without setting exitOpen.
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
