/*
 * Drives a grid enemy that holds one named cell. Each enemy turn it walks one cell straight ahead
 * and reverses at walls. It attacks a player who stands beside or behind it, and it is destroyed
 * by a key press while it stands in front of the player. Start finds its cell from its position,
 * and Update marks that cell as a wall and works out vulnerability again each frame. EnemyTurn
 * runs SeeTest, MoveMe and ChkInAttackSpace in that order, and all shared game state is read
 * through the allscripts object found in Awake.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]public class spider : MonoBehaviour {

[HideInInspector]public allscripts AS;
[HideInInspector]public GameObject AllScripts;

/// <summary>
/// Looks up the shared allscripts component once, before Start or Update read AS.sim. The
/// AllScripts object must exist in the scene, because the result is used without a null check.
/// </summary>
public void Awake(){
				AllScripts = GameObject.Find("AllScripts");
				AS = AllScripts.GetComponentInChildren<allscripts>();
}

public int cellX;
public int cellZ;
public GameObject myCell;
public GridCell SCS;
public GameObject testCell;
public GridCell STCS;
public string locName;
public string findName;
public int newxz;
public GameObject homeWeb;
public cobweb HWS;
public GameObject Ndep;
public GridCell Nds;
public GameObject Edep;
public GridCell Eds;
public GameObject Sdep;
public GridCell Sds;
public GameObject Wdep;
public GridCell Wds;
public int timesMoved = 0;

public GameObject head;
public GameObject body;
public GameObject hitPlayerFX;
public GameObject hitPlayerSound;
public GameObject dieSound;
public GameObject webKillSound;

public bool killWeb = false;

public Vector3 rayPos;
public RaycastHit testHit;
public bool seeWall;
public bool seePlayer;
public int playerDir;
public bool canAttack;
public bool didAttack;
public bool amVulnerable;
public bool attackZone;


/// <summary>
/// The order matters here: GetLoc builds locName, which AttachToCell and GetDependants both read.
/// homeWeb must be assigned, since its cobweb component is fetched without a check.
/// </summary>
public void Start () {

				GetLoc();
				AttachToCell();
				GetDependants();

				HWS = homeWeb.GetComponentInChildren<cobweb>();
				

}

/// <summary>
/// The int cast truncates toward zero. A spider at x 3.9, z 5.2 gets cellX 3, cellZ 5 and locName
/// "3x_y5", which is the name format grid cells are looked up by.
/// </summary>
public void GetLoc(){

				cellX = (int)transform.position.x;
				cellZ = (int)transform.position.z;
				locName = cellX.ToString() + "x_y" + cellZ.ToString();

}



public void Update () {
	
	// The occupied cell is claimed again every frame so it keeps blocking other movers. MoveMe and
	// both death paths release it before the spider leaves.
	SCS.isWall = true;
	myCell.tag = "wall";

    // These flags are reset every frame. seeWall starts true, so MoveMe only moves if SeeTest, in
    // that same turn, saw an open cell.
    didAttack = false;
    canAttack = false;
    
    seeWall = true;
    seePlayer= false;
	amVulnerable = false;
    attackZone = false;

    // ChkVulnerable only ever sets amVulnerable to true, which is why it was cleared just above.
    ChkVulnerable();
    
    // While the spider sits directly in front of the player, this shows the interact sound object,
    // the smash icon and the raised interact overlay on its cell.
    if(amVulnerable){ 

				AS.InterfaceHub.interactSound.SetActive(true);
				AS.InterfaceHub.smashIcon.SetActive(true); 
	
				SCS.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.interact; 
                Vector3 overlayPos = SCS.cellOverlayObj.transform.localPosition;
                overlayPos.y = -2;
                SCS.cellOverlayObj.transform.localPosition = overlayPos; 
                SCS.cellOverlayObj.GetComponent<Renderer>().enabled = true;
    }
					// rayPos is read by SeeTest and testDir, so they cast from the head position
					// taken at the last Update.
					rayPos = head.transform.position;
	
}

public void LateUpdate () {

				// Lifts the body to y 0.5 while the spider rests on its home web and drops it to
				// ground level anywhere else.
				if(transform.position == homeWeb.transform.position){
						Vector3 bodyPos = body.transform.position;
						bodyPos.y = 0.5f;
						body.transform.position = bodyPos;
				}else{
						Vector3 bodyPos = body.transform.position;
						bodyPos.y = 0;
						body.transform.position = bodyPos;
				}


				// && binds tighter than ||, so either key counts only while amVulnerable is true.
				if(Input.GetKeyDown(KeyCode.Space) && amVulnerable || Input.GetKeyDown(KeyCode.Return) && amVulnerable ){
                				// killWeb stops a repeated press from starting DoKillWeb a second
                				// time during its 0.35 s wait.
                				if(transform.position == homeWeb.transform.position && !killWeb){
                								killWeb = true;
                								StartCoroutine(DoKillWeb());
                				}
                				// Away from the web the spider dies at once. Its cell is released
                				// before Destroy so it stops reading as a wall, and enemiesInPlay
                				// drops by one.
                				if(transform.position != homeWeb.transform.position){
                                    SCS.isWall = false;
                                    myCell.tag = "cell";
                								Instantiate(hitPlayerFX, transform.position, Quaternion.identity);
                								Instantiate(dieSound, transform.position, transform.rotation);
                								AS.sim.enemiesInPlay--;
                								Destroy(gameObject);
               					}
				}
}



/// <summary>
/// Holds sim.lockout for the whole sequence. It releases the spider's cell, hides the body and
/// waits 0.35 s. It then releases the web's cell, destroys both web and spider, and decrements
/// enemiesInPlay once.
/// </summary>
public IEnumerator DoKillWeb(){
        AS.sim.lockout = true;
        SCS.isWall = false;
        myCell.tag = "cell";

        Instantiate(dieSound, AS.sim.playerObject.transform.position, transform.rotation);
        Instantiate(hitPlayerFX, transform.position, transform.rotation);
        body.SetActive(false);
        yield return new WaitForSeconds(0.35f);

        Instantiate(webKillSound, transform.position, transform.rotation);

        HWS.myCell.tag = "cell";
        HWS.WCS.isWall = false;
        Destroy(homeWeb);

        AS.sim.lockout = false;
        AS.sim.enemiesInPlay--;
        Destroy(gameObject);
}




/// <summary>
/// Draws, for debugging, the 0.6-unit ray that SeeTest casts. The rounded y angle must be exactly
/// 0, 90, 180 or 270, or nothing is drawn.
/// </summary>
public void testDir(){

				int dir = Mathf.RoundToInt(transform.localEulerAngles.y);
				
				if(dir == 0){Debug.DrawRay(rayPos, Vector3.forward * 0.6f, Color.green);}
		        if(dir == 90){Debug.DrawRay(rayPos, Vector3.right * 0.6f, Color.green);}
		        if(dir == 180){Debug.DrawRay(rayPos, Vector3.back * 0.6f, Color.green);}
		        if(dir == 270){Debug.DrawRay(rayPos, Vector3.left * 0.6f, Color.green);}
		        
}

public void EnemyTurn(){

				bool t = true;
				
				// Undoes the 2.35 y stretch that AttackPlayer applies.
				Vector3 scale = transform.localScale;
				scale.y = 1;
				transform.localScale = scale;
				// doThe body anim to "not angry"
				
				SeeTest();
				// SeeTest must run first because MoveMe reads seeWall and seePlayer.
				// ChkInAttackSpace runs after the move so it tests the new position. amVulnerable
				// still comes from the last Update.
				MoveMe();
				ChkInAttackSpace();

				if(attackZone == t && !amVulnerable){                                         
                 				if(SCS.cellState >= 0){
                 								SCS.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.state_0;
                 				}
                				
                				Vector3 overlayPos = SCS.cellOverlayObj.transform.localPosition;
                				overlayPos.y = -2;
                				SCS.cellOverlayObj.transform.localPosition = overlayPos; 
                				SCS.cellOverlayObj.GetComponent<Renderer>().enabled = true;
                   				
                                StartCoroutine(AttackPlayer());

                }
               	
               	timesMoved ++;
               	
}

/// <summary>
/// didAttack blocks a second attack only until Update clears it on the next frame. lockout covers
/// the 0.2 s windup and is lifted once the hit lands, and the 2.35 y scale shows the strike for
/// 0.55 s.
/// </summary>
public IEnumerator AttackPlayer(){

             	if(!didAttack){

             			AS.sim.lockout = true;
             			didAttack = true;
             			yield return new WaitForSeconds(0.2f);

             					// do the body anim to killOn
             			Vector3 scale = transform.localScale;
             			scale.y = 2.35f;
             			transform.localScale = scale;
						Instantiate(hitPlayerFX, AS.sim.playerObject.transform.position, Quaternion.identity);
                     	Instantiate(hitPlayerSound, AS.sim.playerObject.transform.position, transform.rotation);
                     	GetComponent<AudioSource>().Play();
             			AS.sim.lockout = false;
             			yield return new WaitForSeconds(0.55f);

             			scale = transform.localScale;
             			scale.y = 1;
             			transform.localScale = scale;
             	}

              	// Hides the overlay that EnemyTurn turned on, whether or not this call attacked.
              	SCS.cellOverlayObj.GetComponent<Renderer>().enabled = false;

}

public void MoveMe(){

				if(!seeWall && !seePlayer && !amVulnerable ){

						// The old cell is released before the step so it stops reading as a wall.
						SCS.isWall = false;
						myCell.tag = "cell";

						// Steps one unit along the heading: 0 adds 1 to z, 90 adds 1 to x, 180 and
						// 270 subtract. For example, from (4, 0, 5) facing 90 it ends at (5, 0, 5)
						// and claims "5x_y5".
						int dir = Mathf.RoundToInt(transform.localEulerAngles.y);
						Vector3 pos = transform.position;

						if(dir == 0){pos.z = pos.z+1;}
		        		if(dir == 90){pos.x = pos.x+1;}
		        		if(dir == 180){pos.z = pos.z-1;}
		        		if(dir == 270){pos.x = pos.x-1;}
		        		transform.position = pos;

		        		GetComponent<AudioSource>().Play();

		        		// y is forced to 0 after the step. GetLoc, AttachToCell and GetDependants
		        		// must then run again so SCS and the neighbour fields refer to the new
		        		// cell.
		        		pos = transform.position;
		        		pos.y = 0;
		        		transform.position = pos;
						GetLoc();
						AttachToCell();
						GetDependants();

				}
}

/// <summary>
/// Sets attackZone when the spider stands on any of the three player neighbour cells that the
/// player's facing does not point at. For facing 0 these are east, south and west. The cell
/// straight ahead is ChkVulnerable's case instead, and any facing off the four values leaves
/// attackZone false.
/// </summary>
public void ChkInAttackSpace(){

				int pDir = Mathf.RoundToInt(AS.sim.playerCont.transform.localEulerAngles.y);

				if(pDir == 0){
						if(!amVulnerable && transform.position == AS.sim.eastCell.transform.position){attackZone = true;}
		        		if(!amVulnerable && transform.position == AS.sim.southCell.transform.position){attackZone = true;}
		        		if(!amVulnerable && transform.position == AS.sim.westCell.transform.position){attackZone = true;}
		     			
		     	}else if(pDir == 90){
						if(!amVulnerable && transform.position == AS.sim.southCell.transform.position){attackZone = true;}
		        		if(!amVulnerable && transform.position == AS.sim.westCell.transform.position){attackZone = true;}
		        		if(!amVulnerable && transform.position == AS.sim.northCell.transform.position){attackZone = true;}
		        }else if(pDir == 180){
						if(!amVulnerable && transform.position == AS.sim.eastCell.transform.position){attackZone = true;}
		        		if(!amVulnerable && transform.position == AS.sim.westCell.transform.position){attackZone = true;}
		        		if(!amVulnerable && transform.position == AS.sim.northCell.transform.position){attackZone = true;}
		        }else if(pDir == 270){
						if(!amVulnerable && transform.position == AS.sim.eastCell.transform.position){attackZone = true;}
		        		if(!amVulnerable && transform.position == AS.sim.southCell.transform.position){attackZone = true;}
		     			if(!amVulnerable && transform.position == AS.sim.northCell.transform.position){attackZone = true;}
		        }

}


/// <summary>
/// The spider is vulnerable only when it occupies the cell the player faces (0 north, 90 east, 180
/// south, 270 west) and its own cell's cellState is zero or more.
/// </summary>
public void ChkVulnerable(){
				if(SCS.cellState >= 0){
                    int pDir = Mathf.RoundToInt(AS.sim.playerCont.transform.localEulerAngles.y);
                    if(pDir == 0){
                                  
                                  if(transform.position == AS.sim.northCell.transform.position){amVulnerable = true;}
                    }else if(pDir == 90){
                                  if(transform.position == AS.sim.eastCell.transform.position){amVulnerable = true;}
                    }else if(pDir == 180){
                                  if(transform.position == AS.sim.southCell.transform.position){amVulnerable = true;}
                    }else if(pDir == 270){
                                  if(transform.position == AS.sim.westCell.transform.position){amVulnerable = true;}
                    }
				}

}

/// <summary>
/// Casts a 0.6-unit ray from the head along the heading. A hit whose parent is the player cell sets
/// seePlayer. A parent tagged wall sets seeWall and turns the spider at once, so it moves only on a
/// later turn, and a parent tagged cell clears seeWall. Other spiders tag their cells wall, so they
/// count as walls too. When testHit holds no collider, the flags keep the values Update set.
/// </summary>
public void SeeTest(){

				int dir = Mathf.RoundToInt(transform.localEulerAngles.y);
				
				if(dir == 0){Physics.Raycast (rayPos, Vector3.forward, out testHit, 0.6f);}
		        if(dir == 90){Physics.Raycast (rayPos, Vector3.right, out testHit, 0.6f);}
		        if(dir == 180){Physics.Raycast (rayPos, Vector3.back, out testHit, 0.6f);}
		        if(dir == 270){Physics.Raycast (rayPos, Vector3.left, out testHit, 0.6f);}
		 
        		if(testHit.collider != null){
        						
        						if(testHit.transform.parent == AS.sim.playerCell.transform){
        														 seePlayer = true;
        						}
        						if(testHit.transform.parent != AS.sim.playerCell.transform){
        														seePlayer = false;
        						}

        						if(testHit.transform.parent.tag == "wall"){
        														seeWall = true;
        														TurnAround();
        						}

								if(testHit.transform.parent.tag == "cell"){
        														seeWall = false;
        						}

        }
}


/// <summary>
/// Sets the opposite heading, so 90 becomes 270. The step sound plays even when the angle matched
/// none of the four and nothing turned.
/// </summary>
public void TurnAround(){
				
				int dir = Mathf.RoundToInt(transform.localEulerAngles.y);
				Vector3 angles = transform.localEulerAngles;

				if(dir == 0){angles.y = 180; transform.localEulerAngles = angles;
		        }else if(dir == 90){angles.y = 270; transform.localEulerAngles = angles;
		        }else if(dir == 180){angles.y = 0; transform.localEulerAngles = angles;
		        }else if(dir == 270){angles.y = 90; transform.localEulerAngles = angles;
		        }
		        	GetComponent<AudioSource>().Play();
}

/// <summary>
/// Finds the grid object whose name equals locName. If there is none, myCell becomes null and SCS
/// keeps the previous cell. A cell with cellState zero or more is claimed as a wall so other movers
/// treat it as blocked.
/// </summary>
public void AttachToCell(){

				myCell = GameObject.Find(locName);

				if(myCell != null){

						SCS = myCell.GetComponentInChildren<GridCell>();

						if(SCS.cellState >= 0){

                                    SCS.isWall = true;
                                    myCell.tag = "wall";

						}
        
				}

}

/// <summary>
/// Looks up the four neighbours with the same name format: N is z+1, E is x+1, S is z-1 and W is
/// x-1. From 3,5 it seeks "3x_y6", "4x_y5", "3x_y4" and "2x_y5". A missing neighbour leaves its
/// GameObject null but its GridCell field unchanged.
/// </summary>
public void GetDependants(){
    
        newxz = cellZ+1; findName = cellX.ToString() + "x_y" + newxz.ToString(); Ndep = GameObject.Find(findName); if(Ndep != null){ Nds = Ndep.GetComponentInChildren<GridCell>();}
        newxz = cellX+1; findName = newxz.ToString() + "x_y" + cellZ.ToString(); Edep = GameObject.Find(findName); if(Edep != null){ Eds = Edep.GetComponentInChildren<GridCell>();}
        newxz = cellZ-1; findName = cellX.ToString() + "x_y" + newxz.ToString(); Sdep = GameObject.Find(findName); if(Sdep != null){ Sds = Sdep.GetComponentInChildren<GridCell>();}
        newxz = cellX-1; findName = newxz.ToString() + "x_y" + cellZ.ToString(); Wdep = GameObject.Find(findName); if(Wdep != null){ Wds = Wdep.GetComponentInChildren<GridCell>();}
        
}


}
