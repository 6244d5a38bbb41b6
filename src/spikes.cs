/*
 * Runs a spike trap on one grid cell that cycles through raised and lowered states and hurts the
 * player standing on it while raised. Start sets the cycle to offset and binds the trap to its
 * GridCell by position name. Auto traps step themselves on a timer through AutoTurn, while other
 * traps step when EnemyTurn is called. SetPosition moves the fz child to match each state, plays
 * its sound and triggers ChkForPlayer, which takes health and energy once per state through
 * didHit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[ExecuteInEditMode]
public class spikes : MonoBehaviour {
[HideInInspector]public allscripts AS;
[HideInInspector]public GameObject AllScripts;

public int cellX;
public int cellZ;
public GameObject myCell;
public GridCell CS;

public bool auto = false;
public float autoDly = 0;
public bool autoing = false;
public string locName;
public string findName;
public int newxz;

public bool didHit = false;
public int offset = 0;
public int states = 2;
public int cycleState = 0;
public GameObject fz;

public AudioClip setSnd;
public AudioClip upSnd;
public AudioClip hitSnd;

/// <summary>
/// The component also runs in edit mode, and AS stays null whenever no AllScripts object is found.
/// </summary>
public void Awake(){
				AllScripts = GameObject.Find("AllScripts");
				if(AllScripts != null){
						AS = AllScripts.GetComponentInChildren<allscripts>();
				}
}

public void Start(){
				// offset sets the starting phase within the 0 to states cycle.
				cycleState = offset;
				GetLoc();
				AttachToCell();
}

public void GetLoc(){

				cellX = (int)transform.position.x;
				cellZ = (int)transform.position.z;
				locName = cellX.ToString() + "x_y" + cellZ.ToString();

}

public void AttachToCell(){

				myCell = GameObject.Find(locName);

				if(myCell != null){

						CS = myCell.GetComponentInChildren<GridCell>();

						if(CS.cellState >= 0){
						}
        
				}

}

public void Update () {
          // Auto traps keep testing every frame while raised in state 1, so walking onto a raised
          // spike still hits.
          if(cycleState == 1 && auto && !didHit){
          								StartCoroutine(ChkForPlayer());
          }

		// autoing keeps a single AutoTurn running; it is cleared after each wait, so an unrevealed
		// trap checks again until its cell is revealed.
		if(auto && !autoing && Application.isPlaying && AS.sim.simReady){

            		StartCoroutine(AutoTurn());

		}

		// Manual traps test the player during the enemy turn while in state 1 or 2.
		if(!auto && AS.sim.useAnim && Application.isPlaying && AS.sim.simReady && AS.sim.enemyTurn){
			
				if(cycleState == 1 || cycleState == 2){
                			
                 			StartCoroutine(ChkForPlayer());						

				}
		}



}



public void LateUpdate () {

}


public IEnumerator AutoTurn(){

				bool t = true;
				autoing = true;
				yield return new WaitForSeconds(autoDly);

				// Only a revealed cell steps. For example, with states 2, an auto trap at 2 goes
				// to 3 and wraps to 0, and SetPosition then moves it on to 1.
				if(Application.isPlaying && CS.revealed == t){
            			yield return new WaitForSeconds(0.12f);
            			cycleState++;
           				if(cycleState > states){cycleState = 0;}
            			SetPosition();
            	}
				autoing = false;
}


public IEnumerator EnemyTurn(){

				bool t = true;

				// Manual traps step one state per call after a 0.12 s delay and wrap to 0 once
				// past states.
				if(Application.isPlaying && CS.revealed == t && !auto){
            			yield return new WaitForSeconds(0.12f);
            			cycleState++;
           				if(cycleState > states){cycleState = 0;}
            			SetPosition();

            	}
}

public IEnumerator ChkForPlayer(){

				// didHit limits damage to once until SetPosition clears it on the next state
				// change. The player's position must equal the trap's for a hit.
				if(AS.sim.playerObject.transform.position == transform.position && !didHit  && AS.sim.simReady){
                				didHit = true;

                                 				Instantiate(AS.sim.playerHit, transform.position, transform.rotation);
                								AS.sim.pHealth -= AS.sim.spikeHealthCost;
                								AS.sim.pEnergy -= AS.sim.spikeEnergyCost;

					GetComponent<AudioSource>().PlayOneShot(hitSnd, 1);

					yield return new WaitForSeconds(0.1f);
					AS.sim.playerCont.GetComponent<AudioSource>().PlayOneShot(AS.Lsounds.playerHit, 0.7f);

				}


}


public void SetPosition(){

				// Auto traps never rest in state 0, so they alternate between 1 and 2.
				if(auto && cycleState == 0){
						didHit = false;
						cycleState = 1;
				}

			Vector3 fzPos;
			// fz's local y shows the state: -0.7 is down, -0.11 is fully up, and -0.35 (or -0.45
			// for auto) is part way.
			switch(cycleState){
					   	case 0:
                  					didHit = false;
                   					fzPos = fz.transform.localPosition;
                   					fzPos.y = -0.7f;
                   					fz.transform.localPosition = fzPos;
	
                   					GetComponent<AudioSource>().PlayOneShot(setSnd, 1);
                   					break;
                   		
                		case 1:
                   					didHit = false;
                   					fzPos = fz.transform.localPosition;
                   					fzPos.y = -0.11f;
                   					fz.transform.localPosition = fzPos;
                   					GetComponent<AudioSource>().PlayOneShot(upSnd, 0.7f);
                  					StartCoroutine(ChkForPlayer());
              						break;
                 		case 2:
                   					didHit = false;
                   					// Only manual traps check the player in state 2; an auto trap
                   					// here deals no damage.
                   					if(!auto){fzPos = fz.transform.localPosition; fzPos.y = -0.35f; fz.transform.localPosition = fzPos;}
                   					if(auto){fzPos = fz.transform.localPosition; fzPos.y = -0.45f; fz.transform.localPosition = fzPos;}
                   					
                   					GetComponent<AudioSource>().PlayOneShot(setSnd, 1);
                   					if(!auto){StartCoroutine(ChkForPlayer());}
              						break;
      			}
      			
}


}
