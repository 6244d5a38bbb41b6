/*
 * Moves an enemy one grid cell at a time across a board of named cell objects. It reverses when a
 * short raycast ahead finds nothing, and turns sideways after a random number of straight steps.
 * EnemyTurn drives one step in order: an optional sideways turn through TurnRL, a void check in
 * SeeVoidTest that may reverse the facing, the move in MoveMe, then HauntBehind marks the cell
 * behind unless it is one of the cells sim holds as playerCell, northCell, eastCell, southCell or
 * westCell. Cells are found by names built from the truncated x and z position, so GetLoc must run
 * before AttachToCell and GetBehindCell. Facing is read back from the rounded yaw, and the
 * direction checks act only on 0, 90, 180 and 270.
 */
using UnityEngine;

[System.Serializable]

public class ghost : MonoBehaviour
{
  /// <summary>
  /// Grid coordinates from the integer cast in GetLoc, which truncates toward zero: x 3.7 gives 3
  /// and x -0.5 gives 0.
  /// </summary>
  public int cellX;
  public int cellZ;
  /// <summary>
  /// Set by AttachToCell; when no object has the name, myCell becomes null but CurrentCellScript
  /// keeps the previous cell's script.
  /// </summary>
  public GameObject myCell;
  public GridCell CurrentCellScript;

  /// <summary>
  /// Last object hit by SeeVoidTest's ray; a miss leaves it unchanged.
  /// </summary>
  public GameObject testCell;
  public GridCell TestCellScript;

  /// <summary>
  /// Cell opposite the facing, found by GetBehindCell; after a normal forward step this is the cell
  /// just left.
  /// </summary>
  public GameObject behindCell;
  public GridCell BehindCellScript;

  

  /// <summary>
  /// Name of the cell object at cellX, cellZ, in the form "3x_y5" for cell (3, 5).
  /// </summary>
  public string locName;
  /// <summary>
  /// GetBehindCell declares locals with these names, so it leaves these two fields untouched.
  /// </summary>
  public string findName;

  public int newxz;

  public GameObject head;
  public GameObject body;
  public GameObject sound;
  
  /// <summary>
  /// Origin of the void ray, copied from head's position at the end of each Update.
  /// </summary>
  public Vector3 rayPos;
  public RaycastHit testHit;
  public bool seeVoid;
  public bool seeWall;
  public bool seePlayer;
  public int playerDir;
  public bool canAttack;
  public bool didAttack;
  public bool amVulnerable;
  public int timesMoved;

  public bool attackZone;

  /// <summary>
  /// stepsFromVoid counts straight moves since the last reset, stepToTurn is the count at which
  /// EnemyTurn turns sideways, and maxSteps bounds the next stepToTurn.
  /// </summary>
  public int stepsFromVoid;
  public int maxSteps;
  public int stepToTurn;

  /// <summary>
  /// Found in Awake and used for the shared sim state, the parent object ET and the cell materials.
  /// </summary>
  [HideInInspector]
  public allscripts AllScriptsComponent;
  [HideInInspector]
  public GameObject AllScripts;

  /// <summary>
  /// Resolves the shared scripts object by name before Start, so every later method can use
  /// AllScriptsComponent; a scene with no object named AllScripts makes the second line throw.
  /// </summary>
  public virtual void Awake()
  {
    AllScripts = GameObject.Find("AllScripts");
    AllScriptsComponent = AllScripts.GetComponentInChildren<allscripts>();
  }
    
  public virtual void Start ()
  { 
    // Parents the enemy under ET and adds it to the sim's enemy count before finding its starting
    // cell.
    transform.parent = AllScriptsComponent.ET.transform;

    AllScriptsComponent.sim.enemiesInPlay += 1;
    // GetLoc has to run first, since AttachToCell looks up the name it builds.
    GetLoc();
    AttachToCell();

  }
    public virtual void GetLoc()
    {

      cellX = (int)transform.position.x;
      cellZ = (int)transform.position.z;

      locName = cellX + "x_y" + cellZ;

    }

