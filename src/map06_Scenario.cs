/*
 * Runs a level whose exit depends on lit torches, every frame while sim.mapinit is true, with no
 * door cells to free. Start seeds zero coal, 100 health and 100 energy. Awake finds a DoorScript
 * on each exit door object, and either one reporting open starts the exit message once, latched by
 * exitOpen. Standing on an exit marker either wins, clearing MapMan.m7Locked and starting Win, or
 * starts FailObj. ManageStars repeats each frame after the win, and TutResume also hides
 * failObjPanel.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class map06_Scenario : MonoBehaviour {

	public bool showT1;
	public GameObject tut1;

	public bool showT2;
	public GameObject tut2;

	public bool showT3;
	public GameObject tut3;

	public bool showT4;
	public GameObject tut4;

	public float player2Trig1Dist;
	public GameObject exDoor1;
	public GameObject exDoor2;

	public DoorScript exitDoor1Script;
	public DoorScript exitDoor2Script;

	public GameObject tutorialTriggerA;
	public GameObject tutorialTriggerB;

	public GameObject exitMarkerA;
	public GameObject exitMarkerB;

	public GameObject trig1;

	public bool exitOpen;

	public bool scenarioWon;

	public bool objFailed;

	public GameObject failObjPanel;

	[HideInInspector] public allscripts scripts;
	[HideInInspector] public GameObject AllScripts;

public void Awake() {
		AllScripts = GameObject.Find ("AllScripts");
		scripts = AllScripts.GetComponentInChildren<allscripts> ();
	// Each exit door object must hold a DoorScript in itself or a child, since Scenario reads its
	// open flag every frame.
	exitDoor1Script = exDoor1.GetComponentInChildren<DoorScript> ();
	exitDoor2Script = exDoor2.GetComponentInChildren<DoorScript> ();

	}

	public void Start () {

		scenarioWon = false;

		scripts.sim.pCoal = 0;
		scripts.sim.pHealth = 100;
		scripts.sim.pEnergy = 100;
		}

	public void Update () {
	
		if (scripts.sim.mapinit) {
			Scenario ();
		}
		}

	public void Scenario(){

		// ------------- Door Opening ------------- \\ 

		if (!exitOpen) {
			// exitOpen latches this, so the exit message starts only on the first frame either
			// door is open.
			if (exitDoor1Script.open || exitDoor2Script.open) {
				exitOpen = true;
				OpenExit ();
				}
		}



		// ----------- EXIT -------------- \\

		if (!scenarioWon) {
			if (scripts.sim.playerObject.transform.position == exitMarkerA.transform.position || scripts.sim.playerObject.transform.position == exitMarkerB.transform.position) {
				// Two or more lit torches win; fewer start FailObj once each time the player
				// reaches the exit, latched by objFailed until the player leaves it.
				if (scripts.sim.torchesLit >= 2) {
					scripts.sim.simReady = false;
					scenarioWon = true;
					// Both markers drop to y = -5, off the player's position, after a win.
					int x1 = -5;
					Vector3 pos101 = exitMarkerA.transform.position;
					pos101.y = x1;
					exitMarkerA.transform.position = pos101;
					int x2 = -5;
					Vector3 pos102 = exitMarkerB.transform.position;
					pos102.y = x2;
					exitMarkerB.transform.position = pos102;

					// The next map is unlocked only on the winning frame; later frames only call
					// ManageStars.
					scripts.MapMan.m7Locked = false;
					scripts.MapMan.ManageLocked ();

					StartCoroutine (scripts.sim.MapS.Win ());	
				}
				if (scripts.sim.torchesLit < 2 && !objFailed) {
					objFailed = true;
					StartCoroutine (scripts.sim.MapS.FailObj ());
				}
			} else {
				// Any frame off both markers re-arms FailObj for the next visit.
				objFailed = false;
			}
		} 
		if (scenarioWon) {
			scripts.MapMan.ManageStars ();
		}
	}

	public void BadObj(){
	}

	/// <summary>
	/// This only starts the exit message; no door objects or cells change in this level.
	/// </summary>
	public void OpenExit(){
		StartCoroutine (scripts.InterfaceHub.ExitMessage ());
	}

	/// <summary>
	/// Hides all three star icons, then shows each whose m6 threshold points reaches. For example,
	/// 250 points against 100, 200 and 300 shows ls1 and ls2.
	/// </summary>
	public void SenStarsRule(){

		scripts.InterfaceHub.ls1.SetActive (false);
		scripts.InterfaceHub.ls2.SetActive (false);
		scripts.InterfaceHub.ls3.SetActive (false);

		if (scripts.sim.points >= scripts.MapMan.m6star1val) {
			scripts.InterfaceHub.ls1.SetActive (true);
		}
		if (scripts.sim.points >= scripts.MapMan.m6star2val) {
			scripts.InterfaceHub.ls2.SetActive (true);
		}
		if (scripts.sim.points >= scripts.MapMan.m6star3val) {
			scripts.InterfaceHub.ls3.SetActive (true);
		}
	}

	/// <summary>
	/// Only a strictly higher score replaces m6HS and recomputes the totals.
	/// </summary>
	public void ScenHS(){
		if (scripts.sim.points > scripts.MapMan.m6HS) {
			scripts.MapMan.m6HS = scripts.sim.points;
			scripts.MapMan.TotalmScores ();
		}
	}

	/// <summary>
	/// Clears all tutorial flags and hides their panels, leaving objFailed and failObjPanel as they
	/// are.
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
	/// This is an iterator, so it runs only through StartCoroutine. The pause is immediate, and
	/// tut4 shows after 0.5 seconds.
	/// </summary>
	public IEnumerator Tut4(){
		scripts.sim.simReady = false;
		yield return new WaitForSeconds(0.5f);
		tut4.SetActive (true);
	}

	/// <summary>
	/// Resumes the sim, hides tutorials two to four and closes failObjPanel, so one call also
	/// dismisses a failed objective.
	/// </summary>
	public void TutResume(){
			scripts.sim.simReady = true;
			tut2.SetActive (false);
			tut3.SetActive (false);
			tut4.SetActive (false);
		failObjPanel.SetActive (false);
	
	}
}
