/*
 * Runs the first map's tutorial and win check every frame once the map is initialised. Tutorial
 * panels appear when the player comes within 4.3 units of the torch, when the interact sound
 * becomes active, and once points are earned. Each panel pauses play by clearing simReady until
 * TutResume sets it again. Resuming after the points panel opens the door and makes both door
 * cells walkable. Reaching either exit ends the map and unlocks map 2.
 */
using UnityEngine;
using System.Collections;

public class map01_Scenario : MonoBehaviour{
	
	
public GameObject torch;//the torch itself needed for distance checks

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
public GameObject door1cell; //the cell that needs to become doorOpen
public GameObject door2cell; //the cell that needs to become doorOpen
public GridCell d1CS;
public GridCell d2CS;

public GameObject EX1;
public GameObject EX2;

public bool scenarioWon;
	
	
	
	[HideInInspector]
	public allscripts AS;
	[HideInInspector]
	public GameObject AllScripts;
	
	/// <summary>
	/// Both door objects need a GridCell among their children, cached here so TutResume can clear
	/// their wall flags.
	/// </summary>
	public virtual void  Awake (){
	AllScripts = GameObject.Find("AllScripts");
	AS = AllScripts.GetComponentInChildren<allscripts>();
		d1CS = door1cell.GetComponentInChildren<GridCell>();
		d2CS = door2cell.GetComponentInChildren<GridCell>();
	}
	
	/// <summary>
	/// Starting resources for this map: 30 coal, with health and energy at 100.
	/// </summary>
	public virtual void  Start (){
		
		scenarioWon = false;
		
		AS.sim.pCoal = 30;
		AS.sim.pHealth = 100;
		AS.sim.pEnergy =100;
		
	}
	

	
	
	public virtual void  Update (){
		
		if(AS.sim.mapinit){
		Scenario();
		}
		
	}
	
	public virtual void  Scenario (){
		
		bool itrue = true;
		
		player2torchDist = Vector3.Distance(AS.sim.playerObject.transform.position, torch.transform.position );
		
		// Requiring simReady keeps this panel from appearing while play is already paused.
		if(player2torchDist <= 4.3f && showT2 == false  && AS.sim.simReady == true){
			showT2 = true;
			Tut2();

		}
		
		// Can only follow the torch panel, because showT2 must already be set.
		if(AS.InterfaceHub.interactSound.activeInHierarchy == itrue && showT2 == itrue && showT3 == false){
			showT3 = true;
			Tut3();
		}
		
				if(AS.sim.points > 0 && showT4 == false){
					showT4 = true;
					StartCoroutine(Tut4());
				}
		

		
		if(AS.sim.mapinit){
			if(scenarioWon == false){
				// Uses Unity's Vector3 equality, which allows only a tiny tolerance, so the player
				// must sit on an exit's exact position.
				if(AS.sim.playerObject.transform.position == EX1.transform.position||AS.sim.playerObject.transform.position == EX2.transform.position){
					AS.sim.simReady = false;
					scenarioWon = true;
					// Only EX1 is dropped below the floor; EX2 stays where it is.
					EX1.transform.position = new Vector3(	EX1.transform.position.x, -5 ,	EX1.transform.position.z);

					StartCoroutine(AS.sim.MapS.Win());
				}
			}
		} 
		
		// Once won, this runs on every later frame, repeating the unlock and the star refresh.
		if(scenarioWon){
		AS.MapMan.m2Locked = false;
		AS.MapMan.ManageLocked();
		AS.MapMan.ManageStars();
		}
		
	}

	
	/// <summary>
	/// Clears all three stars, then lights each whose threshold the points reach; with thresholds
	/// 10, 20 and 30, 25 points lights ls1 and ls2.
	/// </summary>
	public virtual void  SenStarsRule (){
		AS.InterfaceHub.ls1.SetActive(false);
		AS.InterfaceHub.ls2.SetActive(false);
		AS.InterfaceHub.ls3.SetActive(false);
		if(AS.sim.points >= AS.MapMan.m1star1val){
			AS.InterfaceHub.ls1.SetActive(true);
		}
		if(AS.sim.points >= AS.MapMan.m1star2val){
			AS.InterfaceHub.ls2.SetActive(true);
		}
		if(AS.sim.points >= AS.MapMan.m1star3val){
			AS.InterfaceHub.ls3.SetActive(true);
		}
	}
	
	/// <summary>
	/// Replaces the high score only on a strictly higher total, then recomputes the summed scores.
	/// </summary>
	public virtual void  ScenHS (){
		if(AS.sim.points > AS.MapMan.m1HS){
			AS.MapMan.m1HS = AS.sim.points;
			AS.MapMan.TotalmScores();
		}
	}
	
public virtual void  ResetScenario (){
	showT1 = false;
	showT2 = false;
	showT3 = false;
	showT4 = false;
	tut1.SetActive(false);
	tut2.SetActive(false);
	tut3.SetActive(false);
	tut4.SetActive(false);
	print("scenario tut reset");
	}
	
	
public virtual void  Tut2 (){
	AS.sim.simReady = false;
	tut2.SetActive(true);
	}

public virtual void  Tut3 (){
	AS.sim.simReady = false;
	tut3.SetActive(true);
	}

public virtual IEnumerator  Tut4 (){
	AS.sim.simReady = false;
	yield return new WaitForSeconds(0.5f);
	tut4.SetActive(true);
	}


/// <summary>
/// Hides every panel; the door opens and both cells become walkable "cell" tiles only once showT4
/// is set.
/// </summary>
public virtual void  TutResume (){
	AS.sim.simReady = true;
	tut2.SetActive(false);
	tut3.SetActive(false);
	tut4.SetActive(false);
	if(showT4){
		StartCoroutine(AS.InterfaceHub.ExitMessage());
		tut4.SetActive(false);
		doorOpen.SetActive(true);
		doorClosed.SetActive(false);
		d1CS.isWall = false;
		d1CS.tag = "cell";
		d2CS.isWall = false;
		d2CS.tag = "cell";
	}
}
	
}