    public virtual void AttachToCell()
    {
      myCell = GameObject.Find(locName);

      if (myCell != null)
    {
      CurrentCellScript = myCell.GetComponentInChildren<GridCell>();
    }
    }

    public virtual void Update ()
  {
    
    // These four flags are cleared at the start of every frame; of them, the shown methods read
    // only seeWall, in TurnAround.
    seeWall = false;
    seePlayer = false;
    amVulnerable = false;
    attackZone = false;

    if (AllScriptsComponent.sim.playerCell != null)
    {
    ChkOnPlayer();
    }

    // Refreshed after ChkOnPlayer, so a void check made from ChkOnPlayer this frame casts from the
    // head position stored in the previous frame.
    rayPos = head.transform.position;

  }

  public virtual void ChkOnPlayer()
  {
    // When the enemy stands where the player is, it checks ahead and steps on one cell, or turns
    // back without moving if SeeVoidTest finds a void.
    if (AllScriptsComponent.sim.playerObject.transform.position == transform.position)
    {
      SeeVoidTest();
      MoveMe();
    }
  }

    public virtual void LateUpdate()
  {

  }
  

  

    public virtual void EnemyTurn()
  {

    // stepsFromVoid is zeroed by every turn and every void, so this fires only after stepToTurn
    // straight steps since the last reset.
    if (stepToTurn == stepsFromVoid)
    {
      TurnRL();

      // TurnRL may already have drawn a turn point through SeeVoidTest; this draws it again either
      // way.
      stepToTurn = 0;
      DetTurnStep();
    }

    SeeVoidTest();
    MoveMe();
    // Counts calls, including ones where SeeVoidTest found a void and MoveMe stayed put.
    timesMoved += 1;

    GetBehindCell();

    // Compared by reference; a null behindCell passes, and HauntBehind then does nothing because
    // GetBehindCell cleared BehindCellScript.
    if (behindCell != AllScriptsComponent.sim.playerCell && behindCell != AllScriptsComponent.sim.northCell && behindCell != AllScriptsComponent.sim.eastCell && behindCell != AllScriptsComponent.sim.southCell && behindCell != AllScriptsComponent.sim.westCell)
    {
    HauntBehind();
    }
  }

  public virtual void HauntBehind()
  {
    // Only cells in state 1 that are neither staged nor lit change: the state becomes -1, the
    // state object is shown with state_X1 and the overlay switches to state_0X.
    if (BehindCellScript != null && BehindCellScript.cellState == 1 && BehindCellScript.staged == false && BehindCellScript.hasLit == false)
    {
      BehindCellScript.cellState = -1;
      BehindCellScript.cellStateObj.GetComponent<Renderer>().material = AllScriptsComponent.cmats.state_X1;
      BehindCellScript.cellStateObj.GetComponent<Renderer>().enabled = true;
      BehindCellScript.cellOverlayObj.GetComponent<Renderer>().material = AllScriptsComponent.cmats.state_0X;
    }
  }

  public virtual void GetBehindCell()
  {
  int newxz = 0;
  string findName = null;
  // Cleared first, so a turn with no cell behind (a reversal at the edge) haunts nothing.
  BehindCellScript = null;

  // Rounding turns a yaw such as 89.99 into 90; any other yaw matches no branch and leaves
  // behindCell from the previous call.
  int ry = Mathf.RoundToInt(transform.localEulerAngles.y);

  // Each branch looks one cell against the facing: yaw 0 moves toward +z, so from cell (3, 5) the
  // cell behind is "3x_y4".
  if (ry == 0)
  {
  //south
  newxz  = cellZ - 1;
  findName = cellX + "x_y" + newxz;
  behindCell = GameObject.Find(findName);
  if (behindCell != null)
  {
  BehindCellScript = behindCell.GetComponentInChildren<GridCell>();
  }

  }

  else if (ry == 90)
  {
  //west
  newxz = cellX - 1;
  findName = newxz + "x_y" + cellZ;
  behindCell = GameObject.Find(findName);
  if (behindCell != null)
  {
  BehindCellScript = behindCell.GetComponentInChildren<GridCell>();
  }
  }

  else if (ry == 180)
  {
  //north
  newxz  = cellZ + 1;
  findName = cellX + "x_y" + newxz;
  behindCell = GameObject.Find(findName);
  if (behindCell != null)
  {
  BehindCellScript = behindCell.GetComponentInChildren<GridCell>();
  }
  }

  else if (ry == 270)
  {
  //east
  newxz = cellX + 1;
  findName = newxz + "x_y" + cellZ;
  behindCell = GameObject.Find(findName);
  if (behindCell != null)
  {
  BehindCellScript = behindCell.GetComponentInChildren<GridCell>();
  }

  }

  }
 
