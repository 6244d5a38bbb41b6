/*
 * A grid saw hazard that locates its own map cell and, when 4 cells wide, the three cells ahead of
 * it along one axis. Update attaches it to its cell, starts the optional auto timer and checks
 * whether the saw should switch on. EnemyTurn, a coroutine started from elsewhere, advances the
 * saw one step per call, sweeping forward over the cells ahead and then back. Its cuts cost the
 * player health and energy through the shared sim on the allscripts hub. HitPlayer and
 * ChkForPlayer share the appliedHit flag, which limits each turn to a single hit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class saw_oldbackup : MonoBehaviour
{
    /// <summary>
    /// Grid coordinates, truncated from the transform in Start; they build the cell names in the
    /// "XxZ" form with "x_y" between them.
    /// </summary>
    public int cellX;   
    public int cellZ;  
    /// <summary>
    /// Only the values 1 to 4 pick a sweep axis in Get4Dependants: 1 is +Z, 2 is +X, 3 is -Z and 4
    /// is -X.
    /// </summary>
    public int direction;
    public int width;
    /// <summary>
    /// Counts how many times sawgap has been lengthened; growth stops once it reaches width.
    /// </summary>
    public int gapwidth;
    public int rStyle;
    public GameObject sawGeo;
    public GameObject sawPosition;
    public GameObject sawgap;
    public GameObject startSound;
    public GameObject runSound;
    public GameObject cutSound;
    public GameObject cutFX;
    public bool turnedon;
    public bool reverse;
    /// <summary>
    /// Phase within the current pass of EnemyTurn, from 0 to 3.
    /// </summary>
    public int workStep;
    /// <summary>
    /// Set by the first hit in a turn and cleared when EnemyTurn starts, so a turn deals damage at
    /// most once.
    /// </summary>
    public bool appliedHit;
    public GameObject myCell;
    public GridCell CurrentCell;
    public bool auto;
    public float autoDly;
    /// <summary>
    /// True while an AutoTurn coroutine is pending, which keeps Update from starting another.
    /// </summary>
    public bool autoing;
    public bool inwall;
    public string findName;                               
    public string locName;
    public int newxz;
    public GameObject Cdep0;
    public GridCell DependantCell0;
    public GameObject Cdep1;
    public GridCell DependantCell1;
    public GameObject Cdep2;
    public GridCell DependantCell2;
    public GameObject Cdep3;
    public GridCell DependantCell3;
    public Vector3 from;
    public Vector3 to;

    [HideInInspector] public allscripts ScriptHub;
    [HideInInspector] public GameObject AllScripts;    

    public void Awake()
    {
        // Runs in Awake so that ScriptHub is set before Start and Update read ScriptHub.sim.
        AllScripts = GameObject.Find("AllScripts");
        ScriptHub = AllScripts.GetComponentInChildren<allscripts>();       
    }

    public void Start()
    {
        // The int cast truncates toward zero, so a saw at x 3.7, z 5.2 gets cell 3,5 and the name
        // "3x_y5".
        cellX = (int)transform.position.x;
        cellZ = (int)transform.position.z;
        locName = cellX + "x_y" + cellZ;
        // Before the map exists the cell is not looked up here; Update retries every frame while
        // myCell is null.
        if (ScriptHub.sim.mapinit)
            AttachToCell();

        if (width == 4)
            Get4Dependants();
    }

    public void AttachToCell()
    {
         // GameObject.Find returns null when no object has this name, and the next line then
         // throws.
         myCell = GameObject.Find(locName);
         CurrentCell = myCell.GetComponentInChildren<GridCell>();
         if (CurrentCell.isWall)
             inwall = true;
    }

    /// <summary>
    /// Builds the name of each cell 1, 2 and 3 steps away along the direction's axis. For example,
    /// direction 2 at cell 3,5 finds "4x_y5", "5x_y5" and "6x_y5". Any other direction leaves the
    /// dependants unset.
    /// </summary>
    public void Get4Dependants()
    {
        int r;
        r = direction;
        if (r == 1) {
            newxz = cellZ + 1;
            findName = cellX + "x_y" + newxz;
            Cdep1 = GameObject.Find(findName);
            DependantCell1 = Cdep1.GetComponentInChildren<GridCell>();
           
            newxz = cellZ + 2;
            findName = cellX + "x_y" + newxz;
            Cdep2 = GameObject.Find(findName);
           DependantCell2 = Cdep2.GetComponentInChildren<GridCell>();
             
            newxz = cellZ + 3;
            findName = cellX + "x_y" + newxz;
            Cdep3 = GameObject.Find(findName);
           DependantCell3 = Cdep3.GetComponentInChildren<GridCell>();
        } else {
        if (r == 2) {
            newxz = cellX + 1;
            findName = newxz + "x_y" + cellZ.ToString();
            Cdep1 = GameObject.Find(findName);
            DependantCell1 = Cdep1.GetComponentInChildren<GridCell>();
           
            newxz = cellX + 2;
            findName = newxz + "x_y" + cellZ.ToString();
            Cdep2 = GameObject.Find(findName);
            DependantCell2 = Cdep2.GetComponentInChildren<GridCell>();

            newxz = cellX + 3;
            findName = newxz + "x_y" + cellZ;
            Cdep3 = GameObject.Find(findName);
            DependantCell3 = Cdep3.GetComponentInChildren<GridCell>();
        } else {        
        if (r == 3) {
            newxz = cellZ - 1;
            findName = cellX + "x_y" + newxz;
            Cdep1 = GameObject.Find(findName);
            DependantCell1 = Cdep1.GetComponentInChildren<GridCell>();

            newxz = cellZ - 2;
            findName = cellX + "x_y" + newxz;
            Cdep2 = GameObject.Find(findName);
            DependantCell2 = Cdep2.GetComponentInChildren<GridCell>();

            newxz = cellZ - 3;
            findName = cellX + "x_y" + newxz;
            Cdep3 = GameObject.Find(findName);
            DependantCell3 = Cdep3.GetComponentInChildren<GridCell>();
        } else {
        if (r == 4) {
            newxz = cellX - 1;
            findName = newxz + "x_y" + cellZ;
            Cdep1 = GameObject.Find(findName);
            DependantCell1 = Cdep1.GetComponentInChildren<GridCell>();

            newxz = cellX - 2;
            findName = newxz + "x_y" + cellZ;
            Cdep2 = GameObject.Find(findName);
            DependantCell2 = Cdep2.GetComponentInChildren<GridCell>();

            newxz = cellX - 3;
            findName = newxz + "x_y" + cellZ;
            Cdep3 = GameObject.Find(findName);
            DependantCell3 = Cdep3.GetComponentInChildren<GridCell>();
        }
        }
        }
        }
    }

    public void Update()
    {
          // This keeps retrying the cell lookup as long as myCell is null, including the frames
          // after Start skipped it.
          if (myCell == null) 
              AttachToCell();

        // The autoing test allows only one pending AutoTurn at a time.
        if ((auto)&&(!autoing)&&(Application.isPlaying)&&(ScriptHub.sim.simReady))
            StartCoroutine(AutoTurn());
        // This runs every frame once the map exists. With rStyle 0 and width 4 it reads all three
        // dependant cells, so that needs a valid direction.
        if ((ScriptHub.sim.mapinit) && (ScriptHub.sim.map != null))
            ChkDepStatus();

    }

    /// <summary>
    /// Sets autoing, waits autoDly and then checks the cell. Only when the game is playing and the
    /// cell is revealed does it wait 0.12 s more and clear autoing. Otherwise autoing stays true
    /// and Update starts no further AutoTurn.
    /// </summary>
    public IEnumerator AutoTurn()
    {
        bool r = true;
        autoing = true;
        yield return new WaitForSeconds(autoDly);
        if (!((Application.isPlaying) && (CurrentCell.revealed == r))) {
        } else {
       yield return new WaitForSeconds(0.12f);
        autoing = false;
        }
    }

    public void ChkDepStatus()
    {  int r; 
        r = rStyle;
         if (r == 0) {        // condition matching
            // The saw's own cell must have cellState of at least 1, and on a width-4 saw the three
            // cells ahead must be at least 0. The turnedon test makes activation happen only once.
            if ((CurrentCell.cellState >= 1)&&((width != 4) || (DependantCell1.cellState >= 0) && (DependantCell2.cellState >= 0)&&(DependantCell3.cellState >= 0))&&
                (!turnedon)) {
                turnedon = true;
                sawGeo.transform.position = myCell.transform.position;
                sawGeo.SetActive(true);
                sawgap.SetActive(true);
            }
        } else if (r == 1) {
              // With rStyle 1 the saw is never switched on by this method.
              return;  // w.o. depends 
        }
    }

    /// <summary>
    /// One call is one turn. The forward pass plays saw_p1, saw_p2 and saw_p3 on steps 1 to 3, and
    /// the reverse pass plays saw_Rp3, saw_Rp2 and saw_Rp1. Trace from workStep 0: turn 1 goes to
    /// step 1, turns 2 and 3 cut cells 1 and 2, turn 4 runs forward step 3 and then reverse step 0.
    /// Turns 5 and 6 cut cells 2 and 1, and turn 7 hands back to forward at step 1.
    /// </summary>
    public IEnumerator EnemyTurn()
    { int r;
        // Both HitPlayer and ChkForPlayer below check this flag, so it must be reset before either
        // runs.
        appliedHit = false;
        if ((turnedon)&&(width == 4)&&(!reverse)) {
            ChkForPlayer();
            r = workStep;
            if (r == 0) {
                workStep++;
                cutFX.SetActive(true);
            } else if (r == 1) {
                sawGeo.GetComponent<Animation>().Play("saw_p1");
                cutSound.GetComponent<AudioSource>().Play();
                cutFX.SetActive(true);
                // Unity's Vector3 equality is approximate, so the player has to stand on the
                // dependant cell's position.
                if (ScriptHub.sim.playerObject.transform.position == Cdep1.transform.position)
                    HitPlayer();
                workStep++;
            } else if (r == 2) {
                sawGeo.GetComponent<Animation>().Play("saw_p2");
                cutSound.GetComponent<AudioSource>().Play();
                cutFX.SetActive(true);
                if (ScriptHub.sim.playerObject.transform.position == Cdep2.transform.position)
                    HitPlayer();
                workStep++;
            } else if (r == 3) {
                // Setting reverse here makes the reverse block further down run in this same call.
                // That block's step 0 then leaves workStep at 1.
                sawGeo.GetComponent<Animation>().Play("saw_p3");
                cutSound.GetComponent<AudioSource>().Play();
                workStep++;
                reverse = true;
                workStep = 0;
                yield return new WaitForSeconds(0.2f);
                Vector3 angles = sawGeo.transform.localEulerAngles;
                angles.y = -180;
                sawGeo.transform.localEulerAngles = angles;
            } 
            // Only the forward block lengthens the gap, by 10.5 on z each call, after a 0.25 s
            // delay. With width 4 it grows four times, then stops.
            if (gapwidth < width) {
                yield return new WaitForSeconds(0.25f);
                Vector3 gapScale = sawgap.transform.localScale;
                gapScale.z = gapScale.z + 10.5f;
                sawgap.transform.localScale = gapScale;
                gapwidth++;
            }
        }
        // Tested after the forward block, so a pass switch made above carries straight into this
        // block.
        if ((turnedon)&&(width == 4)&&(reverse)) {
            ChkForPlayer();
            r = workStep;
            if (r == 0) {
                workStep++;
                cutFX.SetActive(true);
            } else if (r == 1) {
                sawGeo.GetComponent<Animation>().Play("saw_Rp3");
                cutSound.GetComponent<AudioSource>().Play();
                cutFX.SetActive(true);
                if (ScriptHub.sim.playerObject.transform.position == Cdep2.transform.position)
                    HitPlayer();
                workStep++;
            } else if (r == 2) {
                sawGeo.GetComponent<Animation>().Play("saw_Rp2");
                cutSound.GetComponent<AudioSource>().Play();
                cutFX.SetActive(true);
                if (ScriptHub.sim.playerObject.transform.position == Cdep1.transform.position)
                    HitPlayer();
                workStep++;
            } else if (r == 3) {
                sawGeo.GetComponent<Animation>().Play("saw_Rp1");
                cutSound.GetComponent<AudioSource>().Play();
                workStep++;
                reverse = false;
                // Resetting to 1 rather than 0 means the next forward turn cuts at once with
                // saw_p1.
                workStep = 1;
                yield return new WaitForSeconds(0.2f);
                cutFX.SetActive(true);
                Vector3 angles = sawGeo.transform.localEulerAngles;
                angles.y = 0;
                sawGeo.transform.localEulerAngles = angles;
            } 
        }
        // cutFX is switched off 0.2 s after each turn, whichever pass ran.
        yield return new WaitForSeconds(0.2f);
        cutFX.SetActive(false);
    }

    /// <summary>
    /// Damages the player at the player's own position. The costs and the hit prefab come from the
    /// shared sim, and the sound plays at volume 0.7.
    /// </summary>
    public void HitPlayer()
    {
        if (appliedHit == false) {
            appliedHit = true;
            Object.Instantiate(ScriptHub.sim.playerHit, ScriptHub.sim.playerObject.transform.position, ScriptHub.sim.playerObject.transform.rotation);
            ScriptHub.sim.pHealth = ScriptHub.sim.pHealth - ScriptHub.sim.sawHealthCost;
            ScriptHub.sim.pEnergy = ScriptHub.sim.pEnergy - ScriptHub.sim.sawEnergyCost;
            ScriptHub.sim.playerCont.GetComponent<AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerHit, 0.7f);

        }
    }

    /// <summary>
    /// Damages the player when they stand on the saw body's position, and spawns the hit effect at
    /// the saw.
    /// </summary>
    public void ChkForPlayer()
    {
        if ((ScriptHub.sim.playerObject.transform.position == sawGeo.transform.position)&&(appliedHit == false)) {
            appliedHit = true;
            Object.Instantiate(ScriptHub.sim.playerHit, sawGeo.transform.position, sawGeo.transform.rotation);
            ScriptHub.sim.pHealth = ScriptHub.sim.pHealth - ScriptHub.sim.sawHealthCost;
            ScriptHub.sim.pEnergy = ScriptHub.sim.pEnergy - ScriptHub.sim.sawEnergyCost;
            ScriptHub.sim.playerCont.GetComponent<AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerHit, 0.7f);
        }
    }
}
