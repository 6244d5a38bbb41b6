/*
 * Runs a grid barrel that holds its cell as a wall until the player smashes it from a neighbouring
 * cell while facing it. Start names the cell from the barrel's position, flags that GridCell as a
 * wall and looks up the four neighbours. During play, LateUpdate re-checks the player's position
 * and facing each frame, and a Space or Return press starts BreakMe on the sim. BreakMe spawns the
 * effect and any loot, awards points and reopens the cell. The hidden barrel is destroyed once its
 * loot object is gone.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[ExecuteInEditMode]
public class barrel : MonoBehaviour
{
	public string note;
	/// <summary>
	/// Set in Start by truncating the position. Together with locName they must match the
	/// "{x}x_y{z}" names of the grid cell objects, so position (3, 0, 7) gives 3x_y7.
	/// </summary>
	public int cellX;
	public int cellZ;
	public bool breakable;
	public bool broken;
	[HideInInspector]
	public bool amCurrent;
	[HideInInspector]
	public bool gaveP;
	/// <summary>
	/// Chooses which loot value HandleLoot fills, from 0 to 3. A value of -1 means no loot and no
	/// points.
	/// </summary>
	public int lootSit;
	public int lootVal;
	[HideInInspector]
	public GameObject myLoot;
	/// <summary>
	/// Only sides whose flag is set are checked by VerifyOnDep for a player standing next to the
	/// barrel.
	/// </summary>
	public bool Ndepend;
	public bool Edepend;
	public bool Sdepend;
	public bool Wdepend;
	/// <summary>
	/// Set by VerifyOnDep when the player stands on an enabled neighbour, and cleared there only
	/// while the camera is moving.
	/// </summary>
	public bool onDepend;
	public bool optimizeCulling;
	public bool useUpdateLoop;
	public float optimizeDistance;
	public float dist2Player;
	public GameObject myCell;
	public GridCell BarrelCellScript;
	public bool rename;
	public string locName;
	public string locNamed;
	public string originalName;
	public GameObject breakFX;
	public GameObject Ndep;
	public GridCell NorthDependantCell;
	public GameObject Edep;
	public GridCell EastDependantCell;
	public GameObject Sdep;
	public GridCell SouthDependantCell;
	public GameObject Wdep;
	public GridCell WestDependantCell;
	public string findName;
	public int newxz;
	public bool interact;
	public bool playedSound;

    [HideInInspector]
    public allscripts AS;
    [HideInInspector]
    public GameObject AllScripts;

	public virtual void Awake ()
	{
        AllScripts = GameObject.Find("AllScripts");
        if (AllScripts != null)
        {
            AS = AllScripts.GetComponentInChildren<allscripts>();
        }
	}
	
	public virtual void Start ()
	{
        // The cast truncates toward zero, so x 3.9 gives 3 and -0.5 gives 0.
        cellX = (int)transform.position.x;
        cellZ = (int)transform.position.z;
        locName = cellX + "x_y" + cellZ;
		// AttachToCell needs locName built first, and GetDependants needs cellX and cellZ.
		AttachToCell();
		GetDependants();
	}
	
	public virtual void GiveP ()
	{
		
	}
	
	/// <summary>
	/// Looks up the four neighbour cells by name; a barrel on the map edge has a missing neighbour,
	/// whose cell stays unset.
	/// </summary>
	public virtual void GetDependants ()
	{
        // newxz is scratch for the one changed coordinate. For a barrel at 3,7 the lookups are
        // 3x_y8 north, 4x_y7 east, 3x_y6 south and 2x_y7 west.
        newxz = cellZ + 1;
        findName = cellX + "x_y" + newxz;
        Ndep = GameObject.Find(findName);
        if (Ndep != null) { NorthDependantCell = Ndep.GetComponentInChildren<GridCell>(); }
        newxz = cellX + 1;
        findName = newxz + "x_y" + cellZ;
        Edep = GameObject.Find(findName);
        if (Edep != null) { EastDependantCell = Edep.GetComponentInChildren<GridCell>(); }
        newxz = cellZ - 1;
        findName = cellX + "x_y" + newxz;
        Sdep = GameObject.Find(findName);
        if (Sdep != null) { SouthDependantCell = Sdep.GetComponentInChildren<GridCell>(); }
        newxz = cellX - 1;
        findName = newxz + "x_y" + cellZ;
        Wdep = GameObject.Find(findName);
        if (Wdep != null) { WestDependantCell = Wdep.GetComponentInChildren<GridCell>(); }
    }
	
	public virtual void AttachToCell ()
	{
        // The cell stays flagged as a wall until BreakMe clears the flag.
        myCell = GameObject.Find(locName);
        BarrelCellScript = myCell.GetComponentInChildren<GridCell>();
        BarrelCellScript.isWall = true;
	}
	
	public virtual void Update ()
	{
		
	}

	public virtual void LateUpdate ()
	{
		// The class also runs in edit mode, so the check waits for play mode and an initialised
		// map.
		if (Application.isPlaying && AS.sim.mapinit)
		{
			VerifyOnDep();
		}
        // interact is true only when VerifyOnDep found the player on an enabled side and facing
        // the barrel, so either key breaks it only then.
        if ((Input.GetKeyDown(KeyCode.Space) && onDepend && breakable && interact) || (Input.GetKeyDown(KeyCode.Return) && onDepend && breakable && interact))
		{
			AS.sim.StartCoroutine(BreakMe());
		}
		// The barrel object lives on until its spawned loot has been removed, then destroys
		// itself; the break runs on the sim, so it still opens the cell after that.
		if (broken && myLoot == null)
		{
			KillMe();
		}
	}
	
	public virtual void KillMe ()
	{
		Destroy(gameObject);
	}
	
	public virtual IEnumerator BreakMe ()
	{
		// The !broken test keeps a second press from spawning effects or loot again. With no
		// breakFX assigned, nothing happens.
		if (breakable && breakFX != null && !broken)
		{
			// The sim's lockout and getting flags are set before anything spawns, and this
			// coroutine does not clear them.
			AS.sim.ResetTally();
			AS.sim.lockout = true;
			AS.sim.getting = true;
			GameObject brkn = (GameObject)Instantiate(breakFX, transform.position, transform.rotation);
			if (lootSit != -1)
			{
				HandleLoot();
			}
			// Only the renderer is hidden. The object remains so that LateUpdate can destroy it
			// after the loot is gone.
			GetComponent<Renderer>().enabled = false;
			broken = true;
			yield return new WaitForSeconds(0.3f);
			// Points come once, 0.3 s after the press, and only for a barrel that had loot. For
			// example, lootSit 2 is reset to 0 by HandleLoot and passes, while lootSit -1 never
			// gets here with points.
			if (!gaveP && lootSit != -1)
			{
				AS.InterfaceHub.GotPointsFX();
				gaveP = true;
				AS.sim.points += AS.sim.barrelVal;
				AS.sim.ActionCost();
			}
            yield return new WaitForSeconds(0.5f);
            // About 0.8 s after the press the cell opens: it stops being a wall, is tagged as a
            // plain cell and is set to state 1 unless the sim skips revealing.
            BarrelCellScript.isWall = false;
            if(!AS.sim.skipRevealing){BarrelCellScript.cellState = 1;}
            myCell.tag = "cell";
			amCurrent = false;
		}
	}
	
	public virtual void HandleLoot ()
	{
		// All four cue values are zeroed first so that only the one chosen by lootSit carries
		// lootVal. For example, lootSit 1 with lootVal 5 gives cueElootVal 5 and the others 0.
		// Values outside 0 to 3 leave all four at zero.
		AS.LootHandler.cueLootVal = 0;
        AS.LootHandler.cueElootVal = 0;
        AS.LootHandler.cueHlootVal = 0;
        AS.LootHandler.cueClootVal = 0;
        if (lootSit == 0) {
            AS.LootHandler.cueLootVal = lootVal;
        }
        if (lootSit == 1) {
            AS.LootHandler.cueElootVal = lootVal;
        }
        if (lootSit == 2) {
            AS.LootHandler.cueHlootVal = lootVal;
        }
        if (lootSit == 3) {
            AS.LootHandler.cueClootVal = lootVal;
        }
		AS.LootHandler.getLootType = lootSit;
		AS.LootHandler.ParseLoot();
		// The spawned object is kept in myLoot, and LateUpdate destroys the barrel once that
		// reference becomes null.
		myLoot = (GameObject)Instantiate(AS.LootHandler.lootToSpawn, transform.position, transform.rotation);
		// Resetting to 0 rather than -1 keeps the points check in BreakMe true after loot was
		// given.
		lootSit = 0;
	}
	
	public virtual void WakeMasks ()
	{
		// A broken barrel stays hidden, and only an intact one is shown again.
		if (!broken)
		{
            GetComponent<Renderer>().enabled = true;
		}
	}

	public virtual void ShowInteract ()
	{
		// Once broken, the barrel no longer turns on the shared interact sound and smash icon.
		// Otherwise the cell overlay gets the interact material and is lowered to local y -2
		// before being shown.
		if (!broken)
		{
			AS.InterfaceHub.interactSound.SetActive(true);
            AS.InterfaceHub.smashIcon.SetActive(true);
            BarrelCellScript.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.interact;
            Vector3 temp = BarrelCellScript.cellOverlayObj.transform.localPosition;
            temp.y = -2;
            BarrelCellScript.cellOverlayObj.transform.localPosition = temp;
            BarrelCellScript.cellOverlayObj.GetComponent<Renderer>().enabled = true;
		}
	}
	
	public virtual void ShowGreen ()
	{
		if (AS.sim.mapinit && !AS.sim.skipRevealing)
		{
            // The cell is highlighted only when it is, by transform identity, one of the four
            // cells the sim holds around the player.
            if (myCell.transform == AS.sim.northCell.transform
                || myCell.transform == AS.sim.eastCell.transform
                || myCell.transform == AS.sim.southCell.transform
                || myCell.transform == AS.sim.westCell.transform)
            {
                BarrelCellScript.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.state_0;
                Vector3 temp = BarrelCellScript.cellOverlayObj.transform.localPosition;
                temp.y = -2;
                BarrelCellScript.cellOverlayObj.transform.localPosition = temp;
                BarrelCellScript.cellOverlayObj.GetComponent<Renderer>().enabled = true;
            }
		}
	}
	
	public virtual void VerifyOnDep ()
	{
		// amCurrent and interact are cleared on each call and set again only by a matching side
		// below, so they describe this frame alone.
		amCurrent = false;
		interact = false;
		if (AS.sim.skipRevealing)
		{
			BarrelCellScript.cellOverlayObj.GetComponent<Renderer>().enabled = false;
		}
		if (AS.camD.moving)
		{
			onDepend = false;
		}
		// Only states 0, 1 and 2 get the highlight and interaction. Any other state skips both.
		if (BarrelCellScript.cellState == 2 || BarrelCellScript.cellState == 1 || BarrelCellScript.cellState == 0)
		{
			ShowGreen();
			// Each side needs its own facing value: north needs charDir 3, east 4, south 1 and
			// west 2.
			if (Ndepend && AS.sim.playerCell == Ndep.transform)
			{
				onDepend = true;
				amCurrent = true;
				if (AS.sim.charDir == 3)
				{
					ShowInteract();
					interact = true;
				}
			}
			if (Edepend && AS.sim.playerCell == Edep.transform)
			{
				onDepend = true;
				amCurrent = true;
				if (AS.sim.charDir == 4)
				{
					ShowInteract();
					interact = true;
				}
			}
			if (Sdepend && AS.sim.playerCell == Sdep.transform)
			{
				onDepend = true;
				amCurrent = true;
				if (AS.sim.charDir == 1)
				{
					ShowInteract();
					interact = true;
				}
			}
			if (Wdepend && AS.sim.playerCell == Wdep.transform)
			{
				onDepend = true;
				amCurrent = true;
				if (AS.sim.charDir == 2)
				{
					ShowInteract();
					interact = true;
				}
			}
		}
	}
	
	public virtual void GetDistance ()
	{
		// The distance is measured from the camera object, and only with optimizeCulling on.
		// Otherwise dist2Player keeps its last value.
		if (optimizeCulling)
		{
            dist2Player = Vector3.Distance(AS.camD.transform.position, transform.position);
		}
	}
}