    /// <summary>
    /// Steps one unit along the world axis for the rounded yaw: 0 to +z, 90 to +x, 180 to -z, 270
    /// to -x. Nothing happens while seeVoid is set, so callers run SeeVoidTest first.
    /// </summary>
    public virtual void MoveMe()
    {

      if (seeVoid == false)
      {
        int ry = Mathf.RoundToInt(transform.localEulerAngles.y);

        if (ry == 0)
        {
          float newP = transform.position.z + 1;

          Vector3 targetPosition = transform.position;

          targetPosition.z = newP;

          transform.position = targetPosition;
        }

        else if (ry == 90)
        {
          float newP = transform.position.x + 1;

          Vector3 targetPosition = transform.position;

          targetPosition.x = newP;

          transform.position = targetPosition;
        }

        else if (ry == 180)
        {
          float newP = transform.position.z - 1;

          Vector3 targetPosition = transform.position;

          targetPosition.z = newP;

          transform.position = targetPosition;
        }

        else if (ry == 270)
        {
          float newP = transform.position.x - 1;

          Vector3 targetPosition = transform.position;

          targetPosition.x = newP;

          transform.position = targetPosition;
        }


      // The sound prefab is spawned at the new position on every move, then the cell lookup is
      // rebuilt from that position.
      Instantiate (sound, transform.position, Quaternion.identity);

      GetLoc();
      AttachToCell();

      // Hides the body inside a wall cell and shows it elsewhere; if the new position has no named
      // cell, this reads the previous cell's script.
      if (CurrentCellScript.isWall) {body.SetActive(false);}
      if (!CurrentCellScript.isWall) {body.SetActive(true);}

        stepsFromVoid += 1;

        // The ceiling rises with long runs: starting at 12, the twelfth straight step makes it 13
        // and each further step in that run adds one, widening the range DetTurnStep draws from.
        if (stepsFromVoid >= maxSteps)
        {
          maxSteps += 1;
        }
      }
    }

    /// <summary>
    /// Integer Random.Range excludes its maximum, so ryn is 1 to 4, each mapped to one of the four
    /// yaws regardless of the current facing; the new facing may equal the old one.
    /// </summary>
    public virtual void TurnToRand()
    {

      stepsFromVoid = 0;

      int ryn = UnityEngine.Random.Range(1,5);

      int ryg = ryn;

      if (ryg == 1)
      {
      int target = 0;
      Vector3 targetRot = transform.localEulerAngles;
      targetRot.y = target;
      transform.localEulerAngles = targetRot;
      }

      else if (ryg == 2)
      {
      int target = 90;
      Vector3 targetRot = transform.localEulerAngles;
      targetRot.y = target;
      transform.localEulerAngles = targetRot;
      }

      else if (ryg == 3)
      {
      int target = 180;
      Vector3 targetRot = transform.localEulerAngles;
      targetRot.y = target;
      transform.localEulerAngles = targetRot;
      }

      else if (ryg == 4)
      {
      int target = 270;
      Vector3 targetRot = transform.localEulerAngles;
      targetRot.y = target;
      transform.localEulerAngles = targetRot;
      }

    }

