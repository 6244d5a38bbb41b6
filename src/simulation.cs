/*
 * Runs the player's side of a turn-based game on a grid: arrow keys, camera-turn keys and mouse
 * taps become turns and steps toward one of four neighbouring cells. Each arrow press goes through
 * a lookDir handler to a compass move method. That method starts with Pre and then either steps at
 * once (skipRevealing) or goes through PostMove, which reveals or walks the target cell by its
 * state, rebuilds the combined mesh and tallies the action. ChkTally charges the action and sets
 * enemyTurn, and Update then runs DoEnemyTurn once, which broadcasts to enemies and checks for
 * death. Neighbour cells live in the north/east/south/west fields, refreshed by raycasts in
 * TestTouchedAdj or by name in GetLocalCells, and most helpers are reached through ScriptHub.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class simulation : MonoBehaviour
{
	[HideInInspector]
	public string elapsedTime;
	[HideInInspector]
	public float starttime;
	/// <summary>
	/// Set to Time.time minus starttime by Pre and by each handled mouse tap; Update subtracts it
	/// from Time.time every frame to get clickTime.
	/// </summary>
	[HideInInspector]
	public float newTime;
	[HideInInspector]
	public float clickTime;
	[HideInInspector]
	public RaycastHit hit;
	
	[HideInInspector]
	public Ray ray;
	/// <summary>
	/// Chooses which lookDirN handler maps the arrow keys: 1 for camera yaw 0, 4 for 90, 3 for 180,
	/// 2 for 270, as set by MarkCamlookDir; autoCam moves also set it.
	/// </summary>
	[HideInInspector]
	public int lookDir;
	[HideInInspector]
	public GameObject localCells;
	/// <summary>
	/// GetLocalCells builds the neighbour cell names from these four markers' world x and z.
	/// </summary>
	[HideInInspector]
	public GameObject NorthMarker;
	[HideInInspector]
	public GameObject EastMarker;
	[HideInInspector]
	public GameObject SouthMarker;
	[HideInInspector]
	public GameObject WestMarker;
	/// <summary>
	/// At most one of the two rotation flags is set at a time, because a camera turn only starts
	/// when both are false.
	/// </summary>
	[HideInInspector]
	public bool RotatingCounterClockwise = false;
	[HideInInspector]
	public bool RotatingClockwise = false;
	/// <summary>
	/// currAng is the rounded pivot yaw when a turn starts and newAng the yaw the turn snaps to
	/// when it ends.
	/// </summary>
	[HideInInspector]
	public float currAng;
	[HideInInspector]
	public float newAng;
	/// <summary>
	/// GridCell components of the touched cell and the four neighbours; the move methods read
	/// isWall on the neighbour ones, so they must be filled before the first move.
	/// </summary>
	[HideInInspector]
	public GridCell TCScript;
	[HideInInspector]
	public GridCell NCScript;
	[HideInInspector]
	public GridCell ECScript;
	[HideInInspector]
	public GridCell SCScript;
	[HideInInspector]
	public GridCell WCScript;
	[HideInInspector]
	public RaycastHit northHit;
	[HideInInspector]
	public RaycastHit eastHit;
	[HideInInspector]
	public RaycastHit southHit;
	[HideInInspector]
	public RaycastHit westHit;
	[HideInInspector]
	public Vector3 rayPos;
	[HideInInspector]
	public Mesh theCMesh;
	/// <summary>
	/// GridCell of the cell the player stands on; HandleTunnel reads its tunnel flag and
	/// GetLocalCells uses it for missing neighbours.
	/// </summary>
	[HideInInspector]
	public GridCell PCScript;
	/// <summary>
	/// Set by DebugOptimize to 1 to 9, or to 100 for key 0; Start sets 100.
	/// </summary>
	[HideInInspector]
	public int Lopt;
	[HideInInspector]
	public GameObject holdObject;
	[HideInInspector]
	public string holdObjectName;
	[HideInInspector]
	public int doubleclick;
	[HideInInspector]
	public string holdString;
	/// <summary>
	/// Set by TestTouchedAdj when a wall lies between the touched cell and that neighbour; walled
	/// is true when any of the four is.
	/// </summary>
	[HideInInspector]
	public bool Nwalled;
	[HideInInspector]
	public bool Ewalled;
	[HideInInspector]
	public bool Swalled;
	[HideInInspector]
	public bool Wwalled;
	/// <summary>
	/// Facing: 1 north (yaw 0), 2 east (90), 3 south (180), 4 west (270); animation clips are named
	/// from old to new facing, so "2z1" turns east to north.
	/// </summary>
	public int charDir;
	/// <summary>
	/// Facing held just before the current non-skipRevealing move, used to decide whether the press
	/// only turns or also steps.
	/// </summary>
	[HideInInspector]
	public int CcharDir;
	[HideInInspector]
	public int tcDir;
	/// <summary>
	/// Chooses between the two move modes in every move method: a plain wall check and step, or the
	/// reveal-and-walk path through PostMove.
	/// </summary>
	public bool skipRevealing;
	[HideInInspector]
	public string findCName; 
	/// <summary>
	/// In skipRevealing mode, true walks with SmoothMove and turns with clips; false teleports and
	/// sets the yaw directly.
	/// </summary>
	public bool useAnim;
	/// <summary>
	/// Seconds a SmoothMove walk takes from start to end.
	/// </summary>
	public float LstepSpeed;
	/// <summary>
	/// SmoothMove sets it each frame; Update clears it once the player reaches touchedCell and then
	/// refreshes neighbours.
	/// </summary>
	public bool walking;
	/// <summary>
	/// In non-skipRevealing mode without autoTS, attaches the camera object to playerCont and
	/// points lookDir along the move.
	/// </summary>
	public bool autoCam;
	/// <summary>
	/// When set, a non-skipRevealing press turns and moves in one go; otherwise a press that
	/// changes facing only turns.
	/// </summary>
	public bool autoTS;
	/// <summary>
	/// With mergeEnergy the action cost comes off health divided by mergeEnergyRate: cost 10 and
	/// rate 2 take 5 health.
	/// </summary>
	public bool mergeEnergy;
	public float mergeEnergyRate;
	/// <summary>
	/// Only read in merged mode, where it stops the action cost altogether.
	/// </summary>
	public bool ignoreEnergy;
	[HideInInspector]
	public map MapS;
	[HideInInspector]
	public GameObject cellMatrix;


	public bool gamePaused;
	/// <summary>
	/// Gates input, the per-frame game logic and camera turns; ChkEnergy clears it on death.
	/// </summary>
	public bool simReady;
	public bool resetting;
	public bool showDebug;
	public bool snap;
	public GameObject map;
	public GameObject mapToLoad;
	public GameObject mapBackup;
	public GameObject playerObject;
	public GameObject playerCont;
	public GameObject charCont;
	public GameObject chib;
	public GameObject charGeo;
	public GameObject charLights;
	public GameObject TunnelIndicator;
	public GameObject poof;
	public GameObject playerHit;
	public Color32 orange = new Color32(255, 100, 0, 255);
	public bool mapinit;
	/// <summary>
	/// HandleMouseInput only handles a tap while this is true.
	/// </summary>
	public bool tapKey;
	/// <summary>
	/// Set by Pre, Uncombine and DoEnemyTurn; blocks arrow moves and camera turns until Update
	/// clears it at the end of a ready frame.
	/// </summary>
	public bool lockout;
	/// <summary>
	/// Blocks arrow moves, taps, Combine and DestroyComb; Update clears it at the end of each ready
	/// frame.
	/// </summary>
	public bool getting;
	public bool payedAction;
	public float actions;
	public int stepsTaken;
	public float points;
	/// <summary>
	/// ResetVals sets health and energy to 1000; ActionCost and ChkEnergy read and lower them.
	/// </summary>
	public float pHealth;
	public float pEnergy;
	public float pCoal;
	public int torchesLit;
	public bool haveExitKey;
	public float actionEnergyCost;
	public float spikeHealthCost;
	public float spikeEnergyCost;
	public float sawEnergyCost;
	public float sawHealthCost;
	public float revealVal;
	public float torchVal;
	public float torchHbonus;
	public float torchEbonus;
	public float barrelVal;
	public float keyVal;
	public float openChestVal;
	public float openDoorVal;
	/// <summary>
	/// Target of the current move or tap: the parent transform of whatever was hit, or a neighbour
	/// field.
	/// </summary>
	public Transform touchedCell;
	public int TCState;
	/// <summary>
	/// Any-direction wall flag from the last TestTouchedAdj; GetandSetTappedState uses it to pick
	/// which step rules apply.
	/// </summary>
	public bool walled;
	public Transform playerCell;
	public Transform northCell;
	public Transform eastCell;
	public Transform southCell;
	public Transform westCell;
	
	/// <summary>
	/// Action flags cleared by Pre through ResetTally; if any is set when ChkTally runs, one action
	/// is charged and the enemies move.
	/// </summary>
	public bool didastep;
	public bool didapoof;
	public bool didarotate;
	public bool didinteract;

	/// <summary>
	/// Copied from the touched cell; reveals and walks in GetandSetTappedState happen only when
	/// both are 0.
	/// </summary>
	public int TCCueEnemy;
	public int TCEnemyLive;
	public int enemiesInPlay;

	//TurnSystem
	public bool enemyTurn;
	/// <summary>
	/// Keeps Update from starting a second DoEnemyTurn while one is running; DoEnemyTurn clears it
	/// with enemyTurn.
	/// </summary>
	public bool enemyMoved;

	public bool shooting;

	public GameObject HUDpanel;
	/// <summary>
	/// Looked up in Awake; nearly every sound, camera, mesh and enemy call goes through it.
	/// </summary>
	[HideInInspector]
	public allscripts ScriptHub;
	[HideInInspector]
	public GameObject AllScripts;
	

	/// <summary>
	/// Finds the object named "AllScripts" and takes the allscripts component from it or its
	/// children, so that object must exist when Awake runs.
	/// </summary>
	public virtual void Awake ()
	{
		AllScripts = GameObject.Find("AllScripts");
		ScriptHub = AllScripts.GetComponentInChildren<allscripts>();
	}

	/// <summary>
	/// Keys 1 to 9 set Lopt to the same number and 0 sets 100; if several are pressed in one frame
	/// the last one checked wins.
	/// </summary>
	public virtual void DebugOptimize ()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			Lopt = 1;
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			Lopt = 2;
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			Lopt = 3;
		}
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			Lopt = 4;
		}
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			Lopt = 5;
		}
		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			Lopt = 6;
		}
		if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			Lopt = 7;
		}
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			Lopt = 8;
		}
		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			Lopt = 9;
		}
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			Lopt = 100;
		}
	}

	/// <summary>
	/// lookDir starts at 1, so the arrows follow lookDir1 until a camera turn calls MarkCamlookDir.
	/// </summary>
	public virtual void Start ()
	{
		Lopt = 100;
		// stop the first person avatar from instantiating, will be instantiated on map start.
		charCont.SetActive(false);
		ResetVals();
		lookDir = 1;
	}
	
	/// <summary>
	/// Arrow keys are read with GetKey, so a held key asks for a move every frame; lockout and
	/// camD.moving decide whether it runs.
	/// </summary>
	public virtual void GetUserInput ()
	{
		if (Input.GetKeyDown(KeyCode.V))
		{
			shooting = true;
		}
		// In a frame where Space or Return goes down, no arrow move is taken.
		if(!(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)))
		{
			if (lookDir == 1)
			{
				lookDir1();
			}
			if (lookDir == 2)
			{
				lookDir2();
			}
			if (lookDir == 3)
			{
				lookDir3();
			}
			if (lookDir == 4)
			{
				lookDir4();
			}
		}
	}

	/// <summary>
	/// Only the counters and meters are reset here; torchesLit and haveExitKey keep their values.
	/// </summary>
	public virtual void ResetVals ()
	{
		actions = 0;
		stepsTaken = 0;
		points = 0;
		pHealth = 1000;
		pEnergy = 1000;
		pCoal = 0;
	}

	/// <summary>
	/// HandleCamRotation runs before input each frame. Inside GetUserInput the first arrow that
	/// runs a move calls Pre, which sets lockout, so a second held arrow is skipped in that frame;
	/// with Up and Right held under lookDir1 only the north move runs.
	/// </summary>
	public virtual void Update ()
	{
		if(mapinit == true)
		{
			// Starts a new HandleTunnel coroutine each frame the map is initialised.
			StartCoroutine(HandleTunnel());
		}
		
		HandleCamRotation();
		clickTime = Time.time - newTime;
		if (simReady
		    && mapinit)
		{
			DebugOptimize();
			// No player input is read while the enemies have the turn.
			if(!enemyTurn)
			{
				GetUserInput();
				HandleMouseInput();
			}

			// enemyMoved is set right after starting the coroutine, which yields at once, so later
			// frames do not start it again.
			if(enemyTurn && !enemyMoved)
			{
				StartCoroutine(DoEnemyTurn());
				enemyMoved = true;
			}
			// lockout set by DoEnemyTurn is cleared here on the next ready frame, but enemyTurn
			// still keeps input off until the turn ends.
			lockout = false;
			getting = false;
		}
		// Ends a SmoothMove walk once the player's position equals the target cell's, then
		// refreshes the neighbours by name.
		if(walking && playerObject.transform.position == touchedCell.transform.position)
		{
			walking = false;
			GetLocalCells();
		}
		if(!walking)
			chib.GetComponent<Animation>().Play("Idle_KntProto00");
	}
	/// <summary>
	/// In LateUpdate, after the frame's costs have been applied, health at or below zero also forces
	/// energy to zero.
	/// </summary>
	public virtual void LateUpdate()
	{
		if(pHealth <= 0)
		{
			pEnergy = 0;
		}
	}

	/// <summary>
	/// When the player's cell is not a tunnel, shows the character geometry and then its lights 0.2
	/// s later; when it is, hides both after 0.2 s. A null PCScript does nothing.
	/// </summary>
	public virtual IEnumerator HandleTunnel ()
	{
		if (PCScript != null
		    && !PCScript.tunnel)
		{
			charGeo.SetActive (true);
			yield return new WaitForSeconds(0.2f);
			charLights.SetActive (true);
		}
		if (PCScript != null
		    && PCScript.tunnel == true)
		{
			yield return new WaitForSeconds(0.2f);
			charLights.SetActive (false);
			charGeo.SetActive (false);
		}
	}

	public virtual void ResetTally ()
	{
		didastep = false;
		didapoof = false;
		didarotate = false;
		didinteract = false;
	}

	/// <summary>
	/// Called once a move has settled; charges one action and hands the turn to the enemies when
	/// anything happened.
	/// </summary>
	public virtual void ChkTally ()
	{
		if(didastep ||
		   didapoof ||
		   didarotate ||
		   didinteract)
		{
			ActionCost();
			enemyTurn = true;
		}
	}

	/// <summary>
	/// Always counts the action. Without mergeEnergy it takes actionEnergyCost from energy; with
	/// mergeEnergy and ignoreEnergy nothing comes off either meter.
	/// </summary>
	public virtual void ActionCost ()
	{
		actions+=1;
		if(!mergeEnergy)
			pEnergy -= actionEnergyCost;
		if(mergeEnergy && !ignoreEnergy)
			pHealth -= (actionEnergyCost/mergeEnergyRate);
	}
	//meters---
	public virtual void TakeEnergy ()
	{
		
	}
	public virtual void BraveToEnergy ()
	{
		
	}
	public virtual void GiveBravery ()
	{

	}
	/// <summary>
	/// Death checks. Without mergeEnergy the player dies when energy or health reaches 0, once even
	/// when both have. With mergeEnergy only health counts. simReady is cleared before the wait, so
	/// no input is taken while the death sounds play.
	/// </summary>
	public virtual IEnumerator ChkEnergy ()
	{
		if(pEnergy <= 0 && !mergeEnergy)
		{
			simReady = false;
			print ("energy dead");
			charCont.GetComponent<Animation>().Play();
			playerCont.GetComponent<AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerKilled, 0.5f);
			yield return new WaitForSeconds(1);
			playerCont.GetComponent<AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerFuneral, 1);
			MapS.failPanel.SetActive(true);
		}
		else if(pHealth <= 0 && !mergeEnergy)
		{
			simReady = false;
			print ("healthdead");
			charCont.GetComponent<Animation>().Play();
			playerCont.GetComponent<AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerKilled, 0.5f);
			yield return new WaitForSeconds(1);
			playerCont.GetComponent<AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerFuneral, 1);
			MapS.failPanel.SetActive(true);
		}
		if(pHealth <= 0 && mergeEnergy)
		{
			simReady = false;
			print ("healthMergeddead");
			charCont.GetComponent<Animation>().Play();
			playerCont.GetComponent<AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerKilled, 0.5f);
			yield return new WaitForSeconds(1);
			playerCont.GetComponent<AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerFuneral, 1);
			MapS.failPanel.SetActive(true);
		}
	}

	public virtual void ChkForExit ()
	{
	}

	/// <summary>
	/// Roughly 0.3 s per turn: lockout, 0.15 s wait, "EnemyTurn" broadcast to ET and its children,
	/// another 0.15 s, then the death check is started but not waited on.
	/// </summary>
	public virtual IEnumerator DoEnemyTurn ()
	{
		lockout = true;
		yield return new WaitForSeconds(0.15f);
		ScriptHub.ET.BroadcastMessage("EnemyTurn");
		yield return new WaitForSeconds(0.15f);

		// ChkEnergy clears simReady before its own wait, so input stays off on death even though
		// the flags below are cleared right away.
		StartCoroutine(ChkEnergy());

		enemyTurn = false;
		lockout = false;
		enemyMoved = false;
	}

	/// <summary>
	/// Cells are found by name, built from a marker's world x and z joined by "x_y": a marker at x
	/// 3, z 5 finds "3x_y5". The float-to-string conversion has to give exactly the text the cell
	/// names use. If no object has that name (past the board's edge), the player's own cell stands
	/// in for that neighbour, so none is kept from an earlier position.
	/// </summary>
	public virtual void GetLocalCells ()
	{
		// Every neighbour first falls back to the player's cell, so any name that finds no object
		// leaves that fallback.
		northCell = playerCell;
		NCScript = PCScript;
		eastCell = playerCell;
		ECScript = PCScript;
		southCell = playerCell;
		SCScript = PCScript;
		westCell = playerCell;
		WCScript = PCScript;
		findCName = NorthMarker.transform.position.x.ToString() + "x_y" + NorthMarker.transform.position.z.ToString();
		if (GameObject.Find(findCName) != null)
		{
			northCell = GameObject.Find(findCName).transform;
			NCScript = northCell.GetComponentInChildren<GridCell> ();
		}
		findCName = EastMarker.transform.position.x.ToString() + "x_y" + EastMarker.transform.position.z.ToString();
		if (GameObject.Find(findCName) != null)
		{
			eastCell = GameObject.Find(findCName).transform;
			ECScript = eastCell.GetComponentInChildren<GridCell> ();
		}
		findCName = SouthMarker.transform.position.x.ToString() + "x_y" + SouthMarker.transform.position.z.ToString();
		if (GameObject.Find(findCName) != null)
		{
			southCell = GameObject.Find(findCName).transform;
			SCScript = southCell.GetComponentInChildren<GridCell> ();
		}
		findCName = WestMarker.transform.position.x.ToString() + "x_y" + WestMarker.transform.position.z.ToString();
		if (GameObject.Find(findCName) != null)
		{
			westCell = GameObject.Find(findCName).transform;
			WCScript = westCell.GetComponentInChildren<GridCell> ();
		}
	}

	/// <summary>
	/// Runs at the start of every arrow move: clears the action flags, sets lockout and, in reveal
	/// mode, takes the combined mesh apart before any cell changes state.
	/// </summary>
	public virtual void Pre ()
	{
		ResetTally();
		lockout = true;
		if(!skipRevealing)
		{
			Uncombine();
			DestroyComb();
		}
		newTime = Time.time - starttime;
	}

	/// <summary>
	/// Reads the touched cell, applies its state rule (which may move the player), rebuilds the
	/// combined mesh once and charges the action.
	/// </summary>
	public virtual void PostMove ()
	{
		if(!skipRevealing) 
		{
			GetTappedCellInfo();
			GetandSetTappedState();
			OkDoComb();
			ChkTally();
		}
	}

	/// <summary>
	/// t grows by deltaTime/seconds each frame; with seconds 0.5 at 60 fps that is about 0.033 a
	/// frame, so roughly 31 frames. Mathf.SmoothStep clamps t, so the last frame, where t has
	/// passed 1, uses full interpolation.
	/// </summary>
	public virtual IEnumerator SmoothMove(Vector3 startpos, Vector3 endpos, float seconds) 
	{
		float t = 0;
		while(t <= 1.0) 
		{
			t += Time.deltaTime / seconds;
			walking = true;
			playerObject.transform.position = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0.0f, 1.0f, t));
			yield return null;
		}
	}

	/// <summary>
	/// Starts the animated walk to touchedCell. playerCell and PCScript switch right away while the
	/// object is still moving, and neighbours are only refreshed when Update sees the walk end. The
	/// caller sets didastep.
	/// </summary>
	public virtual void WalkPlayerObject ()
	{
		ScriptHub.InterfaceHub.interactSound.SetActive(false);
		ScriptHub.camD.startPosition = ScriptHub.camD.transform.position;
		ScriptHub.camD.moving = true;
		StartCoroutine(SmoothMove(playerObject.transform.position, touchedCell.transform.position, LstepSpeed));
		chib.GetComponent<Animation>().Play("walk");
		ScriptHub.Lsounds.PlayStep();

		// stepsTaken counts here; MovePlayerObject does not count steps itself.
		stepsTaken +=1;
		playerCell = touchedCell;
		PCScript = playerCell.GetComponentInChildren<GridCell>();
	}

	/// <summary>
	/// Teleports the player to touchedCell, but only while camD is not moving; it sets camD.moving,
	/// which blocks further arrow moves until it is cleared.
	/// </summary>
	public virtual void MovePlayerObject ()
	{
		if(ScriptHub.camD.moving == false)
		{
			ScriptHub.camD.startPosition = ScriptHub.camD.transform.position;
			ScriptHub.camD.moving = true;
			ScriptHub.InterfaceHub.interactSound.SetActive(false);
			// A move onto the cell the player already occupies does not count as a step.
			if(playerObject.transform.position != touchedCell.position)
				didastep = true;
			playerObject.transform.position = touchedCell.position;

			ScriptHub.Lsounds.PlayStep();

			playerCell = touchedCell;
			PCScript = playerCell.GetComponentInChildren<GridCell>();
			// In reveal mode the neighbours are found by raycasts from the new cell, which also
			// marks unrevealed ones discovered; otherwise they are looked up by name.
			if(!skipRevealing)
				TestTouchedAdj();
			if(skipRevealing)
				GetLocalCells();
		}
	}

	/// <summary>
	/// In skipRevealing mode one press can both turn to face north and step, and either counts as
	/// the action. In reveal mode without autoTS, a press while facing another way only turns; the
	/// next press moves through PostMove. A facing outside 1 to 4 matches no branch, so the press
	/// only sets charDir.
	/// </summary>
	public virtual void MoveToNorthCell ()
	{
		Pre();
		if(skipRevealing)
		{
			touchedCell = northCell;
			if(charDir != 1 )
			{
				ScriptHub.Lsounds.PlayStep();
				if(!useAnim)
				{
					// Without animation the container's yaw snaps to 0, the north facing; the x
					// and z angles are kept.
					float convert;
					float conv2;
					conv2 = 0;
					convert = conv2;
					Vector3 holdLAngles = playerCont.transform.localEulerAngles;
					holdLAngles.y = convert;
					playerCont.transform.localEulerAngles = holdLAngles; 
				}
				if(useAnim)
				{
					int newv = charDir;
					if(newv == 2)
					{
						playerCont.GetComponent<Animation>().Play("2z1");
					}
					else if(newv == 4)
					{
						playerCont.GetComponent<Animation>().Play("4z1");
					}
					else if(newv == 3)
					{
						playerCont.GetComponent<Animation>().Play("3z1");
					}
				}
				didarotate = true;
				
				charDir = 1;
			}
			// NCScript must already be set by GetLocalCells or TestTouchedAdj. Walls block the
			// step but still cost the turn; so does the board's edge, where the north cell is the
			// player's own.
			if(!NCScript.isWall && northCell != playerCell)
			{
				ScriptHub.Lsounds.PlayStep();
				if(!useAnim)
					MovePlayerObject();
				if(useAnim)
					WalkPlayerObject();
				didastep = true;
			}
			ChkTally();
		}
		if(!skipRevealing) 
		{	
			// touchedCell is the north neighbour held from the last refresh; GetandSetTappedState
			// decides later whether the step happens.
			touchedCell = northCell;
			CcharDir = charDir;
			charDir = 1;
			if (autoTS)
			{
				// The yaw is rounded before comparing, so 0.4 counts as already facing north and
				// no turn is charged.
				if (Mathf.RoundToInt(playerCont.transform.localEulerAngles.y) != 0 )
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
				}
				float convert;
				float conv2;
				conv2 = 0;
				convert = conv2;
				Vector3 holdLAngles = playerCont.transform.localEulerAngles;
				holdLAngles.y = convert;
				playerCont.transform.localEulerAngles = holdLAngles;
				PostMove();
			}
			if (!autoTS)
			{
				if(autoCam)
				{
					lookDir = 1;
					ScriptHub.CamScriptObj.transform.parent = playerCont.transform;
				}
				// CcharDir is the facing before this press; any facing other than north plays a
				// turn clip and ends the action without moving.
				int newv = CcharDir;
				if(newv == 2)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("2z1");
					ChkTally();
				}
				else if(newv == 4)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("4z1");
					ChkTally();
				}
				else if(newv == 3)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("3z1");
					ChkTally();
				}
				else if(newv == 1)
				{
					if(autoCam)
					{
						// The camera object is detached during PostMove and reattached afterwards;
						// setting parent keeps world position, so it keeps its world pose while
						// the player moves.
						ScriptHub.CamScriptObj.transform.parent = null;
						PostMove();
						ScriptHub.CamScriptObj.transform.parent = playerCont.transform;
					}
					if(!autoCam)
					{
						PostMove();
					}
				}
			}
		}
	}

	/// <summary>
	/// East counterpart of MoveToNorthCell: facing 2, yaw 90, clips ending in "z2", and lookDir 4
	/// under autoCam.
	/// </summary>
	public virtual void TCEC ()
	{
		Pre();
		if(skipRevealing)
		{
			touchedCell = eastCell;
			if(charDir != 2 )
			{
				ScriptHub.Lsounds.PlayStep();
				if(!useAnim)
				{
					float convert;
					float conv2;
					// Yaw 90 is the east facing.
					conv2 = 90;
					convert = conv2;
					Vector3 holdLAngles = playerCont.transform.localEulerAngles;
					holdLAngles.y = convert;
					playerCont.transform.localEulerAngles = holdLAngles; 
				}
				if(useAnim)
				{
					int newv = charDir;
					if(newv == 1)
					{
						playerCont.GetComponent<Animation>().Play("1z2");
					}
					else if(newv == 4)
					{
						playerCont.GetComponent<Animation>().Play("4z2");
					}
					else if(newv == 3)
					{
						playerCont.GetComponent<Animation>().Play("3z2");
					}
				}
				didarotate = true;
				
				charDir = 2;
			}
			if(!ECScript.isWall && eastCell != playerCell)
			{
				ScriptHub.Lsounds.PlayStep();
				if(!useAnim)
					MovePlayerObject();
				if(useAnim)
					WalkPlayerObject();
				didastep = true;
			}
			ChkTally();
		}
		if(!skipRevealing) 
		{
			touchedCell = eastCell;
			CcharDir = charDir;
			charDir = 2;
			if (autoTS)
			{
				// A rounded yaw of 90 means already facing east, so no turn is charged.
				if (Mathf.RoundToInt(playerCont.transform.localEulerAngles.y) != 90 )
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
				}
				float convert;
				float conv2;
				conv2 = 90;
				convert = conv2;
				Vector3 holdLAngles = playerCont.transform.localEulerAngles;
				holdLAngles.y = convert;
				playerCont.transform.localEulerAngles = holdLAngles;
				PostMove();
			}
			if (!autoTS)
			{
				if(autoCam)
				{
					lookDir = 4;
					ScriptHub.CamScriptObj.transform.parent = playerCont.transform;
				}
				int newv = CcharDir;
				if(newv == 1)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("1z2");
					ChkTally();
				}
				else if(newv == 3)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("3z2");
					ChkTally();
				}
				else if(newv == 4)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("4z2");
					ChkTally();
				}
				else if(newv == 2)
				{
					if(autoCam)
					{
						ScriptHub.CamScriptObj.transform.parent = null;
						PostMove();
						ScriptHub.CamScriptObj.transform.parent = playerCont.transform;
					}
					if(!autoCam)
					{
						PostMove();
					}
				}
			}
		}
	}

	/// <summary>
	/// South counterpart of MoveToNorthCell: facing 3, yaw 180, clips ending in "z3", and lookDir 3
	/// under autoCam.
	/// </summary>
	public virtual void MoveToSouthCell ()
	{
		Pre();
		if(skipRevealing)
		{
			touchedCell = southCell;
			if(charDir != 3 )
			{
				ScriptHub.Lsounds.PlayStep();
				if(!useAnim)
				{
					float convert;
					float conv2;
					conv2 = 180;
					convert = conv2;
					Vector3 holdLAngles = playerCont.transform.localEulerAngles;
					holdLAngles.y = convert;
					playerCont.transform.localEulerAngles = holdLAngles; 
				}
				if(useAnim)
				{
					int newv = charDir;
					if(newv == 2)
					{
						playerCont.GetComponent<Animation>().Play("2z3");
					}
					else if(newv == 4)
					{
						playerCont.GetComponent<Animation>().Play("4z3");
					}
					else if(newv == 1)
					{
						playerCont.GetComponent<Animation>().Play("1z3");
					}
				}
				didarotate = true;

				charDir = 3;
			}
			// Blocks the step on a wall or at the edge, where the south field is the player's own
			// cell; the turn is still tallied below.
			if(!SCScript.isWall && southCell != playerCell)
			{
				ScriptHub.Lsounds.PlayStep();
				if(!useAnim)
					MovePlayerObject();
				if(useAnim)
					WalkPlayerObject();
				didastep = true;
			}
			ChkTally();
		}
		if(!skipRevealing) 
		{
			touchedCell = southCell;
			CcharDir = charDir;
			charDir = 3;
			if (autoTS)
			{
				if (Mathf.RoundToInt(playerCont.transform.localEulerAngles.y) != 180 )
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
				}
				float convert;
				float conv2;
				conv2 = 180;
				convert = conv2;
				Vector3 holdLAngles = playerCont.transform.localEulerAngles;
				holdLAngles.y = convert;
				playerCont.transform.localEulerAngles = holdLAngles;
				PostMove();
			}
			if (!autoTS)
			{
				if(autoCam)
				{
					lookDir = 3;
					ScriptHub.CamScriptObj.transform.parent = playerCont.transform;
				}
				int newv = CcharDir;
				if(newv == 1)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("1z3");
					ChkTally();
				}
				else if(newv == 2)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("2z3");
					ChkTally();
				}
				else if(newv == 4)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("4z3");
					ChkTally();
				}
				else if(newv == 3)
				{
					if(autoCam)
					{
						ScriptHub.CamScriptObj.transform.parent = null;
						PostMove();
						ScriptHub.CamScriptObj.transform.parent = playerCont.transform;
					}
					if(!autoCam)
					{
						PostMove();
					}
				}
			}
		}
	}

	/// <summary>
	/// West counterpart of MoveToNorthCell: facing 4, yaw 270, clips ending in "z4", and lookDir 2
	/// under autoCam.
	/// </summary>
	public virtual void MoveToWestCell ()
	{
		Pre();
		if(skipRevealing)
		{
			touchedCell = westCell;
			if(charDir != 4 )
			{
				ScriptHub.Lsounds.PlayStep();
				if(!useAnim)
				{
					float convert;
					float conv2;
					conv2 = 270;
					convert = conv2;
					Vector3 holdLAngles = playerCont.transform.localEulerAngles;
					holdLAngles.y = convert;
					playerCont.transform.localEulerAngles = holdLAngles; 
				}
				if(useAnim)
				{
					int newv = charDir;
					if(newv == 2)
					{
						playerCont.GetComponent<Animation>().Play("2z4");
					}
					else if(newv == 1)
					{
						playerCont.GetComponent<Animation>().Play("1z4");
					}
					else if(newv == 3)
					{
						playerCont.GetComponent<Animation>().Play("3z4");
					}
				}
				didarotate = true;

				charDir = 4;
			}
			// Blocks the step on a wall or at the edge, where the west field is the player's own
			// cell; the turn is still tallied below.
			if(!WCScript.isWall && westCell != playerCell)
			{
				ScriptHub.Lsounds.PlayStep();
				if(!useAnim)
					MovePlayerObject();
				if(useAnim)
					WalkPlayerObject();
				didastep = true;
			}
			ChkTally();
		}
		if(!skipRevealing) 
		{
			touchedCell = westCell;
			CcharDir = charDir;
			charDir = 4;
			if (autoTS)
			{
				if (Mathf.RoundToInt(playerCont.transform.localEulerAngles.y) != 270 )
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
				}
				float convert;
				float conv2;
				conv2 = 270;
				convert = conv2;
				Vector3 holdLAngles = playerCont.transform.localEulerAngles;
				holdLAngles.y = convert;
				playerCont.transform.localEulerAngles = holdLAngles;
				PostMove();
			}
			if (!autoTS)
			{
				if(autoCam)
				{
					lookDir = 2;
					ScriptHub.CamScriptObj.transform.parent = playerCont.transform;
				}
				int newv = CcharDir;
				if(newv == 1)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("1z4");
					ChkTally();
				}
				else if(newv == 2)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("2z4");
					ChkTally();
				}
				else if(newv == 3)
				{
					didarotate = true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<Animation>().Play("3z4");
					ChkTally();
				}
				else if(newv == 4)
				{
					if(autoCam)
					{
						ScriptHub.CamScriptObj.transform.parent = null;
						PostMove();
						ScriptHub.CamScriptObj.transform.parent = playerCont.transform;
					}
					if(!autoCam)
					{
						PostMove();
					}
				}
			}
		}
	}

	/// <summary>
	/// touchedCell must have a GridCell on itself or a child; the state and enemy values are copied
	/// for GetandSetTappedState.
	/// </summary>
	public virtual void GetTappedCellInfo ()
	{
		TCScript = touchedCell.GetComponentInChildren<GridCell>();
		TCState = TCScript.cellState;
		TCCueEnemy = TCScript.cueEnemy;
		TCEnemyLive = TCScript.enemyLive;
	}
	
	/// <summary>
	/// Applies the touched cell's state rule, using the wall flags from the last TestTouchedAdj.
	/// When walled is true, a neighbour is entered only if its own flag is clear: with Nwalled set
	/// and Ewalled clear, tapping north does nothing and tapping east steps.
	/// </summary>
	public virtual void GetandSetTappedState ()
	{
		int ind = TCScript.cellState;
		if(ind == -2)//unrevealed
		{
			return;
		}
		if(ind == -1)//discovered
		{
			// A discovered cell with no cued or live enemy is revealed to state 2, spawns a poof,
			// adds one coal and revealVal points, and marks the action.
			if (TCCueEnemy == 0 && TCEnemyLive == 0)
			{
				ScriptHub.Lsounds.PlayGasp();
				TCScript.cellState = 2;
				Instantiate(poof, ScriptHub.camD.poofTarget.transform.position, transform.rotation);
				pCoal += 1;
				GiveBravery();
				points += revealVal;
				didapoof = true;
				// Unlike the state 0 and 1 branches, this unwalled case does not compare
				// touchedCell with the neighbour fields.
				if (touchedCell.tag == "cell" && !walled)
					StepFunctions();
				if (walled == true && touchedCell == northCell && touchedCell.tag == "cell" && !Nwalled)
					StepFunctions();
				if (walled == true && touchedCell == eastCell && touchedCell.tag == "cell" && !Ewalled)
					StepFunctions();
				if (walled == true && touchedCell == southCell && touchedCell.tag == "cell" && !Swalled)
					StepFunctions();
				if (walled == true && touchedCell == westCell && touchedCell.tag == "cell" && !Wwalled)
					StepFunctions();
			}
		}
		else if(ind == 0)//Wall
		{

			// State 0 cells become 2 and are entered, but only when they are one of the four
			// neighbours.
			if (touchedCell.tag == "cell")
			{
				if (touchedCell == northCell ||
				    touchedCell == eastCell ||
				    touchedCell == southCell ||
				    touchedCell == westCell)
				{
					if(!walled)
					{
						TCScript.cellState = 2;
						StepFunctions();
					}
				}
				if (walled == true && touchedCell == northCell && !Nwalled)
				{
					TCScript.cellState = 2;
					StepFunctions();
				}
				if (walled == true && touchedCell == eastCell  && !Ewalled)
				{
					TCScript.cellState = 2;
					StepFunctions();
				}
				if (walled == true && touchedCell == southCell  && !Swalled)
				{
					TCScript.cellState = 2;
					StepFunctions();
				}
				if (walled == true && touchedCell == westCell  && !Wwalled)
				{
					TCScript.cellState = 2;
					StepFunctions();
				}
			}
		}
		else if(ind == 1)//Darkest3
		{
			// State 1 cells become walkable and are entered when they are an unblocked neighbour
			// and have no enemy.
			if (TCCueEnemy == 0 && TCEnemyLive == 0)
			{

				if(touchedCell.tag == "cell" && walled == false)
				{
					if (touchedCell == northCell ||
					    touchedCell == eastCell ||
					    touchedCell == southCell ||
					    touchedCell == westCell)
					{
						TCScript.cellState = 2;
						TestTouchedAdj();
						MovePlayerObject();
					}
				}
				if (walled == true && touchedCell.tag == "cell")
				{
					if (touchedCell == northCell ||
					    touchedCell == eastCell ||
					    touchedCell == southCell ||
					    touchedCell == westCell)
					{
						if (walled == true && touchedCell == northCell  && !Nwalled)
						{
							TCScript.cellState = 2;
							StepFunctions();
						}
						if (walled == true && touchedCell == eastCell && !Ewalled)
						{
							TCScript.cellState = 2;
							StepFunctions();
						}
						if (walled == true && touchedCell == southCell && !Swalled)
						{
							TCScript.cellState = 2;
							StepFunctions();
						}
						if (walled == true && touchedCell == westCell && !Wwalled)
						{
							TCScript.cellState = 2;
							StepFunctions();
						}
					}
				}
			}
		}
		else if(ind == 2)//Dark2(walk_able)
		{
			// State 2 cells are entered as they are, with no state change in the unwalled case.
			if (TCCueEnemy == 0 && TCEnemyLive == 0)
			{
		
				if(touchedCell.tag == "cell" && walled == false)
				{
					TestTouchedAdj();
					MovePlayerObject();
				}

				if (walled == true && touchedCell == northCell && touchedCell.tag == "cell" && !Nwalled)
				{
					TCScript.cellState = 2;
					StepFunctions();
				}
				if (walled == true && touchedCell == eastCell && touchedCell.tag == "cell" && !Ewalled)
				{
					TCScript.cellState = 2;
					StepFunctions();
				}
				if (walled == true && touchedCell == southCell && touchedCell.tag == "cell" && !Swalled)
				{
					TCScript.cellState = 2;
					StepFunctions();
				}
				if (walled == true && touchedCell == westCell && touchedCell.tag == "cell" && !Wwalled)
				{
					TCScript.cellState = 2;
					StepFunctions();
				}
			}
		}
		else if(ind == 3)//lit but not seen --> A7 after DecayLights
		{

		}
	}

	/// <summary>
	/// Counts the step, scans around the target cell for walls and neighbours, then teleports onto
	/// it.
	/// </summary>
	public virtual void StepFunctions ()
	{
		stepsTaken +=1;
		TestTouchedAdj();
		MovePlayerObject();
	}

	/// <summary>
	/// Casts four rays of length 1 from one unit above touchedCell; a cell at (3,0,5) casts from
	/// (3,1,5), so the north ray reaches z 6. A hit's parent becomes that neighbour. A direction
	/// with no hit keeps its previous neighbour value.
	/// </summary>
	public virtual void TestTouchedAdj ()
	{
		//reset
		Nwalled = false;
		Ewalled = false;
		Swalled = false;
		Wwalled = false;
		walled = false;
		//redo
		rayPos = new Vector3(touchedCell.position.x, touchedCell.position.y + 1, touchedCell.position.z);


		Physics.Raycast(rayPos, Vector3.forward, out northHit,(1));
		if(northHit.collider != null)
		{
			northCell = northHit.transform.parent;
			NCScript = northCell.GetComponentInChildren<GridCell>();
			if(northHit.transform.tag == "cell")
				SetNorthCell();
			// A wall hit sets the flags and disables the wall's own collider for one recast that
			// finds the cell beyond, which is still marked discovered. If the recast misses,
			// northCell stays the wall's parent. The collider is then enabled again.
			if(northHit.transform.tag == "wall")
			{
				Nwalled = true;
				walled = true;
				var go = northHit.collider.transform.gameObject;//get wall obj
				go.GetComponent<Collider>().enabled = false;//not the parent wall object 
				Physics.Raycast(rayPos, Vector3.forward, out northHit,(1));
				if(northHit.collider != null)
				{
					northCell = northHit.transform.parent;
					NCScript = northCell.GetComponentInChildren<GridCell>();
					if(northHit.transform.tag == "cell")
						SetNorthCell();
				}
				go.GetComponent<Collider>().enabled = true;//not the parent wall object 
			}
		}

		Physics.Raycast(rayPos, Vector3.right, out eastHit, (1));
		if(eastHit.collider != null)
		{
			eastCell = eastHit.transform.parent;
			ECScript = eastCell.GetComponentInChildren<GridCell>();
			if(eastHit.transform.tag == "cell")
				SetEastCell();
			if(eastHit.transform.tag == "wall")
			{
				Ewalled = true;
				walled = true;
				var go = eastHit.collider.transform.gameObject;//get wall obj
				go.GetComponent<Collider>().enabled = false;//not the parent wall object 
				Physics.Raycast(rayPos, Vector3.right, out eastHit,(1));
				if(eastHit.collider != null)
				{
					eastCell = eastHit.transform.parent;
					ECScript = eastCell.GetComponentInChildren<GridCell>();
					if(eastHit.transform.tag == "cell")
						SetEastCell();
				}
				go.GetComponent<Collider>().enabled = true;//not the parent wall object 
			}
		}

		Physics.Raycast(rayPos, Vector3.back, out southHit, (1));
		if(southHit.collider != null)
		{
			southCell = southHit.transform.parent;
			SCScript = southCell.GetComponentInChildren<GridCell>();
			if(southHit.transform.tag == "cell")
				SetSouthCell();
			if(southHit.transform.tag == "wall")
			{
				Swalled = true;
				walled = true;
				var go = southHit.collider.transform.gameObject;//get wall obj
				go.GetComponent<Collider>().enabled = false;//not the parent wall object 
				Physics.Raycast(rayPos, Vector3.back, out southHit,(1));
				if(southHit.collider != null)
				{
					southCell = southHit.transform.parent;
					SCScript = southCell.GetComponentInChildren<GridCell>();
					if(southHit.transform.tag == "cell")
						SetSouthCell();
				}
				go.GetComponent<Collider>().enabled = true;//not the parent wall object 
			}
		}

		Physics.Raycast(rayPos, Vector3.left, out westHit,(1));
		if(westHit.collider != null)
		{
			westCell = westHit.transform.parent;
			WCScript = westCell.GetComponentInChildren<GridCell>();
			if(westHit.transform.tag == "cell")
				SetWestCell();
			if(westHit.transform.tag == "wall")
			{
				Wwalled = true;
				walled = true;
				var go = westHit.collider.transform.gameObject;//get wall obj
				go.GetComponent<Collider>().enabled = false;//not the parent wall object 
				Physics.Raycast(rayPos, Vector3.left, out westHit,(1));
				if(westHit.collider != null)
				{
					westCell = westHit.transform.parent;
					WCScript = westCell.GetComponentInChildren<GridCell>();
					if(westHit.transform.tag == "cell")
						SetWestCell();
				}
				go.GetComponent<Collider>().enabled = true;//not the parent wall object 
			}
		}
	}

	/// <summary>
	/// Moves an unrevealed north neighbour (-2) to discovered (-1); every other state is left as it
	/// is. The east, south and west versions do the same for their cells.
	/// </summary>
	public virtual void SetNorthCell ()
	{
		int ind = NCScript.cellState;
		if(ind == -2)//unrevealed
		{
			NCScript.cellState = -1;
		}
		else if(ind == -1)//discovered
		{
			//walkable
		}
	}

	public virtual void SetEastCell ()
	{
		int ind = ECScript.cellState;
		if(ind == -2)//unrevealed
		{
			ECScript.cellState = -1;
		}
		else if(ind == -1)//discovered
		{
			//walkable
		}
	}

	public virtual void SetSouthCell ()
	{
		int ind = SCScript.cellState;
		if(ind == -2)//unrevealed
		{
			SCScript.cellState = -1;
		}
		else if(ind == -1)//discovered
		{
			//walkable
		}
	}

	public virtual void SetWestCell ()
	{
		int ind = WCScript.cellState;
		if(ind == -2)//unrevealed
		{
			WCScript.cellState = -1;
		}
		else if(ind == -1)//discovered
		{
			//walkable
		}
	}

	/// <summary>
	/// DestroyComb in Pre clears didCombine, so each reveal-mode move rebuilds the combined mesh
	/// once.
	/// </summary>
	public virtual void OkDoComb ()
	{
		if (!ScriptHub.CCM.didCombine && !skipRevealing)
		{
			Combine();
		}
	}

	/// <summary>
	/// Fetches the combiner under MountPoint again, tells everything under CT and WT to mount,
	/// combines, and keeps the object named "COMB" that results.
	/// </summary>
	public virtual void Combine ()
	{
		if (!getting && !skipRevealing)
		{
			ScriptHub.CCM = ScriptHub.MountPoint.GetComponentInChildren<combineChildMeshes>();
			ScriptHub.CT.BroadcastMessage("MountMe");
			ScriptHub.WT.BroadcastMessage("MountMe");
			ScriptHub.CCM.DoCombine();
			ScriptHub.theComb = GameObject.Find("COMB");
		}
	}

	/// <summary>
	/// Sends ReturnMe and then WakeMasks to everything under CT and WT, and sets lockout.
	/// </summary>
	public virtual void Uncombine ()
	{
		if (!skipRevealing)
		{
			lockout = true;
			ScriptHub.CT.BroadcastMessage("ReturnMe");
			ScriptHub.WT.BroadcastMessage("ReturnMe");
			ScriptHub.CT.BroadcastMessage("WakeMasks");
			ScriptHub.WT.BroadcastMessage("WakeMasks");
		}
	}

	/// <summary>
	/// Clears didCombine even when no "COMB" exists; if one does, its mesh reference is dropped
	/// before the object is destroyed. Skipped entirely while getting is set.
	/// </summary>
	public virtual void DestroyComb ()
	{
		if(!getting && !skipRevealing)
		{
			ScriptHub.CCM.didCombine = false;
			if(GameObject.Find("COMB") != null)
			{
				MeshFilter mFilter = (MeshFilter)GameObject.Find("COMB").GetComponent(typeof(MeshFilter));
				mFilter.mesh = null;
				Destroy(GameObject.Find("COMB"));
				ScriptHub.theComb = null;
			}
		}
	}

	/// <summary>
	/// D turns the camera pivot's yaw down by 90 and A up by 90, at 600 degrees a second, and only
	/// in frames where camD is not moving. On arrival the yaw snaps to newAng, the flag is cleared
	/// if it rounds to 0, 90, 180 or 270, and lookDir follows.
	/// </summary>
	public virtual void HandleCamRotation ()
	{
		if(Input.GetKeyDown(KeyCode.D) && !RotatingClockwise && !RotatingCounterClockwise && simReady && !lockout)
		{
			// For yaw 0, currAng becomes 360 so the target is 270; the next line also gives 270
			// from 360.
			currAng = Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y);
			if(currAng == 0)
			{
				currAng = 360;
				newAng = 270;
			}
			if(currAng != 0)
				newAng = currAng - 90;
			RotatingClockwise = true;
		}
		if(RotatingClockwise && !RotatingCounterClockwise && !ScriptHub.camD.moving)//fix for bad touch receiver
		{
			ScriptHub.camD.pivot.transform.Rotate(Vector3.down * Time.deltaTime * 600);
		}
		// Stops at or below the target, or at or below 10 so a turn toward 0 ends before it wraps:
		// from 90 the yaw falls to about 8 and snaps to 0.
		if((RotatingClockwise && !RotatingCounterClockwise && Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) <= Mathf.RoundToInt(newAng))
		   || (RotatingClockwise && !RotatingCounterClockwise && Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) <= 10))
		{
			int newv = Mathf.RoundToInt(newAng);
			Vector3 holdPAngles = ScriptHub.camD.pivot.transform.localEulerAngles;
			holdPAngles.y = newv;
			ScriptHub.camD.pivot.transform.localEulerAngles = holdPAngles;
			if(RotatingClockwise && !RotatingCounterClockwise)
			{
				if(!(ScriptHub.camD.pivot.transform.rotation.y < 7.5))
				{
					int newV = 0;
					float convert;
					float conv2;
					conv2 = newV;
					convert = conv2;
					holdPAngles = ScriptHub.camD.pivot.transform.localEulerAngles;
					holdPAngles.y = convert;
					ScriptHub.camD.pivot.transform.localEulerAngles = holdPAngles;
					currAng = 0;
				}
			}
	
			if(Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 0 || 
			   Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 90 ||
			   Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 180 ||
			   Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 270)
			{
				RotatingClockwise = false;
			}	
			MarkCamlookDir();
		}
		if(Input.GetKeyDown(KeyCode.A) && !RotatingCounterClockwise && !RotatingClockwise && simReady && !lockout)
		{
			// From 270 the target would be 360, which becomes 358. The turn stops once the yaw
			// reaches 350 or more, snaps to 358, and the check below then resets it to 0.
			currAng = Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y);
			newAng = currAng + 90;
			if(newAng == 360)
				newAng = 358;
			RotatingCounterClockwise = true;
		}
		if(!RotatingClockwise && RotatingCounterClockwise && !ScriptHub.camD.moving)//fix for bad touch receiver
		{
			ScriptHub.camD.pivot.transform.Rotate(Vector3.up * Time.deltaTime * 600);
		}
		if((RotatingCounterClockwise && !RotatingClockwise && Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) >= Mathf.RoundToInt(newAng))
		   || (RotatingCounterClockwise && !RotatingClockwise && Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) >= 350))
		{
			int newv = Mathf.RoundToInt(newAng);
			Vector3 holdPAngles = ScriptHub.camD.pivot.transform.localEulerAngles;
			holdPAngles.y = newv;
			ScriptHub.camD.pivot.transform.localEulerAngles = holdPAngles;
			if(!RotatingClockwise && RotatingCounterClockwise)
			{
				if(!(ScriptHub.camD.pivot.transform.localEulerAngles.y < 357.5))
				{
					int newV = 0;
					float convert;
					float conv2;
					conv2 = newV;
					convert = conv2;
					holdPAngles = ScriptHub.camD.pivot.transform.localEulerAngles;
					holdPAngles.y = convert;
					ScriptHub.camD.pivot.transform.localEulerAngles = holdPAngles;
					currAng = 0;
				}
			}
			if(Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 0 || 
			   Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 90 ||
			   Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 180 ||
			   Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 270)
			{
				RotatingCounterClockwise = false;
			}
			MarkCamlookDir();
		}
	}

	/// <summary>
	/// Camera yaw 0: up is north, down south, left west, right east. Moves are blocked while
	/// getting, camD.moving or lockout are set.
	/// </summary>
	public virtual void lookDir1 ()
	{
		if(Input.GetKey(KeyCode.UpArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToNorthCell();
		if(Input.GetKey(KeyCode.DownArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToSouthCell();
		if(Input.GetKey(KeyCode.LeftArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToWestCell();
		if(Input.GetKey(KeyCode.RightArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			TCEC();
	}

	/// <summary>
	/// Camera yaw 270: up is west, down east, left south, right north.
	/// </summary>
	public virtual void lookDir2 ()
	{
		if(Input.GetKey(KeyCode.UpArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToWestCell();
		if(Input.GetKey(KeyCode.DownArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			TCEC();
		if(Input.GetKey(KeyCode.LeftArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToSouthCell();
		if(Input.GetKey(KeyCode.RightArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToNorthCell();
	}

	/// <summary>
	/// Camera yaw 180: up is south, down north, left east, right west.
	/// </summary>
	public virtual void lookDir3 ()
	{
		if(Input.GetKey(KeyCode.UpArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToSouthCell();
		if(Input.GetKey(KeyCode.DownArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToNorthCell();
		if(Input.GetKey(KeyCode.LeftArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			TCEC();
		if(Input.GetKey(KeyCode.RightArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToWestCell();
	}

	/// <summary>
	/// Camera yaw 90: up is east, down west, left north, right south.
	/// </summary>
	public virtual void lookDir4 ()
	{

		if(Input.GetKey(KeyCode.UpArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			TCEC();
		if(Input.GetKey(KeyCode.DownArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToWestCell();
		if(Input.GetKey(KeyCode.LeftArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToNorthCell();
		if(Input.GetKey(KeyCode.RightArrow) && !getting && !ScriptHub.camD.moving && !lockout)
			MoveToSouthCell();
	}

	/// <summary>
	/// Any yaw that does not round to 0, 90, 180 or 270 leaves lookDir unchanged.
	/// </summary>
	public virtual void MarkCamlookDir ()
	{
		if(Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 0)
		{
			lookDir = 1;
		}
		if(Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 90)
		{
			lookDir = 4;
		}
		if(Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 180)
		{
			lookDir = 3;
		}
		if(Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == 270)
		{
			lookDir = 2;
		}
	}

	/// <summary>
	/// A left click casts from the main camera through the mouse and uses the hit's parent as
	/// touchedCell. It calls neither Pre nor ChkTally, so a tap uses the wall flags and neighbours
	/// from the last move.
	/// </summary>
	public virtual void HandleMouseInput ()
	{
		bool dB = true;
		if (Input.GetMouseButtonDown(0)  && !getting)
		{
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			if (Physics.Raycast(ray, out hit) && tapKey == dB)
			{
				newTime = Time.time - starttime;

				touchedCell = hit.transform.parent;
				GetTappedCellInfo();
				GetandSetTappedState();
			}
		}
	}
}
