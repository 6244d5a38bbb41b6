/*
 * A chest on a grid. It registers itself on the GridCell beneath it, finds its four neighbour
 * cells by name, and while it still holds loot, checks every frame whether the player stands on a
 * marked neighbour cell and faces the chest. In each LateUpdate, a key press can unlock it,
 * HandleOpenSet latches openSet, LookForOpen sets open and starts HandleOpenLid, and VerifyOnDep
 * refreshes the overlay and the interact flag. HandleOpenLid starts HandleLoot, which passes this
 * chest's loot value to the shared LootHandler, spawns the prefab, then sets lootSit to -1 and may
 * open a wall behind the chest. Shared game state goes through the allscripts hub that Awake looks
 * up, which Start's DoLockMats already relies on.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[ExecuteInEditMode]
public class chest : MonoBehaviour
{
	// cell the chest lives on
	public int cellX;
	/// <summary>
	/// Both cell coordinates are set in Start by truncating the world position, so a chest at x
	/// 5.7, z 3.2 sits on cell 5,3.
	/// </summary>
	public int cellZ;

	public bool			locked;
    /// <summary>
    /// Values 1 to 9 select a key material and a KeyHandler flag; any other value leaves the lock
    /// material untouched and never grants the key.
    /// </summary>
    public int			lockType; // 0 == default, unlocked
   	/// <summary>
   	/// Only ever set to true, by CheckForKey; nothing in this class clears it.
   	/// </summary>
   	public bool			hasTheKey;

	public bool			open;
	/// <summary>
	/// Latched true by HandleOpenSet once the player reaches a usable neighbour cell; from then on
	/// LookForOpen runs every frame until open is set.
	/// </summary>
	public bool			openSet;

	/// <summary>
	/// -1 means no loot and stops the per-frame block in LateUpdate; 0 to 3 choose which
	/// LootHandler cue value receives lootVal; 1000 and up spawn a key pickup instead of loot.
	/// </summary>
	public int			lootSit;
	public int			lootVal;
   	/// <summary>
   	/// Makes sure the chest awards openChestVal points only once.
   	/// </summary>
   	public bool			gaveP;
	// option for chest reveals something behind it, when opened.
	public bool			revealBehind;
	public bool			revealed;
	public bool			Ndepend;
	public bool			Edepend;
	public bool			Sdepend;
	public bool			Wdepend;
	public bool			onDepend;
	/// <summary>
	/// Rebuilt each frame by VerifyOnDep, so the unlock keys and LookForOpen, which run earlier in
	/// the same LateUpdate, see the previous frame's value.
	/// </summary>
	public bool			interact;

	public bool			optimizeCulling;
	public bool			useUpdateLoop;
	public float		optimizeDistance; // distance away from player before script is alseep
	public float		dist2Player;
	public bool			ready;
	// the actual gameObject cell this chest lives in, currently looking for, or currently on
	public GameObject	myCell;
	public GridCell		ChestCell;
	/// <summary>
	/// True while the player stands on an active neighbour cell; ShowInteract needs it before it
	/// shows the unlock prompt.
	/// </summary>
	public bool			amCurrent;

	public bool			rename;
	/// <summary>
	/// The cell key, cellX + "x_y" + cellZ, for example "5x_y3"; AttachToCell finds the cell object
	/// by this name.
	/// </summary>
	public string		locName;
	public string		locNamed;
	public string		originalName;

	public GameObject	LidObject;
	public GameObject	@lock;
   	public GameObject	unlockedGeo;
	public GameObject	@base;
	public GameObject	container;
	/// <summary>
	/// Guards HandleOpenLid so the lid, loot and points fire only once, even if the coroutine is
	/// started again.
	/// </summary>
	public bool			lidOpen;
	public GameObject	openSound;
   	public GameObject	unlockSound;
	// dependancy objects for figuring out array type
	public GameObject Ndep;
	public GridCell NorthDepCell;
	public GameObject Edep;
	public GridCell EastDepCell;
	public GameObject Sdep;
	public GridCell SouthDepCell;
	public GameObject Wdep;
	public GridCell WestDepCell;
	/// <summary>
	/// The neighbour object handed to spawned loot as its dep; if several direction flags are set,
	/// West wins, then South, then East, then North, because GetDependants checks them in that
	/// order.
	/// </summary>
	public GameObject ActiveDep;
	/// <summary>
	/// Holds the charDir value the player must face to use this chest: 3 for North, 4 for East, 1
	/// for South, 2 for West, matching the checks in VerifyOnDep.
	/// </summary>
	public int depDir;
	public string findName;
	public int NeighborCoord;

	public bool debug;

	[HideInInspector()]
   	public allscripts	ScriptHub;
	[HideInInspector()]
	public GameObject	AllScripts;

	public virtual void  Awake ()
	{
		// The unlock sound starts inactive; HandleLockGeo switches it on once a keyed lock is no
		// longer locked.
		unlockSound.SetActive(false);
		AllScripts = GameObject.Find("AllScripts");
      	if(AllScripts != null) ScriptHub = AllScripts.GetComponentInChildren<allscripts>();
	}
	// Use this for initialization
	public virtual void  Start ()
	{
		// In play mode the base and lid move under container; Update moves them back under this
		// transform in the editor, and HandleOpenLid moves the lid back under it so the animation
		// can play.
		if(Application.isPlaying)
      	{
			@base.transform.parent = container.transform;
      		LidObject.transform.parent = container.transform;
      	}
		unlockSound.SetActive(false);
      	cellX = ((int)(transform.position.x));
		cellZ = ((int)(transform.position.z));
		locName = cellX + "x_y" + cellZ;
		// Order matters: the cell key must exist before AttachToCell, and the hub from Awake must
		// exist before DoLockMats.
		AttachToCell();
   		GetDependants();
     	HandleLockGeo();
   		DoLockMats();
	}
	public virtual void  HandleLockGeo ()
	{
		// Shows the lock mesh while locked; an unlocked chest with a nonzero lockType also turns
		// on its unlock sound.
		if(locked)  @lock.SetActive(true);
		else 
      	{
			@lock.SetActive(false);
         	if(lockType != 0) unlockSound.SetActive(true);
      	}
	}
	public virtual void  DoLockMats ()
	{
		// Gives the lock the material of the matching key from KeyHandler, one case per lockType
		// from 1 to 9.
		switch(lockType)
		{
			case 1:
				@lock.GetComponent<Renderer>().material = ScriptHub.KeyHandler.key1mat;
				break;
			case 2:
				@lock.GetComponent<Renderer>().material = ScriptHub.KeyHandler.key2mat;
				break;
			case 3:
				@lock.GetComponent<Renderer>().material = ScriptHub.KeyHandler.key3mat;
				break;
			case 4:
				@lock.GetComponent<Renderer>().material = ScriptHub.KeyHandler.key4mat;
				break;
			case 5:
				@lock.GetComponent<Renderer>().material = ScriptHub.KeyHandler.key5mat;
				break;
			case 6:
				@lock.GetComponent<Renderer>().material = ScriptHub.KeyHandler.key6mat;
				break;
			case 7:
				@lock.GetComponent<Renderer>().material = ScriptHub.KeyHandler.key7mat;
				break;
			case 8:
				@lock.GetComponent<Renderer>().material = ScriptHub.KeyHandler.key8mat;
				break;
			case 9:
				@lock.GetComponent<Renderer>().material = ScriptHub.KeyHandler.key9mat;
				break;
		}
	}
	// Get the dependants and see if I should add myself to a dependant list.
	public virtual void  GetDependants ()
	{
		// Each neighbour's name is built the same way as the chest's own: at cell 5,3 the North,
		// East, South and West names are "5x_y4", "6x_y3", "5x_y2" and "4x_y3".
		NeighborCoord = cellZ + 1;
		findName = cellX + "x_y" + NeighborCoord;
		Ndep = GameObject.Find(findName);
		NorthDepCell = Ndep.GetComponentInChildren<GridCell>();
		if(Ndepend)
		{
			ActiveDep = Ndep;
         	depDir=3;
		}
		NeighborCoord = cellX + 1;
		findName = NeighborCoord + "x_y" + cellZ;
		Edep = GameObject.Find(findName);
		EastDepCell = Edep.GetComponentInChildren<GridCell>();
		if(Edepend)
		{
			ActiveDep = Edep;
         	depDir=4;
		}
		NeighborCoord = cellZ - 1;
		findName = cellX + "x_y" + NeighborCoord;
		Sdep = GameObject.Find(findName);
		SouthDepCell = Sdep.GetComponentInChildren<GridCell>();
		if(Sdepend)
		{
			ActiveDep = Sdep;
         	depDir=1;
		}
		NeighborCoord = cellX - 1;
		findName = NeighborCoord + "x_y" + cellZ;
		Wdep = GameObject.Find(findName);
		WestDepCell = Wdep.GetComponentInChildren<GridCell>();
		if(Wdepend)
		{
			ActiveDep = Wdep;
         	depDir = 2;
		}
	}
	public virtual void  NameMe ()
	{
		// Combines originalName, a space and the cell key, so the name follows the chest's grid
		// position.
		locNamed = originalName + " " + cellX + "x_y" + cellZ;
		gameObject.name = locNamed;
	}
	public virtual void  AttachToCell ()
	{
		// Marks the cell as a wall that holds this chest and copies lootSit onto it, so the grid
		// treats the chest's cell as blocked.
		myCell = GameObject.Find(locName);
		ChestCell = myCell.GetComponentInChildren<GridCell>();
      	ChestCell.chestObj = gameObject;
      	ChestCell.isWall = true;
      	ChestCell.lootSit = lootSit;
	}
	public virtual void  Update ()
	{
		// ExecuteInEditMode makes this run in the editor too, where the base and lid stay under
		// the chest's own transform.
		if(!Application.isPlaying)
      	{
      		@base.transform.parent = transform;
      		LidObject.transform.parent = transform;
      	}        
	}
	public virtual void  LateUpdate ()
	{
		// In the editor, the lock mesh and material refresh every frame, so changes to lockType or
		// locked show at once.
		if(!Application.isPlaying)
      	{
      		HandleLockGeo();
			DoLockMats();
      	}
		if(Application.isPlaying && debug)  
		{
			DoLockMats();
			HandleLockGeo(); // debug only
		}
		// loot exists
		if(lootSit != -1 && ScriptHub.sim.mapinit)
		{
			// Either Space or Return unlocks the chest, but only when the player is facing it and
			// holds the matching key.
			if(Input.GetKeyDown(KeyCode.Space) && interact && hasTheKey) locked = false;
			if(Input.GetKeyDown(KeyCode.Return) && interact && hasTheKey) locked = false;
			// open if unlocked
			HandleLockGeo();
			HandleOpenSet();
			
			if(openSet && !open)
				LookForOpen();
			
         	VerifyOnDep();
		}
	}
	/// <summary>
	/// Looks up the KeyHandler flag for this lockType; a lockType outside 1 to 9 never sets
	/// hasTheKey.
	/// </summary>
	public virtual void  CheckForKey ()
	{
		switch(lockType)
		{
			case 1:
				if(ScriptHub.KeyHandler.hasKey1) hasTheKey = true;
				break;
			case 2:
				if(ScriptHub.KeyHandler.hasKey2) hasTheKey = true;
				break;
			case 3:
				if(ScriptHub.KeyHandler.hasKey3) hasTheKey = true;
				break;
			case 4:
				if(ScriptHub.KeyHandler.hasKey4) hasTheKey = true;
				break;
			case 5:
				if(ScriptHub.KeyHandler.hasKey5) hasTheKey = true;
				break;
			case 6:
				if(ScriptHub.KeyHandler.hasKey6) hasTheKey = true;
				break;
			case 7:
				if(ScriptHub.KeyHandler.hasKey7) hasTheKey = true;
				break;
			case 8:
				if(ScriptHub.KeyHandler.hasKey8) hasTheKey = true;
				break;
			case 9:
				if(ScriptHub.KeyHandler.hasKey9) hasTheKey = true;
				break;
		}
	}
   	//  set loot variables -by adding -  IE: lootType, dep, depDir, autoTake...
   	// instantiate prefab
   	public virtual IEnumerator  HandleLoot ()
	{
		// All four cue values are reset first, so only the one chosen by lootSit is nonzero when
		// ParseLoot runs.
		ScriptHub.LootHandler.cueLootVal = 0;
      	ScriptHub.LootHandler.cueElootVal = 0;
      	ScriptHub.LootHandler.cueHlootVal = 0;
      	ScriptHub.LootHandler.cueClootVal = 0;
      	if(lootSit == 0) ScriptHub.LootHandler.cueLootVal = lootVal;
      	if(lootSit == 1) ScriptHub.LootHandler.cueElootVal = lootVal;
      	if(lootSit == 2) ScriptHub.LootHandler.cueHlootVal = lootVal;
      	if(lootSit == 3) ScriptHub.LootHandler.cueClootVal = lootVal;
      	ScriptHub.LootHandler.getLootType = lootSit;
      	ScriptHub.LootHandler.ParseLoot();
		// The wait gives ParseLoot's result time to settle before lootToSpawn is read.
		yield return new WaitForSeconds(0.35f);
		// spawn loot
		GameObject chLoot = (GameObject) Instantiate(ScriptHub.LootHandler.lootToSpawn, transform.position, transform.rotation);
		// then set loot type
		if(lootSit >= 1000)
      	{
      		// Key loot is taken automatically; it needs none of the direction data that normal
      		// loot gets.
      		KeyPickup ks = chLoot.GetComponentInChildren<KeyPickup>();
      		ks.autoTake = true;
      	}
      	if(lootSit > -1 && lootSit < 1000)// loot
      	{
      		loot ls = chLoot.GetComponentInChildren<loot>();
      		ls.lootType = lootSit;
			ls.dep = ActiveDep;
			ls.depDir = depDir;
      		ls.autoTake = true;
      	}
      	
      	// then turn off loot
		yield return new WaitForSeconds(((float) 1));
      	// After the spawn delay, lootSit becomes -1, so the LateUpdate block stops running for
      	// this opened chest.
      	lootSit = -1;
      	// open new wall 
		if(revealBehind && !revealed)
		{
			revealed = true;
			HandleRevBehind();
		}
      	LidObject.transform.parent = container.transform;
	}
	public virtual IEnumerator  HandleOpenLid ()
	{
		if(lidOpen == false)
		{
			lidOpen = true;
			// The same lockout and getting flags are set again here for the open that LookForOpen
			// started.
			ScriptHub.sim.lockout = true;
			ScriptHub.sim.getting = true;
			yield return new WaitForSeconds(((float) 0.3f));
			// HandleLoot starts without waiting, so the loot delays count from this point,
			// alongside the lid animation.
			StartCoroutine(HandleLoot());
			LidObject.transform.parent = transform;
			GetComponent<Animation>().Play();
			if(!gaveP)
			{
				gaveP = true;
				ScriptHub.sim.points = (ScriptHub.sim.points + ScriptHub.sim.openChestVal);
				ScriptHub.sim.ActionCost();
			}
			openSound.SetActive(true);
			ChestCell.cellOverlayObj.GetComponent<Renderer>().enabled = false;
			amCurrent = false;
			ScriptHub.InterfaceHub.GotPointsFX();
		}
	}
	/// <summary>
	/// Turns the base and lid renderers back on.
	/// </summary>
	public virtual void  WakeMasks ()
	{
		@base.GetComponent<Renderer>().enabled = true;
		LidObject.GetComponent<Renderer>().enabled = true;
	}
	public virtual void  ShowInteract ()
	{
		// The overlay is hidden first, then shown again only if one of the two cases below
		// applies.
		ChestCell.cellOverlayObj.GetComponent<Renderer>().enabled = false;
		if(ScriptHub.sim.skipRevealing && open == false && locked == false)
      	{
      		ChestCell.cellOverlayObj.GetComponent<Renderer>().material = ScriptHub.cmats.interact;
			Vector3 overlayPos = ChestCell.cellOverlayObj.transform.localPosition;
			overlayPos.y = -2;
			ChestCell.cellOverlayObj.transform.localPosition = overlayPos;
      		ChestCell.cellOverlayObj.GetComponent<Renderer>().enabled = true;
      	}
		// Runs just before the locked-chest check, so a key picked up earlier shows the unlock
		// prompt on the next call.
		CheckForKey();
		if(locked && open == false && amCurrent && hasTheKey)
		{
			ScriptHub.InterfaceHub.interactSound.SetActive(true);
			ScriptHub.InterfaceHub.unlockIcon.SetActive(true);
			ChestCell.cellOverlayObj.GetComponent<Renderer>().material = ScriptHub.cmats.interact;
			Vector3 unlockPos = ChestCell.cellOverlayObj.transform.localPosition;
			unlockPos.y = -2;
			ChestCell.cellOverlayObj.transform.localPosition = unlockPos;
			ChestCell.cellOverlayObj.GetComponent<Renderer>().enabled = true;
		}
	}
	public virtual void  ShowGreen ()
	{
		// Shows the state_0 overlay when the chest's cell is one of the four cells sim tracks
		// around the player.
		if(ScriptHub.sim.mapinit)
      	if(myCell.transform == ScriptHub.sim.northCell.transform || myCell.transform == ScriptHub.sim.eastCell.transform || myCell.transform == ScriptHub.sim.southCell.transform || myCell.transform == ScriptHub.sim.westCell.transform)
      	{
      		ChestCell.cellOverlayObj.GetComponent<Renderer>().material = ScriptHub.cmats.state_0;
			Vector3 overlayPos = ChestCell.cellOverlayObj.transform.localPosition;
			overlayPos.y = -2;
			ChestCell.cellOverlayObj.transform.localPosition = overlayPos;
			ChestCell.cellOverlayObj.GetComponent<Renderer>().enabled = true;
      	}
	}
	// If the chest is on a dependant -
   	// then the dependant cell faces a certain way, and if I'm looking past the
   	// dependants that way then show me the glow - else turn off
	public virtual void  VerifyOnDep ()
	{
		// Overlay, amCurrent and interact are cleared every call and set again only when the
		// player stands on an active neighbour cell.
		ChestCell.cellOverlayObj.GetComponent<Renderer>().enabled = false;
		amCurrent = false;
		interact = false;
   		// While the camera moves, onDepend is cleared and only set again when a neighbour check
   		// below matches.
   		if(ScriptHub.camD.moving) onDepend = false;
		// Only light up a chest if it and the player are free from walls
		if(ChestCell.cellState == 2 || ChestCell.cellState == 1 || ChestCell.cellState == 0)
		{
			ShowGreen();
			// The player must stand on the neighbour cell and face the matching direction; for the
			// North neighbour that means charDir 3.
			if(Ndepend && ScriptHub.sim.playerCell == Ndep.transform)
			{
				onDepend = true;
				amCurrent = true;
				if(ScriptHub.sim.charDir == 3)
				{
					ShowInteract();
					interact = true;
				}
			}
			if(Edepend && ScriptHub.sim.playerCell == Edep.transform)
			{
				onDepend = true;
				amCurrent = true;
				if(ScriptHub.sim.charDir == 4)
				{
					ShowInteract();
					interact = true;
				}
			}
			if(Sdepend && ScriptHub.sim.playerCell == Sdep.transform)
			{
				onDepend = true;
				amCurrent = true;
				if(ScriptHub.sim.charDir == 1)
				{
					ShowInteract();
					interact = true;
					
				}
			}
			if(Wdepend && ScriptHub.sim.playerCell == Wdep.transform)
			{
				onDepend = true;
				amCurrent = true;
				if(ScriptHub.sim.charDir == 2)
				{
					ShowInteract();
					interact = true;
				}
			}
		}
	}
	public virtual void  HandleRevBehind ()
	{
		// Matches only exact quarter-turn angles; any other rotation reveals nothing. Each case
		// rebuilds the combined geometry around setting one neighbour cell to state 2.
		int euler = Mathf.RoundToInt(transform.localEulerAngles.y);
		// North
      {
			
			// At rotation 0 the South neighbour opens, at 90 the West, at 180 the North and at 270
			// the East.
			if(euler == 0)
			{
         		ScriptHub.sim.Uncombine();
				ScriptHub.sim.DestroyComb();
					SouthDepCell.cellState = 2;
         		ScriptHub.sim.Combine();
			}
		}
		// West
		if(euler == 90)
		{	
			ScriptHub.sim.Uncombine();
			ScriptHub.sim.DestroyComb();
			WestDepCell.cellState = 2;
         	ScriptHub.sim.Combine();
		}
		// South 
		if(euler == 180)
      	{
			ScriptHub.sim.Uncombine();
			ScriptHub.sim.DestroyComb();
			NorthDepCell.cellState = 2;
         	ScriptHub.sim.Combine();
		}
		//East
		if(euler == 270)
		{
			ScriptHub.sim.Uncombine();
			ScriptHub.sim.DestroyComb();
			EastDepCell.cellState = 2;
         	ScriptHub.sim.Combine();
		}
	}
	public virtual void  LookForOpen ()
	{
		// North
      {
			// Needs all four conditions on the same side: the player on that neighbour cell, that
			// direction active, the chest unlocked, and interact set in the previous frame.
			if(ScriptHub.sim.playerCell == Ndep.transform && Ndepend && !locked && interact)
			{
				open = true;
				ScriptHub.sim.lockout = true;
				ScriptHub.sim.getting = true;
				StartCoroutine(HandleOpenLid());
			}
		}
		// East
		if(ScriptHub.sim.playerCell == Edep.transform && Edepend && !locked && interact)
		{
			open = true;
			ScriptHub.sim.lockout = true;
			ScriptHub.sim.getting = true;
			StartCoroutine(HandleOpenLid());
		}
		// South
		if(ScriptHub.sim.playerCell == Sdep.transform && Sdepend && !locked && interact)
		{
			open = true;
			ScriptHub.sim.lockout = true;
			ScriptHub.sim.getting = true;
			StartCoroutine(HandleOpenLid());
		}
		// West
		if(ScriptHub.sim.playerCell == Wdep.transform && Wdepend && !locked && interact)
		{
			open = true;
			ScriptHub.sim.lockout = true;
			ScriptHub.sim.getting = true;
			StartCoroutine(HandleOpenLid());
		}
	}
	// Prime and handle the loot
	public virtual void  HandleOpenSet ()
	{
		// The chest's own cell and the player's neighbour cell must both be in state 1 or 2.
		if(myCell != null && !openSet)
      	if(ChestCell.cellState == 1 || ChestCell.cellState == 2)
      	{
      		// The double test on each line just asks for state 1 or 2 on that neighbour while the
      		// player stands on it.
      		if(Ndepend == true && NorthDepCell.cellState == 1 && ScriptHub.sim.playerCell == Ndep.transform || Ndepend == true && NorthDepCell.cellState == 2 && ScriptHub.sim.playerCell == Ndep.transform) if(openSet == false) openSet = true;
      		if(Edepend == true && EastDepCell.cellState == 1 && ScriptHub.sim.playerCell == Edep.transform || Edepend == true && EastDepCell.cellState == 2 && ScriptHub.sim.playerCell == Edep.transform) if(openSet == false) openSet = true;
      		if(Sdepend == true && SouthDepCell.cellState == 1 && ScriptHub.sim.playerCell == Sdep.transform || Sdepend == true && SouthDepCell.cellState == 2 && ScriptHub.sim.playerCell == Sdep.transform) if(openSet == false) openSet = true;
      		if(Wdepend == true && WestDepCell.cellState == 1 && ScriptHub.sim.playerCell == Wdep.transform || Wdepend == true && WestDepCell.cellState == 2 && ScriptHub.sim.playerCell == Wdep.transform) if(openSet == false) openSet = true;
		}
	}
	public virtual void  GetDistance ()
	{
		// Measured from the camera rather than the player object, and only when optimizeCulling is
		// set.
		if(optimizeCulling)
		{
			dist2Player = Vector3.Distance(ScriptHub.camD.transform.position, transform.position);
		}
	}
	public virtual void  Main ()
	{
	}
}