   /// <summary>
   /// Turns to one of the two perpendicular yaws with equal chance. If SeeVoidTest then finds no
   /// collider that way, it has already reversed the facing, and the assignment that follows sets
   /// that same opposite yaw, so the enemy ends on the other perpendicular without that side being
   /// tested.
   /// </summary>
   public virtual void TurnRL()
    {
      stepsFromVoid = 0;
      int ry = Mathf.RoundToInt(transform.localEulerAngles.y);
      

      if (ry == 0)
      {
        // Range(1, 3) gives 1 or 2; left and right are as seen from above, where yaw grows
        // clockwise, so left of 0 is 270.
        int ryn = UnityEngine.Random.Range(1,3);

        if (ryn == 1)
        {
        //turn left
        int target = 270;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;
        SeeVoidTest();
        if (seeVoid)
        {
        int targetRot2 = 90;
        Vector3 target2 = transform.localEulerAngles;
        target2.y = targetRot2;
        transform.localEulerAngles = target2;
        }
        }

        if (ryn == 2)
        {
        //turn right
        int target = 90;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;
        SeeVoidTest();
        if (seeVoid)
        {
        int targetRot2 = 270;
        Vector3 target2 = transform.localEulerAngles;
        target2.y = targetRot2;
        transform.localEulerAngles = target2;
        }
        }
      }

      else if (ry == 90)
      {
        int ryn = UnityEngine.Random.Range(1,3);

        if (ryn == 1)
        {
        //turn left
        int target = 0;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;
        SeeVoidTest();
        if (seeVoid)
        {
        int targetRot2 = 180;
        Vector3 target2 = transform.localEulerAngles;
        target2.y = targetRot2;
        transform.localEulerAngles = target2;
        }
        }

        if (ryn == 2)
        {
        //turn right
        int target = 180;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;
        SeeVoidTest();
        if (seeVoid)
        {
        int targetRot2 = 0;
        Vector3 target2 = transform.localEulerAngles;
        target2.y = targetRot2;
        transform.localEulerAngles = target2;
        }
        }
      }

      else if (ry == 180)
      {
        int ryn = UnityEngine.Random.Range(1,3);

        if (ryn == 1)
        {
        //turn left
        int target = 90;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;
        SeeVoidTest();
        if (seeVoid)
        {
        int targetRot2 = 270;
        Vector3 target2 = transform.localEulerAngles;
        target2.y = targetRot2;
        transform.localEulerAngles = target2;
        }
        }

        if (ryn == 2)
        {
        //turn right
        int target = 270;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;
        SeeVoidTest();
        if (seeVoid)
        {
        int targetRot2 = 90;
        Vector3 target2 = transform.localEulerAngles;
        target2.y = targetRot2;
        transform.localEulerAngles = target2;
        }
        }
      }

      else if (ry == 270)
      {
        int ryn = UnityEngine.Random.Range(1,3);

        if (ryn == 1)
        {
        //turn left
        int target = 180;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;
        SeeVoidTest();
        if (seeVoid)
        {
        int targetRot2 = 0;
        Vector3 target2 = transform.localEulerAngles;
        target2.y = targetRot2;
        transform.localEulerAngles = target2;
        }
        }

        if (ryn == 2)
        {
        //turn right
        int target = 0;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;

        SeeVoidTest();
        if (seeVoid)
        {
        int targetRot2 = 180;
        Vector3 target2 = transform.localEulerAngles;
        target2.y = targetRot2;
        transform.localEulerAngles = target2;
        }
        }
      }

      
    }

    /// <summary>
    /// stepsFromVoid is zeroed just before the check, so TurnRL runs whenever seeWall is set. The
    /// reversal then reads the yaw left by TurnRL: facing 0 with TurnRL picking 270 ends at 90.
    /// </summary>
    public virtual void TurnAround()
    {
      stepsFromVoid = 0;

      if (seeWall && stepsFromVoid == 0) { TurnRL(); }

        int ry = Mathf.RoundToInt(transform.localEulerAngles.y);


        // ry is read once, so although these are separate ifs, only one of them matches.
        if (ry == 0)
        {

        int target = 180;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;

      }

        if (ry == 90)
        {

        int target = 270;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;
      }

      if (ry == 180)
        {

        int target = 0;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;

      }

      if (ry == 270)
        {

        int target = 90;
        Vector3 targetRot = transform.localEulerAngles;
        targetRot.y = target;
        transform.localEulerAngles = targetRot;

      }

    }

