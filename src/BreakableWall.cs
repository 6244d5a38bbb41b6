/*
 * Turns a wall object into a breakable tile on a grid of cell objects named by their whole
 * coordinates. On Start it works out its grid position, marks its own cell as a wall and looks up
 * the four neighbouring cells. Each LateUpdate (in play mode, once the sim's map is ready) it
 * checks whether the player stands on an enabled neighbour facing it, and a Space or Return press
 * then starts the break coroutine on the sim. Breaking plays an effect, cues and spawns loot,
 * reopens the cell after short delays, and the object is destroyed once broken with no live loot.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[ExecuteInEditMode()]

public class BreakableWall : MonoBehaviour {


    public string note;
    /// <summary>
    /// Set in Start by truncating the position toward zero, so x = 3.7 gives 3 and x = -0.5 gives
    /// 0.
    /// </summary>
    public int cellX;
    public int cellZ;
    public bool breakable;
    public bool broken;
    [HideInInspector]
    public bool amCurrent;
    [HideInInspector]
    public bool gaveP;
    public int lootSit;
    public int lootVal;
    public GameObject myLoot;

    /// <summary>
    /// Each flag lets the player break the wall from that side; VerifyOnDep ignores a side whose
    /// flag is false.
    /// </summary>
    public bool Ndepend = false;
    public bool Edepend = false;
    public bool Sdepend = false;
    public bool Wdepend = false;
    public bool onDepend = false;

    //performance
    public bool optimizeCulling;
    public bool useUpdateLoop;
    public float optimizeDistance;
    public float dist2Player;


    public GameObject myCell;
    public GridCell CellScript;

    public bool rename;
    public string locName;
    public string locNamed;
    public string originalName;
    public GameObject breakFX;


    //dependants and states
    public GameObject Ndep;
    public GridCell NorthCell;
    public GameObject Edep;
    public GridCell EastCell;
    public GameObject Sdep;
    public GridCell SouthCell;
    public GameObject Wdep;
    public GridCell WestCell;
    public string findName;
    public int NeighborCoord;
    public bool interact;
    public bool playedSound;

    //Look for external scripts
    [HideInInspector]
    public allscripts SceneScripts;
    [HideInInspector]
    public GameObject AllScripts;

    public virtual void Awake () {
        AllScripts = GameObject.Find("AllScripts");
        if (AllScripts != null)
            SceneScripts = AllScripts.GetComponentInChildren<allscripts>();
    }

    public virtual void Start () {
        // locName must be set before AttachToCell, which finds the cell object by that name.
        cellX = (int)transform.position.x;
        cellZ = (int)transform.position.z;
        locName = cellX+"x_y"+cellZ;
        AttachToCell();
        GetDependants();
    }

    public virtual void GiveP () {
    }

    /// <summary>
    /// Neighbour names follow the same pattern as locName: for a wall at (3,5), north is "3x_y6",
    /// east "4x_y5", south "3x_y4" and west "2x_y5". findName and NeighborCoord are reused for all
    /// four lookups.
    /// </summary>
    public virtual void GetDependants () {
        NeighborCoord = cellZ + 1;
        findName = cellX+"x_y"+NeighborCoord;
        Ndep = GameObject.Find(findName);
        NorthCell = Ndep.GetComponentInChildren<GridCell>();
        
        NeighborCoord = cellX + 1;
        findName = NeighborCoord+"x_y"+cellZ;
        Edep = GameObject.Find(findName);
        EastCell = Edep.GetComponentInChildren<GridCell>();
        
        NeighborCoord = cellZ - 1;
        findName = cellX+"x_y"+NeighborCoord;
        Sdep = GameObject.Find(findName);
        SouthCell = Sdep.GetComponentInChildren<GridCell>();
        
        NeighborCoord = cellX - 1;
        findName = NeighborCoord+"x_y"+cellZ;
        Wdep = GameObject.Find(findName);
        WestCell = Wdep.GetComponentInChildren<GridCell>();
    }


    public virtual void AttachToCell () {
        myCell = GameObject.Find (locName);
        CellScript = myCell.GetComponentInChildren<GridCell>();
        // BreakMe clears this flag again once the wall is broken.
        CellScript.isWall = true;
    }
    
    public virtual void Update () {}

    public virtual void LateUpdate () {
        // VerifyOnDep is skipped in edit mode, where this component also runs.
        if (Application.isPlaying && SceneScripts.sim.mapinit)
            VerifyOnDep();
        // The coroutine runs on the sim rather than on this object, so Destroy in KillMe does not
        // stop it.
        if (Input.GetKeyDown(KeyCode.Space) && onDepend == true && interact && breakable ||Input.GetKeyDown(KeyCode.Return) && onDepend == true && interact && breakable)
            SceneScripts.sim.StartCoroutine(BreakMe());

        // After a break with loot, myLoot holds the spawned instance, so the wall object stays
        // until that loot is destroyed; the break runs on the sim, so it still opens the cell.
        if (broken && myLoot == null)
            KillMe();
    }

    public virtual void KillMe () {
        Destroy(gameObject);
    }

    public virtual IEnumerator BreakMe () {
        // The broken check keeps a second key press from starting another break while the first is
        // still waiting.
        if (breakable && breakFX != null && !broken) {
            SceneScripts.sim.ResetTally();
            SceneScripts.sim.lockout = true;
            SceneScripts.sim.getting = true;
            GameObject brkn = (GameObject)Instantiate(breakFX,transform.position,transform.rotation);
            if (lootSit != -1)
                HandleLoot();
            GetComponent<Renderer>().enabled = false;
            broken = true;
            // The cell becomes passable and is tagged "cell" 0.3 s after the break, and it is
            // revealed 0.5 s after that, 0.8 s in total.
            yield return new WaitForSeconds (0.3f);
            CellScript.isWall = false;
            myCell.tag = "cell";
            yield return new WaitForSeconds (0.5f);
            if (SceneScripts.sim.skipRevealing == false)
                CellScript.cellState = 1;
            amCurrent = false;
        }
    }


    public virtual void HandleLoot () {
        // All four cue values are cleared first, so only the one chosen by lootSit holds a value:
        // lootSit 2 with lootVal 50 gives cueHlootVal 50 and zeros for the rest. Any other lootSit
        // leaves all four at zero.
        SceneScripts.LootHandler.cueLootVal = 0;
        SceneScripts.LootHandler.cueElootVal = 0;
        SceneScripts.LootHandler.cueHlootVal = 0;
        SceneScripts.LootHandler.cueClootVal = 0;
        if (lootSit == 0)
            SceneScripts.LootHandler.cueLootVal = lootVal;
        if (lootSit == 1)
            SceneScripts.LootHandler.cueElootVal = lootVal;
        if (lootSit == 2)
            SceneScripts.LootHandler.cueHlootVal = lootVal;
        if (lootSit == 3)
            SceneScripts.LootHandler.cueClootVal = lootVal;

        // The prefab reference is replaced by the spawned instance, which the LateUpdate destroy
        // check then watches.
        myLoot = (GameObject)Instantiate(myLoot, transform.position, transform.rotation);
        lootSit = 0;

    }

    public virtual void WakeMasks () {
        if (broken == false)
        GetComponent<Renderer>().enabled = true;
    }

    public virtual void ShowInteract () {
    }
    /// <summary>
    /// Only acts when this wall's cell is one of the sim's four neighbour cells. It then sets the
    /// overlay to the state_0 material, places it at local y -2 and shows it.
    /// </summary>
    public virtual void ShowGreen () {
        if (SceneScripts.sim.mapinit) {
            if (myCell.transform == SceneScripts.sim.northCell.transform ||
                myCell.transform == SceneScripts.sim.eastCell.transform ||
                myCell.transform == SceneScripts.sim.southCell.transform ||
                myCell.transform == SceneScripts.sim.westCell.transform
            ) {
                CellScript.cellOverlayObj.GetComponent<Renderer>().material = SceneScripts.cmats.state_0;
                int r = -2;
                Vector3 x = CellScript.cellOverlayObj.transform.localPosition;
                x.y = r;
                CellScript.cellOverlayObj.transform.localPosition = x;
                CellScript.cellOverlayObj.GetComponent<Renderer>().enabled = true;
            }
        }
    }
    public virtual void VerifyOnDep () {
        // amCurrent and interact are rebuilt every frame, but onDepend is only cleared while the
        // camera is moving, so it can stay true after the player walks away.
        amCurrent = false;
        interact = false;
        if (SceneScripts.camD.moving)
            onDepend = false;
        if (CellScript.cellState == 2 || CellScript.cellState == 1 || CellScript.cellState == 0) {
            ShowGreen();
            // The player's cell is compared with each enabled neighbour. The charDir value that
            // sets interact differs by side: 3 for north, 4 for east, 1 for south and 2 for west.
            if (Ndepend && SceneScripts.sim.playerCell == Ndep.transform) {
                onDepend = true;
                amCurrent = true;
                if (SceneScripts.sim.charDir == 3) {
                    ShowInteract();
                    interact = true;
                }
            }
            if (Edepend && SceneScripts.sim.playerCell == Edep.transform) {
                onDepend = true;
                amCurrent = true;
                if (SceneScripts.sim.charDir == 4) {
                    ShowInteract();
                    interact = true;
                }
            }
            if (Sdepend && SceneScripts.sim.playerCell == Sdep.transform) {
                onDepend = true;
                amCurrent = true;
                if (SceneScripts.sim.charDir == 1) {
                    ShowInteract();
                    interact = true;
                }
            }
            if (Wdepend && SceneScripts.sim.playerCell == Wdep.transform) {
                onDepend = true;
                amCurrent = true;
                if (SceneScripts.sim.charDir == 2) {
                    ShowInteract();
                    interact = true;
                }
            }
        }

    }

    public virtual void GetDistance () { 
        if (optimizeCulling) {
            // When optimizeCulling is off, dist2Player keeps its last value.
            dist2Player = Vector3.Distance(SceneScripts.camD.transform.position, transform.position);
        }
    }

    public virtual void Main () {}

}
