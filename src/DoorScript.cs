/*
 * Places a door on a grid cell, blocks that cell as a wall, and lets the player unlock and open it
 * from either of two neighbouring cells when they hold the matching key. Start finds the door cell
 * and both neighbour cells by name, then sets the lock material. While the door is closed and the
 * game is playing, LateUpdate runs VerifyInteract each frame, which recomputes amCurrent and
 * interact and draws overlays on the door cell. A Space or Return press with the right flags set
 * clears locked and starts HandleLockGeo, which plays sounds and the swing animation, awards
 * points once and frees the cell.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[ExecuteInEditMode()]
public class DoorScript : MonoBehaviour
{
public int cellX;
public int cellZ;
public int lockType;
public bool locked;
public bool hasTheKey;
public bool gaveP;
public int doorType;
public GameObject frame;
public GameObject HingeDoor;
public GameObject hasp;
public GameObject @lock;
public GameObject unlockSound;
public GameObject openSound;
public bool open;
public bool Xaxis;
public bool swingNegative;
public GameObject myCell;
public GridCell DoorCell;
[HideInInspector]
public allscripts  AS;  
[HideInInspector] 
public GameObject AllScripts;
public string locName;
public bool interact;
public bool amCurrent;
public string posDepName;
public GameObject posDepCell;
public string negDepName;
public GameObject negDepCell;
public GridCell PosDepCellState;
public GridCell NegDepCellState;
public bool amDouble;
public GameObject sister;
public DoorScript SisterDoor;
public bool revealHinge;
public string HrevName;
public GameObject HrevCell;
public GridCell HingeCell;
public bool revealLatch;
public string LrevName;
public GameObject LrevCell;
public GridCell LatchCell;
public bool debug;

void Awake (){  
	AllScripts = GameObject.Find("AllScripts");
	if(AllScripts != null)AS = AllScripts.GetComponentInChildren<allscripts>();
}
void Start ()
{	
	// Double doors keep the cellX and cellZ already set on them instead of reading their own
	// position.
	if(!amDouble)
	{
		cellX = (int)transform.position.x;
		cellZ = (int)transform.position.z;
	}
	// The int cast truncates toward zero, so a door at (3.7, 0, 5.2) gets cellX 3, cellZ 5 and
	// locName "3x_y5".
	locName = cellX+"x_y"+cellZ;

	// AttachToCell must come first, because the neighbour lookup below only runs once myCell has
	// been found.
	AttachToCell();
	
	if(myCell!=null)
	{
		// posDepName and negDepName must name objects that carry a GridCell. VerifyInteract
		// compares the player's cell against both of them every frame.
		posDepCell=GameObject.Find(posDepName);
		negDepCell=GameObject.Find(negDepName);
		PosDepCellState=posDepCell.GetComponentInChildren<GridCell>();
		NegDepCellState=negDepCell.GetComponentInChildren<GridCell>();
	}

	if(amDouble)SisterDoor= sister.GetComponentInChildren<DoorScript>();

	if(revealHinge==true)
	{
		HrevCell= GameObject.Find(HrevName); 
		HingeCell=HrevCell.GetComponentInChildren<GridCell>();
	}
	if(revealLatch==true)
	{
		LrevCell= GameObject.Find(LrevName); 
		LatchCell=LrevCell.GetComponentInChildren<GridCell>();
	}

	DoLockMats();
}

public virtual void AttachToCell ()
{
	
	myCell= GameObject.Find(locName);
	if(myCell!=null)
	{
		DoorCell=myCell.GetComponentInChildren<GridCell>();
		// The door cell counts as a wall until UnWallCell clears isWall and sets the tag back to
		// "cell" when the door opens.
		DoorCell.isWall=true;
		myCell.tag="wall";
	}
}
	
public virtual void DoLockMats ()
{
	// A lockType from 1 to 9 picks the matching key material from the key handler. Any other value
	// leaves the lock's material unchanged.
	switch(lockType)
	{
	case 1:
		@lock.GetComponent<Renderer>().material = AS.KeyHandler.key1mat;
		break;
		case 2:
		@lock.GetComponent<Renderer>().material = AS.KeyHandler.key2mat;
		break;
		case 3:
		@lock.GetComponent<Renderer>().material = AS.KeyHandler.key3mat;
		break;
		case 4:
		@lock.GetComponent<Renderer>().material = AS.KeyHandler.key4mat;
		break;
		case 5:
		@lock.GetComponent<Renderer>().material = AS.KeyHandler.key5mat;
		break;
		case 6:
		@lock.GetComponent<Renderer>().material = AS.KeyHandler.key6mat;
		break;
		case 7:
		@lock.GetComponent<Renderer>().material = AS.KeyHandler.key7mat;
		break;
		case 8:
		@lock.GetComponent<Renderer>().material = AS.KeyHandler.key8mat;
		break;
		case 9:
		@lock.GetComponent<Renderer>().material = AS.KeyHandler.key9mat;
		break;
	}
	
}
	
	
public virtual void UnWallCell ()
{
	DoorCell.isWall=false;
	myCell.tag="cell";
}
	public virtual IEnumerator HandleLockGeo ()
	{
	// A door that is still locked only shows its hasp. Every step below runs only after locked has
	// been cleared.
	if(locked)
		{
			hasp.SetActive(true);//locks are temp key backup right now
		}
	else
		{//oDoor interact
			hasp.SetActive(false);
			unlockSound.SetActive(true);
			AS.sim.ActionCost();
			// The open sound starts 0.35 seconds after the unlock sound.
			yield return new WaitForSeconds(0.35f);;
			openSound.SetActive(true);
			// gaveP makes the openDoorVal points and the second ActionCost happen once per door,
			// even if this coroutine runs again.
			if(!gaveP)
			{
				gaveP = true;
				AS.sim.points +=AS.sim.openDoorVal;
				AS.sim.ActionCost();
			}

				//oDoor open geo
			if(!swingNegative && !open)HingeDoor.GetComponent<Animation>().Play("doorPos");
			// swingNegative picks the doorNeg or the doorPos clip. Both checks skip the animation
			// if open is already true.
			if(swingNegative && !open)HingeDoor.GetComponent<Animation>().Play("doorNeg");
			UnWallCell();
			open=true;	
			amCurrent=false;
			// The door cell's cellState is set to 0 unless the sim's skipRevealing is on.
			if(!AS.sim.skipRevealing)DoorCell.cellState = 0;
		
		AS.sim.didinteract = true;
		AS.sim.ChkTally();
		
		}
	}
	

	public virtual void LateUpdate ()
	{ 
		// Once the door is open, VerifyInteract stops running, so the overlay and the flags it
		// sets keep their last values.
		if(Application.isPlaying && !open)VerifyInteract();//normal interact process
		if(!Application.isPlaying)
		{
			// In the editor this refreshes hasp and lock materials every frame so inspector edits
			// show immediately, without the unlock that HandleLockGeo plays.
			hasp.SetActive(locked);
			DoLockMats();
		}


		// While debug is set, the lock material refresh and HandleLockGeo start again every frame.
		if(Application.isPlaying && debug == true)
		{// used for on-the-fly debug
			DoLockMats();
			StartCoroutine(HandleLockGeo());
		} 


		// && binds tighter than ||, so either key works only when interact, hasTheKey and
		// amCurrent are all true. VerifyInteract sets interact and amCurrent earlier in this same
		// LateUpdate.
		if(Input.GetKeyDown(KeyCode.Space)&&interact && hasTheKey &&amCurrent 
			|| Input.GetKeyDown(KeyCode.Return)&&interact && hasTheKey && amCurrent)
		{
			locked = false;
			AS.sim.actions+=1;
			StartCoroutine(HandleLockGeo());

		}


	}

/// <summary>
/// This only ever sets hasTheKey to true and never back to false, so a key that has been seen once
/// keeps counting for this door.
/// </summary>
public virtual void CheckForKey ()
{
	switch(lockType)
	{
		case 1:
		if(AS.KeyHandler.hasKey1==true)hasTheKey=true;
		break;
		case 2:
		if(AS.KeyHandler.hasKey2==true)hasTheKey=true;
		break;
		case 3:
		if(AS.KeyHandler.hasKey3==true)hasTheKey=true;
		break;
		case 4:
		if(AS.KeyHandler.hasKey4==true)hasTheKey=true;
		break;
		case 5:
		if(AS.KeyHandler.hasKey5==true)hasTheKey=true;
		break;
		case 6:
		if(AS.KeyHandler.hasKey6==true)hasTheKey=true;
		break;
		case 7:
		if(AS.KeyHandler.hasKey7==true)hasTheKey=true;
		break;
		case 8:
		if(AS.KeyHandler.hasKey8==true)hasTheKey=true;
		break;
		case 9:
		if(AS.KeyHandler.hasKey9==true)hasTheKey=true;
		break;
		 
	}

}

public virtual void ShowPosInteract ()
{
	DoorCell.cellOverlayObj.GetComponent<Renderer>().enabled=false;
	CheckForKey();
	// The overlay hidden above is shown again only when the door cell's cellState is 0, 1 or 2 and
	// the door is locked, closed and keyed. Only then does interact become true.
	if(DoorCell.cellState == 2 ||DoorCell.cellState== 1 ||DoorCell.cellState== 0 )
	{
		if(locked==true && open==false && hasTheKey==true)
		{
			AS.InterfaceHub.interactSound.SetActive(true);
			AS.InterfaceHub.unlockIcon.SetActive(true);
			DoorCell.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.interact;//show key
			float newY =-2;
			Vector3 oi= DoorCell.cellOverlayObj.transform.localPosition;
			oi.y=newY;
			DoorCell.cellOverlayObj.transform.localPosition=oi;
			DoorCell.cellOverlayObj.GetComponent<Renderer>().enabled=true;
			interact = true;
		}
		
	}
}

/// <summary>
/// ShowNegInteract takes the same steps as ShowPosInteract. VerifyInteract picks one of the two
/// from Xaxis and charDir.
/// </summary>
public virtual void ShowNegInteract ()
{
	DoorCell.cellOverlayObj.GetComponent<Renderer>().enabled=false;
	CheckForKey();
	if(DoorCell.cellState == 2 ||DoorCell.cellState== 1 ||DoorCell.cellState== 0)
	{
		if(locked==true && open==false && hasTheKey==true)
		{
			AS.InterfaceHub.interactSound.SetActive(true);
			AS.InterfaceHub.unlockIcon.SetActive(true);
			DoorCell.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.interact;//show key
			float newY =-2;
			Vector3 oi= DoorCell.cellOverlayObj.transform.localPosition;
			oi.y=newY;
			DoorCell.cellOverlayObj.transform.localPosition=oi;
			DoorCell.cellOverlayObj.GetComponent<Renderer>().enabled=true;
			interact = true;
		}
	}
}

public virtual void ShowPGreen ()
{
	// The north cell only counts while skipRevealing is off, but a match with the east, south or
	// west cell always counts. A match shows the state_0 material at local y -2 and clears
	// interact.
	if(
		(!AS.sim.skipRevealing && myCell.transform==AS.sim.northCell.transform)||
		myCell.transform==AS.sim.eastCell.transform||
		myCell.transform==AS.sim.southCell.transform||
		myCell.transform==AS.sim.westCell.transform )
	{
		DoorCell.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.state_0;
		float newY =-2;
		Vector3 oi= DoorCell.cellOverlayObj.transform.localPosition;
		oi.y=newY;
		DoorCell.cellOverlayObj.transform.localPosition=oi;
		DoorCell.cellOverlayObj.GetComponent<Renderer>().enabled=true;
		interact =false;
	}
}

public virtual void ShowNGreen ()
{
	if(
		(!AS.sim.skipRevealing && myCell.transform==AS.sim.northCell.transform)||
		myCell.transform==AS.sim.eastCell.transform||
		myCell.transform==AS.sim.southCell.transform||
		myCell.transform==AS.sim.westCell.transform )
	{
		DoorCell.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.state_0;
		float newY =-2;
		Vector3 oi= DoorCell.cellOverlayObj.transform.localPosition;
		oi.y=newY;
		DoorCell.cellOverlayObj.transform.localPosition=oi;
		DoorCell.cellOverlayObj.GetComponent<Renderer>().enabled=true;
		interact =false;
	}
}

/// <summary>
/// The overlay is hidden and amCurrent and interact are cleared each frame. They stay false unless
/// mapinit is set and the player is on posDepCell or negDepCell.
/// </summary>
public virtual void VerifyInteract ()
{
	DoorCell.cellOverlayObj.GetComponent<Renderer>().enabled=false;
	amCurrent = false;
	interact = false;
	if(AS.sim.mapinit==true&& AS.sim.playerCell.transform==posDepCell.transform)
		{
			amCurrent = true;
			// ShowPGreen runs before the key check. The interact methods then hide the overlay
			// again and re-show it only when the key is held, so the last call decides what is
			// shown.
			ShowPGreen();
		switch(Xaxis)
			{
			case true:
				if(AS.sim.charDir == 4)ShowNegInteract();
				break;
			case false:
				if(AS.sim.charDir == 3)ShowPosInteract();
				break;
			}
		}

if(AS.sim.mapinit==true&& AS.sim.playerCell.transform==negDepCell.transform)
		{
			amCurrent = true;
			ShowNGreen();
		switch(Xaxis)
			{
			case true:
				if(AS.sim.charDir == 2)ShowNegInteract();
				break;
			case false:
				if(AS.sim.charDir == 1)ShowNegInteract();
				break;
			}
		}
}





}