    /// <summary>
    /// Draws in the Scene view the same 0.8-unit ray along the facing that SeeVoidTest casts, to
    /// check the direction by eye.
    /// </summary>
    public virtual void testDir()
    {
      int ry = Mathf.RoundToInt(transform.localEulerAngles.y);

      if (ry == 0)
      {
        Debug.DrawRay(rayPos, Vector3.forward * 0.8f, Color.green);
      }

      else if (ry == 90)
      {
        Debug.DrawRay(rayPos, Vector3.right * 0.8f, Color.green);
      }

      else if (ry == 180)
      {
        Debug.DrawRay(rayPos, Vector3.back * 0.8f, Color.green);
      }

      else if (ry == 270)
      {
        Debug.DrawRay(rayPos, Vector3.left * 0.8f, Color.green);
      }
    }

    /// <summary>
    /// Integer Random.Range excludes the upper bound: with maxSteps 12 the next sideways turn comes
    /// after 4 to 7 straight steps. Zeroing stepsFromVoid starts that count from now.
    /// </summary>
    public virtual void DetTurnStep()
    {
      stepsFromVoid = 0;
      stepToTurn = UnityEngine.Random.Range(4,maxSteps - 4);
    }

    /// <summary>
    /// Casts 0.8 units from rayPos along the facing's world axis. A miss counts as a void: seeVoid
    /// is set, the facing reversed and a new turn point drawn, but the enemy does not move. A hit
    /// stores the hit object in testCell.
    /// </summary>
    public virtual void SeeVoidTest()
    {
      seeVoid = false;
      int ry = Mathf.RoundToInt(transform.localEulerAngles.y);

      if (ry == 0)
      {
        Physics.Raycast(rayPos, Vector3.forward, out testHit, 0.8f);

        // The out argument refills testHit on every call, so a miss leaves a hit with no collider
        // rather than the previous result.
        if (testHit.collider == null)
        {
          seeVoid = true;
          int target = 180;
          Vector3 targetRot = transform.localEulerAngles;
          targetRot.y = target;
          transform.localEulerAngles = targetRot;
          stepsFromVoid = 0;
          DetTurnStep();
        }

        if (testHit.collider != null)
        {
          seeVoid = false;
          testCell = testHit.transform.gameObject;
        }
      }

      else if (ry == 90)
      {
        Physics.Raycast(rayPos, Vector3.right, out testHit, 0.8f);

        if (testHit.collider == null)
        {
          seeVoid = true;
          int target = 270;
          Vector3 targetRot = transform.localEulerAngles;
          targetRot.y = target;
          transform.localEulerAngles = targetRot;
          stepsFromVoid = 0;
          DetTurnStep();
        }

        if (testHit.collider != null)
        {
          seeVoid = false;
          testCell = testHit.transform.gameObject;
        }
      }

      else if (ry == 180)
      {
        Physics.Raycast(rayPos, Vector3.back, out testHit, 0.8f);

        if (testHit.collider == null)
        {
          seeVoid = true;
          int target = 0;
          Vector3 targetRot = transform.localEulerAngles;
          targetRot.y = target;
          transform.localEulerAngles = targetRot;
          stepsFromVoid = 0;
          DetTurnStep();
        }

        if (testHit.collider != null)
        {
          seeVoid = false;
          testCell = testHit.transform.gameObject;
        }
      }

      else if (ry == 270)
      {
        Physics.Raycast(rayPos, Vector3.left, out testHit, 0.8f);

        if (testHit.collider == null)
        {
          seeVoid = true;
          int target = 90;
          Vector3 targetRot = transform.localEulerAngles;
          targetRot.y = target;
          transform.localEulerAngles = targetRot;
          stepsFromVoid = 0;
          DetTurnStep();
        }

        if (testHit.collider != null)
        {
          seeVoid = false;
          testCell = testHit.transform.gameObject;
        }
      }

      // Logs to the console once for each void found.
      if (seeVoid) {print("saw void");}
    }
}
