/*
 * Runs a turn-based grid game from one component. Arrow keys are read through a camera-relative
 * mapping and pick a neighbouring cell. The player either turns to face that cell or acts on it,
 * and any action costs energy and passes the turn to the enemies. A tap runs PrepareTap, which
 * tears down the combined mesh, then a facing check, then PostMove, which reads the touched cell's
 * GridCell, changes its cellState, may move the player, rebuilds the combined mesh and tallies the
 * action. TestTouchedAdj raycasts around the target cell and refreshes the shared neighbour
 * references and wall flags that the next tap reads. Update gates input on simReady, runs the
 * camera-rotation state machine every frame, and starts one enemy-turn coroutine per tallied
 * action; that coroutine ends with the health and energy check.
 */
using System;
using System.Collections;

[Serializable]
public class simulation_OLD_BAK : UnityEngine.MonoBehaviour
{
	
	[UnityEngine.HideInInspector]
	public string elapsedTime;
	[UnityEngine.HideInInspector]
	public float starttime;
	[UnityEngine.HideInInspector]
	public float newTime;
	[UnityEngine.HideInInspector]
	public float clickTime;
	[UnityEngine.HideInInspector]
	public UnityEngine.RaycastHit hit;
	[UnityEngine.HideInInspector]
	public UnityEngine.Ray ray;
	/// <summary>
	/// Selects which KeyDir method turns arrows into compass taps. MarkCamkeyDir derives it from
	/// the camera pivot yaw (0 gives 1, 90 gives 4, 180 gives 3, 270 gives 2), and the tap methods
	/// also set it when autoCam is on.
	/// </summary>
	public int keyDir;
	[UnityEngine.HideInInspector]
	public bool rotatingCounterClockwise;
	[UnityEngine.HideInInspector]
	public bool rotatingClockwise;
	[UnityEngine.HideInInspector]
	public float currAng;
	[UnityEngine.HideInInspector]
	public float newAng;
	/// <summary>
	/// GridCell of touchedCell, refreshed by GetTappedCellInfo at the start of every PostMove.
	/// </summary>
	[UnityEngine.HideInInspector]
	public GridCell TCScript;
	[UnityEngine.HideInInspector]
	public GridCell NCScript;
	[UnityEngine.HideInInspector]
	public GridCell ECScript;
	[UnityEngine.HideInInspector]
	public GridCell SCScript;
	[UnityEngine.HideInInspector]
	public GridCell WCScript;
	[UnityEngine.HideInInspector]
	public UnityEngine.RaycastHit northHit;
	[UnityEngine.HideInInspector]
	public UnityEngine.RaycastHit eastHit;
	[UnityEngine.HideInInspector]
	public UnityEngine.RaycastHit southHit;
	[UnityEngine.HideInInspector]
	public UnityEngine.RaycastHit westHit;
	[UnityEngine.HideInInspector]
	public UnityEngine.Vector3 rayPos;
	[UnityEngine.HideInInspector]
	public UnityEngine.Mesh theCMesh;
	/// <summary>
	/// GridCell of the cell the player stands in; MovePlayerObject sets it, and HandleTunnel and
	/// ChkForExit read it.
	/// </summary>
	[UnityEngine.HideInInspector]
	public GridCell PCScript;
	[UnityEngine.HideInInspector]
	public int Lopt;
	[UnityEngine.HideInInspector]
	public UnityEngine.GameObject holdObject;
	[UnityEngine.HideInInspector]
	public string holdObjectName;
	[UnityEngine.HideInInspector]
	public int doubleclick;
	[UnityEngine.HideInInspector]
	public string holdString;
	/// <summary>
	/// The four side flags and walled (declared further down) are recomputed by TestTouchedAdj on
	/// each run. GetandSetTappedState reads them to decide whether the side leading to the touched
	/// cell is blocked.
	/// </summary>
	[UnityEngine.HideInInspector]
	public bool Nwalled;
	[UnityEngine.HideInInspector]
	public bool Ewalled;
	[UnityEngine.HideInInspector]
	public bool Swalled;
	[UnityEngine.HideInInspector]
	public bool Wwalled;
	/// <summary>
	/// Direction the player faces, as the tap methods set it: 1 north, 2 east, 3 south, 4 west.
	/// CcharDir holds the value from before the current tap so the two can be compared.
	/// </summary>
	public int charDir;
	public int CcharDir;
	public bool autoCam;
	public bool autoTS;
	public map MapS;
	public UnityEngine.GameObject cellMatrix;
	public bool gamePaused;
	/// <summary>
	/// Master gate. While it is false, Update skips debug keys, player input and enemy turns, and
	/// no camera turn can start. ChkEnergy clears it when the player dies.
	/// </summary>
	public bool simReady;
	public bool resetting;
	public bool unhideall;
	public bool showDebug;
	public bool snap;
	public UnityEngine.GameObject map;
	public UnityEngine.GameObject mapToLoad;
	public UnityEngine.GameObject mapBackup;
	public UnityEngine.GameObject playerObject;
	public UnityEngine.GameObject playerCont;
	public UnityEngine.GameObject charCont;
	public UnityEngine.GameObject charGeo;
	public UnityEngine.GameObject charLights;
	public UnityEngine.GameObject tunInd;
	public UnityEngine.GameObject poof;
	public UnityEngine.GameObject playerHit;
	public UnityEngine.Color32 orange;
	/// <summary>
	/// Latched true by Update the first frame all five cell references are set; from then on
	/// HandleTunnel runs every frame.
	/// </summary>
	public bool mapinit;
	public bool tapKey;
	/// <summary>
	/// Blocks further arrow taps and the start of camera turns. PrepareTap and Uncombine set it,
	/// and Update clears it at the end of every frame in which simReady is true.
	/// </summary>
	public bool lockout;
	public bool getting;
	public bool payedAction;
	public float actions;
	public int stepsTaken;
	public float points;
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
	/// Cell the current tap or click targets. The GridCell lookups for the tap and the rays in
	/// TestTouchedAdj all start from it.
	/// </summary>
	public UnityEngine.Transform touchedCell;
	public int TCState;
	public bool walled;
	public UnityEngine.Transform playerCell;
	/// <summary>
	/// Neighbour references around the cell TestTouchedAdj last ran for. A direction whose ray hits
	/// nothing keeps its previous reference.
	/// </summary>
	public UnityEngine.Transform northCell;
	public UnityEngine.Transform eastCell;
	public UnityEngine.Transform southCell;
	public UnityEngine.Transform westCell;
	/// <summary>
	/// Per-tap action flags. PrepareTap clears them through ResetTally, and ChkTally charges one
	/// action if any of them is set.
	/// </summary>
	public bool didastep;
	public bool didapoof;
	public bool didarotate;
	public bool didinteract;
	public int TCCueEnemy;
	public int TCEnemyLive;
	public int enemiesInPlay;
	/// <summary>
	/// enemyTurn blocks player input. enemyMoved keeps Update from starting DoEnemyTurn again while
	/// the running one is still waiting.
	/// </summary>
	public bool enemyTurn;
	public bool enemyMoved;
	public bool shooting;
	public UnityEngine.GameObject HUDpanel;
	[UnityEngine.HideInInspector]
	public allscripts ScriptHub;
	[UnityEngine.HideInInspector]
	public UnityEngine.GameObject AllScripts;
	
	public simulation_OLD_BAK()
	{
		orange = new UnityEngine.Color32((byte) 255, (byte) 100, (byte) 0, (byte) 255);
	}
	
	/// <summary>
	/// Resolves ScriptHub by finding the scene object named "AllScripts"; if no such object exists,
	/// the GetComponentInChildren call throws. When map is assigned, mapBackup is pointed at the
	/// same object, and the map's cell matrix is switched on.
	/// </summary>
	public virtual void Awake()
	{
		AllScripts = ((UnityEngine.GameObject) UnityEngine.GameObject.Find("AllScripts"));
		ScriptHub = ((allscripts) AllScripts.GetComponentInChildren(typeof(allscripts)));
		if (map != null)
		{
			mapBackup = map;
			MapS = ((map) map.GetComponentInChildren(typeof(map)));
			MapS.cellMatrix.SetActive(true);
		}
	}
	
	/// <summary>
	/// Each digit key pressed this frame sets Lopt to its digit, and 0 sets 100, the value Start
	/// also uses. If several keys go down in one frame, the last check wins, so 0 beats the others.
	/// </summary>
	public virtual void DebugOptimize()
	{
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha1))
		{
			Lopt = 1;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha2))
		{
			Lopt = 2;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha3))
		{
			Lopt = 3;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha4))
		{
			Lopt = 4;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha5))
		{
			Lopt = 5;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha6))
		{
			Lopt = 6;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha7))
		{
			Lopt = 7;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha8))
		{
			Lopt = 8;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha9))
		{
			Lopt = 9;
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Alpha0))
		{
			Lopt = 100;
		}
	}
	
	/// <summary>
	/// Hides the character container, restores the starting stats and sets keyDir to 1, the mapping
	/// MarkCamkeyDir uses for an unrotated camera pivot.
	/// </summary>
	public virtual void Start()
	{
		Lopt = 100;
		charCont.SetActive(false);
		ResetVals();
		keyDir = 1;
	}
	
	/// <summary>
	/// Arrow handling is skipped on any frame in which Space or Return went down, so those keys
	/// never combine with a tap in the same frame. V only raises shooting.
	/// </summary>
	public virtual void GetUserInput()
	{
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.V))
		{
			shooting = true;
		}
		if (!(UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Space) || UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Return)))
		{
			if (keyDir == 1)
			{
				KeyDir1();
			}
			if (keyDir == 2)
			{
				KeyDir2();
			}
			if (keyDir == 3)
			{
				KeyDir3();
			}
			if (keyDir == 4)
			{
				KeyDir4();
			}
		}
	}
	/// <summary>
	/// Starting stats: 1000 health and 1000 energy, with actions, steps, points and coal at zero.
	/// </summary>
	public virtual void ResetVals()
	{
		actions = 0;
		stepsTaken = 0;
		points = 0;
		pHealth = 1000;
		pEnergy = 1000;
		pCoal = 0;
	}
	
	public virtual void Update()
	{
		// simReady is compared against this true value, so the block below runs only while the
		// simulation is ready.
		bool ready = (bool)true;
		if (
			!mapinit
			&& northCell != null
			&& eastCell != null
			&& southCell != null
			&& westCell != null
			&& playerCell != null
		)
		{
			mapinit = (bool)true;
		}
		HandleCamRotation();
		// Seconds between now and the newTime value the last tap or click stored, recomputed every
		// frame.
		clickTime = (float)(UnityEngine.Time.time - newTime);
		if (simReady == ready)
		{
			DebugOptimize();
			if (!enemyTurn)
			{
				GetUserInput();
			}
			// enemyMoved is set in the same frame the coroutine starts, and only DoEnemyTurn
			// clears it, so one tallied action yields one enemy turn.
			if (enemyTurn && !enemyMoved)
			{
				StartCoroutine(DoEnemyTurn());
				enemyMoved = (bool)true;
			}
			// Clearing these ends the lock a tap set this frame. A held arrow key can tap again
			// next frame unless camD.moving or enemyTurn still holds it back.
			lockout = (bool)false;
			getting = (bool)false;
		}
		if (mapinit)
		{
			HandleTunnel();
		}
	}
	
	/// <summary>
	/// When health is exactly zero, energy is forced to zero too, so ChkEnergy's energy branch
	/// reports the death. A negative health value skips this and is caught by ChkEnergy's health
	/// branch instead.
	/// </summary>
	public virtual void LateUpdate()
	{
		int emptyHealth = 0;
		int emptyEnergy = 0;
		if (pHealth == emptyHealth)
		{
			pEnergy = (float) emptyHealth;
		}
		if (pEnergy == emptyEnergy)
		{
		}
	}
	
	/// <summary>
	/// Shows the character's geometry and lights unless the player's current GridCell is flagged as
	/// tunnel, in which case both are hidden. PCScript must already be set once mapinit lets this
	/// run.
	/// </summary>
	public virtual void HandleTunnel()
	{
		if (!PCScript.tunnel)
		{
			charLights.SetActive(true);
			charGeo.SetActive(true);
		}
		if (PCScript.tunnel)
		{
			charLights.SetActive(false);
			charGeo.SetActive(false);
		}
	}
	public virtual void ResetTally()
	{
		didastep = (bool) false;
		didapoof = (bool) false;
		didarotate = (bool) false;
		didinteract = (bool) false;
	}
	/// <summary>
	/// Charges at most one action per tap however many flags are set, then hands the turn to the
	/// enemies through Update.
	/// </summary>
	public virtual void ChkTally()
	{
		if (didastep || didapoof || didarotate || didinteract)
		{
			ActionCost();
			enemyTurn = (bool) true;
		}
	}
	/// <summary>
	/// Example: with actionEnergyCost 5 and 1000 energy, three actions leave actions at 3 and
	/// energy at 985. No floor is applied, so energy can drop below zero.
	/// </summary>
	public virtual void ActionCost()
	{
		actions += (float) 1;
		pEnergy -= actionEnergyCost;
	}
	public virtual void TakeEnergy()
	{
	}
	
	public virtual void BraveToEnergy()
	{
	}
	
	public virtual void GiveBravery()
	{
	}
	
	/// <summary>
	/// Runs after each enemy turn. Energy that is not above zero first clears simReady, which stops
	/// input and new camera turns. It then plays the death animation and killed sound, waits one
	/// second, plays the funeral sound and shows the fail panel. The health branch needs simReady
	/// still true, so after an energy death it is skipped and the sequence does not play twice in
	/// one check.
	/// </summary>
	public virtual IEnumerator ChkEnergy()
	{
		int empty = 0;
		if (pEnergy <= empty || !(pEnergy > empty))
		{
			if (simReady)
			{
				simReady = (bool)false;
			}
		}
		if (!(pEnergy > empty))
		{
			UnityEngine.MonoBehaviour.print((object) "energy dead");
			charCont.GetComponent<UnityEngine.Animation>().Play();
			playerCont.GetComponent<UnityEngine.AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerKilled, (float)0.5);
			yield return (UnityEngine.WaitForSeconds) new UnityEngine.WaitForSeconds((float) 1);
			playerCont.GetComponent<UnityEngine.AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerFuneral, (float) 1);
			MapS.failPanel.SetActive((bool) true);
		}
		if (!(pHealth > empty) && simReady)
		{
			UnityEngine.MonoBehaviour.print((object) "healthdead");
			charCont.GetComponent<UnityEngine.Animation>().Play();
			playerCont.GetComponent<UnityEngine.AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerKilled, (float)0.5);
			yield return (UnityEngine.WaitForSeconds) new UnityEngine.WaitForSeconds((float) 1);
			playerCont.GetComponent<UnityEngine.AudioSource>().PlayOneShot(ScriptHub.Lsounds.playerFuneral, (float) 1);
			MapS.failPanel.SetActive((bool) true);
		}
		yield break;
	}
	/// <summary>
	/// Marks the reset, hides the player container, HUD and fail panel, then loads the scene named
	/// "blank".
	/// </summary>
	public virtual void TestReset()
	{
		resetting = (bool) true;
		playerCont.SetActive((bool) false);
		HUDpanel.SetActive((bool) false);
		MapS.failPanel.SetActive((bool) false);
		UnityEngine.Application.LoadLevel("blank");
	}
	public virtual void ChkForExit()
	{
		if (PCScript.cellVar == -2 && !haveExitKey)
		{
		}
	}
	
	/// <summary>
	/// Started from Update once per tallied action. It pauses 0.15 s, sends EnemyTurn to every
	/// object under ScriptHub.ET, and pauses again. It then starts ChkEnergy, so the check sees
	/// whatever the enemies changed during the broadcast, and clears enemyTurn, lockout and
	/// enemyMoved to give control back to the player.
	/// </summary>
	public virtual IEnumerator DoEnemyTurn()
	{
		lockout = (bool)true;
		yield return (UnityEngine.WaitForSeconds) new UnityEngine.WaitForSeconds((float)0.15);
		ScriptHub.ET.BroadcastMessage("EnemyTurn");
		yield return (UnityEngine.WaitForSeconds) new UnityEngine.WaitForSeconds((float)0.15);
		StartCoroutine(ChkEnergy());
		enemyTurn = (bool)false;
		lockout = (bool)false;
		enemyMoved = (bool)false;
		yield break;
	}
	
	/// <summary>
	/// First step of every arrow tap. It clears the action flags, locks further taps for this
	/// frame, broadcasts ReturnMe and WakeMasks through Uncombine and destroys the COMB object, so
	/// PostMove can combine again after the cell changes.
	/// </summary>
	public virtual void PrepareTap()
	{
		ResetTally();
		lockout = (bool) true;
		Uncombine();
		DestroyComb();
		newTime = (float) (UnityEngine.Time.time - starttime);
	}
	
	/// <summary>
	/// North tap; the south, west and east (TCEC) taps follow the same steps with their own
	/// direction number, yaw and keyDir. With autoTS, the player yaw is snapped to 0 and PostMove
	/// always runs; a rotation is tallied only if the rounded yaw was different. Without autoTS,
	/// facing another way plays a turn animation named previous direction, "z", new direction and
	/// tallies it as an action without moving, while already facing north runs PostMove.
	/// </summary>
	public virtual void TapNorthCell()
	{
		PrepareTap();
		touchedCell = (UnityEngine.Transform) northCell;
		// The old facing is kept before it is overwritten, because the non-autoTS branch compares
		// against it.
		CcharDir = (int) charDir;
		charDir = (int) 1;
		int previousDir;
		if (autoTS)
		{
			if (UnityEngine.Mathf.RoundToInt(playerCont.transform.localEulerAngles.y) != (int)0)
			{
				didarotate = (bool) true;
				ScriptHub.Lsounds.PlayStep();
			}
			int targetAngle = (int) 0;
			UnityEngine.Vector3 angles = playerCont.transform.localEulerAngles;
			angles.y = (float) targetAngle;
			playerCont.transform.localEulerAngles = angles;
			PostMove();
		}
		if (!autoTS)
		{
			if (autoCam)
			{
				// The camera follows the player by being parented to playerCont, and keyDir 1
				// keeps Up mapped to north for that view.
				keyDir = (int) 1;
				((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = ((UnityEngine.Component) playerCont.transform).transform;
			}
			previousDir = (int) CcharDir;
			if (previousDir == 2)
			{
				didarotate = (bool) true;
				ScriptHub.Lsounds.PlayStep();
				playerCont.GetComponent<UnityEngine.Animation>().Play("2z1");
				ChkTally();
			}
			else
			{
				if (previousDir == 4)
				{
					didarotate = (bool) true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<UnityEngine.Animation>().Play("4z1");
					ChkTally();
				}
				else
				{
					if (previousDir == 3)
					{
						didarotate = (bool) true;
						ScriptHub.Lsounds.PlayStep();
						playerCont.GetComponent<UnityEngine.Animation>().Play("3z1");
						ChkTally();
					}
					else
					{
						// If CcharDir holds none of 1 to 4, no branch runs and the tap ends after
						// PrepareTap with nothing tallied.
						if (previousDir == 1)
						{
							if (autoCam)
							{
								((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = (UnityEngine.Transform) null;
								PostMove();
								((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = ((UnityEngine.Component) playerCont.transform).transform;
							}
							if (!autoCam)
							{
								PostMove();
							}
						}
					}
				}
			}
		}
	}
	
	public virtual void TapSouthCell()
	{
		PrepareTap();
		newTime = (float) (UnityEngine.Time.time - starttime);
		touchedCell = (UnityEngine.Transform) southCell;
		CcharDir = (int) charDir;
		// South uses charDir 3 and yaw 180. With autoCam it sets keyDir 3, the mapping in which Up
		// taps south.
		charDir = (int) 3;
		int previousDir;
		if (autoTS)
		{
			if (UnityEngine.Mathf.RoundToInt(playerCont.transform.localEulerAngles.y) != 180)
			{
				didarotate = (bool) true;
				ScriptHub.Lsounds.PlayStep();
			}
			int targetAngle = (int) 180;
			UnityEngine.Vector3 angles = playerCont.transform.localEulerAngles;
			angles.y = (float) targetAngle;
			playerCont.transform.localEulerAngles = angles;
			PostMove();
		}
		if (!autoTS)
		{
			if (autoCam)
			{
				keyDir = (int) 3;
				((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = ((UnityEngine.Component) playerCont.transform).transform;
			}
			previousDir = (int) CcharDir;
			if (previousDir == 1)
			{
				didarotate = (bool) true;
				ScriptHub.Lsounds.PlayStep();
				playerCont.GetComponent<UnityEngine.Animation>().Play("1z3");
				ChkTally();
			}
			else
			{
				if (previousDir == 2)
				{
					didarotate = (bool) true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<UnityEngine.Animation>().Play("2z3");
					ChkTally();
				}
				else
				{
					if (previousDir == 4)
					{
						didarotate = (bool) true;
						ScriptHub.Lsounds.PlayStep();
						playerCont.GetComponent<UnityEngine.Animation>().Play("4z3");
						ChkTally();
					}
					else
					{
						if (previousDir == 3)
						{
							if (autoCam)
							{
								((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = (UnityEngine.Transform) null;
								PostMove();
								((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = ((UnityEngine.Component) playerCont.transform).transform;
							}
							if (!autoCam)
							{
								PostMove();
							}
						}
					}
				}
			}
		}
	}
	
	public virtual void TapWestCell()
	{
		PrepareTap();
		touchedCell = (UnityEngine.Transform) westCell;
		CcharDir = (int) charDir;
		// West uses charDir 4 and yaw 270. With autoCam it sets keyDir 2, the mapping in which Up
		// taps west.
		charDir = (int) 4;
		int previousDir;
		if (autoTS)
		{
			if (UnityEngine.Mathf.RoundToInt(playerCont.transform.localEulerAngles.y) != 270)
			{
				didarotate = (bool) true;
				ScriptHub.Lsounds.PlayStep();
			}
			int targetAngle = (int) 270;
			UnityEngine.Vector3 angles = playerCont.transform.localEulerAngles;
			angles.y = (float) targetAngle;
			playerCont.transform.localEulerAngles = angles;
			PostMove();
		}
		if (!autoTS)
		{
			if (autoCam)
			{
				keyDir = (int) 2;
				((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = ((UnityEngine.Component) playerCont.transform).transform;
			}
			previousDir = (int) CcharDir;
			if (previousDir == 1)
			{
				didarotate = (bool) true;
				ScriptHub.Lsounds.PlayStep();
				playerCont.GetComponent<UnityEngine.Animation>().Play("1z4");
				ChkTally();
			}
			else
			{
				if (previousDir == 2)
				{
					didarotate = (bool) true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<UnityEngine.Animation>().Play("2z4");
					ChkTally();
				}
				else
				{
					if (previousDir == 3)
					{
						didarotate = (bool) true;
						ScriptHub.Lsounds.PlayStep();
						playerCont.GetComponent<UnityEngine.Animation>().Play("3z4");
						ChkTally();
					}
					else
					{
						if (previousDir == 4)
						{
							if (autoCam)
							{
								((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = (UnityEngine.Transform) null;
								PostMove();
								((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = ((UnityEngine.Component) playerCont.transform).transform;
							}
							if (!autoCam)
							{
								PostMove();
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// East tap: charDir 2, yaw 90, and with autoCam keyDir 4, the mapping in which Up taps east.
	/// </summary>
	public virtual void TCEC()
	{
		PrepareTap();
		touchedCell = (UnityEngine.Transform) eastCell;
		CcharDir = (int) charDir;
		charDir = (int) 2;
		int previousDir;
		if (autoTS)
		{
			if (UnityEngine.Mathf.RoundToInt(playerCont.transform.localEulerAngles.y) != 90)
			{
				didarotate = (bool) true;
				ScriptHub.Lsounds.PlayStep();
			}
			int targetAngle = (int) 90;
			UnityEngine.Vector3 angles = playerCont.transform.localEulerAngles;
			angles.y = (float) targetAngle;
			playerCont.transform.localEulerAngles = angles;
			PostMove();
		}
		if (!autoTS)
		{
			if (autoCam)
			{
				keyDir = (int) 4;
				((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = ((UnityEngine.Component) playerCont.transform).transform;
			}
			previousDir = (int) CcharDir;
			if (previousDir == 1)
			{
				didarotate = (bool) true;
				ScriptHub.Lsounds.PlayStep();
				playerCont.GetComponent<UnityEngine.Animation>().Play("1z2");
				ChkTally();
			}
			else
			{
				if (previousDir == 3)
				{
					didarotate = (bool) true;
					ScriptHub.Lsounds.PlayStep();
					playerCont.GetComponent<UnityEngine.Animation>().Play("3z2");
					ChkTally();
				}
				else
				{
					if (previousDir == 4)
					{
						didarotate = (bool) true;
						ScriptHub.Lsounds.PlayStep();
						playerCont.GetComponent<UnityEngine.Animation>().Play("4z2");
						ChkTally();
					}
					else
					{
						if (previousDir == 2)
						{
							if (autoCam)
							{
								((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = (UnityEngine.Transform) null;
								PostMove();
								((UnityEngine.Component) ScriptHub.CamScriptObj.transform).transform.parent = ((UnityEngine.Component) playerCont.transform).transform;
							}
							if (!autoCam)
							{
								PostMove();
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Order matters here. The cell info must be read before GetandSetTappedState uses TCScript and
	/// the enemy fields, and ChkTally comes last so it sees the didastep or didapoof set during the
	/// move.
	/// </summary>
	public virtual void PostMove()
	{
		GetTappedCellInfo();
		GetandSetTappedState();
		OkDoComb();
		ChkTally();
	}
	
	/// <summary>
	/// Moves only while the camera dolly is idle. It records the dolly's start position and raises
	/// camD.moving, which blocks arrow taps and pauses camera turning until camD clears it.
	/// didastep is set only when the position really changes, so re-entering the same cell is not
	/// tallied as a step. After the move, playerCell and PCScript follow touchedCell and
	/// TestTouchedAdj refreshes the neighbours.
	/// </summary>
	public virtual void MovePlayerObject()
	{
		if (!ScriptHub.camD.moving)
		{
			ScriptHub.camD.startPosition = (UnityEngine.Vector3) ((UnityEngine.Component) ScriptHub.camD).transform.position;
			ScriptHub.camD.moving = (bool) true;
			ScriptHub.InterfaceHub.interactSound.SetActive((bool) false);
			if (playerObject.transform.position != touchedCell.position)
			{
				didastep = (bool) true;
			}
			playerObject.transform.position = touchedCell.position;
			ScriptHub.Lsounds.PlayStep();
			playerCell = (UnityEngine.Transform) touchedCell;
			PCScript = ((GridCell) ((UnityEngine.Component) playerCell).GetComponentInChildren(typeof(GridCell)));
			ChkForExit();
			TestTouchedAdj();
			// Cells with floorOffset lift the player container to that cell's floorHeight. Every
			// other cell resets it to height 0, so a height from a previous cell does not carry
			// over.
			if (PCScript.floorOffset)
			{
				float floorHeight = (float)PCScript.floorHeight;
				UnityEngine.Vector3 raisedPosition = ((UnityEngine.Vector3) playerCont.transform.position);
				raisedPosition.y = (float) floorHeight;
				playerCont.transform.position = raisedPosition;
			}
			else
			{
				int groundHeight = 0;
				UnityEngine.Vector3 groundPosition = ((UnityEngine.Vector3) playerCont.transform.position);
				groundPosition.y = (float) groundHeight;
				playerCont.transform.position = groundPosition;
			}
		}
	}
	
	/// <summary>
	/// Caches the touched cell's GridCell and copies its state and both enemy counters.
	/// GetandSetTappedState reads these copies for the enemy checks but re-reads cellState
	/// directly.
	/// </summary>
	public virtual void GetTappedCellInfo()
	{
		TCScript = ((GridCell) ((UnityEngine.Component) touchedCell).GetComponentInChildren(typeof(GridCell)));
		TCState = (int) TCScript.cellState;
		TCCueEnemy = (int) TCScript.cueEnemy;
		TCEnemyLive = (int) TCScript.enemyLive;
	}
	
	/// <summary>
	/// Acts on the touched cell according to its cellState. At -2 nothing happens. At -1, with no
	/// enemy cued or live, the cell is revealed (set to 2, poof, one coal, revealVal points,
	/// didapoof) and the player steps in unless that side is walled. At 0 the cell is set to 2 and
	/// stepped into when open. At 1, with no enemies, it is set to 2 and entered. At 2, with no
	/// enemies, it is entered. At 3 or any other value nothing happens.
	/// </summary>
	public virtual void GetandSetTappedState()
	{
		int none = 0;
		bool yes = (bool) true;
		int state = (int) TCScript.cellState;
		if (state == -2)
		{
			return;
		}
		if (state == -1)
		{
			if (TCCueEnemy == (int) none && TCEnemyLive == (int) none)
			{
				ScriptHub.Lsounds.PlayGasp();
				TCScript.cellState = (int) 2;
				// The poof is spawned at camD's poofTarget, not at the cell, using this object's
				// rotation.
				UnityEngine.Object.Instantiate(poof, ScriptHub.camD.poofTarget.transform.position, (UnityEngine.Quaternion) ((UnityEngine.Component) this).transform.rotation);
				pCoal += (float) 1;
				GiveBravery();
				points += (float) revealVal;
				didapoof = (bool) true;
				// The reveal rewards are granted before the wall test. A revealed cell behind a
				// wall still pays out and tallies an action even though the player stays put.
				if (((UnityEngine.Component) touchedCell).tag == "cell" && !walled)
				{
					StepFunctions();
				}
				// When any side is walled, the step depends on the flag for the side that leads to
				// touchedCell. A touchedCell that matches no neighbour reference gets no step.
				if (walled == yes && touchedCell == northCell && ((UnityEngine.Component) touchedCell).tag == "cell" && !Nwalled)
				{
					StepFunctions();
				}
				if (walled == yes && touchedCell == eastCell && ((UnityEngine.Component) touchedCell).tag == "cell" && !Ewalled)
				{
					StepFunctions();
				}
				if (walled == yes && touchedCell == southCell && ((UnityEngine.Component) touchedCell).tag == "cell" && !Swalled)
				{
					StepFunctions();
				}
				if (walled == yes && touchedCell == westCell && ((UnityEngine.Component) touchedCell).tag == "cell" && !Wwalled)
				{
					StepFunctions();
				}
			}
		}
		else
		{
			if (state == (int) none)
			{
				// State 0 skips the enemy checks the other states make. Its open case also
				// requires touchedCell to be one of the four neighbour references.
				if (((UnityEngine.Component) touchedCell).tag == "cell")
				{
					if (touchedCell == northCell || touchedCell == eastCell || touchedCell == southCell || touchedCell == westCell)
					{
						if (!walled)
						{
							TCScript.cellState = (int) 2;
							StepFunctions();
						}
					}
					if (walled == yes && touchedCell == northCell && !Nwalled)
					{
						TCScript.cellState = (int) 2;
						StepFunctions();
					}
					if (walled == yes && touchedCell == eastCell && !Ewalled)
					{
						TCScript.cellState = (int) 2;
						StepFunctions();
					}
					if (walled == yes && touchedCell == southCell && !Swalled)
					{
						TCScript.cellState = (int) 2;
						StepFunctions();
					}
					if (walled == yes && touchedCell == westCell && !Wwalled)
					{
						TCScript.cellState = (int) 2;
						StepFunctions();
					}
				}
			}
			else
			{
				if (state == (int) 1)
				{
					if (TCCueEnemy == (int) none && TCEnemyLive == (int) none)
					{
						if (((UnityEngine.Component) touchedCell).tag == "cell" && !walled)
						{
							if (touchedCell == northCell || touchedCell == eastCell || touchedCell == southCell || touchedCell == westCell)
							{
								TCScript.cellState = (int) 2;
								// This path enters the cell through MovePlayerObject directly
								// rather than StepFunctions, so stepsTaken does not count it.
								TestTouchedAdj();
								MovePlayerObject();
							}
						}
						if (walled == yes)
						{
							if (touchedCell == northCell || touchedCell == eastCell || touchedCell == southCell || touchedCell == westCell)
							{
								if (walled == yes && touchedCell == northCell && !Nwalled)
								{
									TCScript.cellState = (int) 2;
									StepFunctions();
								}
								if (walled == yes && touchedCell == eastCell && !Ewalled)
								{
									TCScript.cellState = (int) 2;
									StepFunctions();
								}
								if (walled == yes && touchedCell == southCell && !Swalled)
								{
									TCScript.cellState = (int) 2;
									StepFunctions();
								}
								if (walled == yes && touchedCell == westCell && !Wwalled)
								{
									TCScript.cellState = (int) 2;
									StepFunctions();
								}
							}
						}
					}
				}
				else
				{
					if (state == (int) 2)
					{
						if (TCCueEnemy == (int) none && TCEnemyLive == (int) none)
						{
							// In state 2 the open case needs only the "cell" tag, not a neighbour
							// match, and the cell's state is left as it is.
							if (((UnityEngine.Component) touchedCell).tag == "cell" && !walled)
							{
								TestTouchedAdj();
								MovePlayerObject();
							}
							if (walled == yes && touchedCell == northCell && !Nwalled)
							{
								TCScript.cellState = (int) 2;
								StepFunctions();
							}
							if (walled == yes && touchedCell == eastCell && !Ewalled)
							{
								TCScript.cellState = (int) 2;
								StepFunctions();
							}
							if (walled == yes && touchedCell == southCell && !Swalled)
							{
								TCScript.cellState = (int) 2;
								StepFunctions();
							}
							if (walled == yes && touchedCell == westCell && !Wwalled)
							{
								TCScript.cellState = (int) 2;
								StepFunctions();
							}
						}
					}
					else
					{
						if (state == (int) 3)
						{
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Counts a step, refreshes the neighbours around touchedCell, then moves. stepsTaken counts
	/// the attempt even when MovePlayerObject skips the move because camD.moving is set.
	/// </summary>
	public virtual void StepFunctions()
	{
		stepsTaken++;
		TestTouchedAdj();
		MovePlayerObject();
	}
	
	/// <summary>
	/// Casts four rays of length 1 from above touchedCell along +z, +x, -z and -x, and treats each
	/// hit's parent as the neighbour in that direction. A hit tagged "cell" promotes that cell from
	/// -2 to -1 through the matching Set method. A hit tagged "wall" sets the side flag and walled,
	/// disables the wall's collider, casts again to find what lies behind it, then re-enables the
	/// collider.
	/// </summary>
	public virtual void TestTouchedAdj()
	{
		UnityEngine.GameObject northWall;
		UnityEngine.GameObject eastWall;
		UnityEngine.GameObject southWall;
		UnityEngine.GameObject westWall;
		// Flags are cleared first, so a side counts as walled only if this call's ray hits a wall.
		Nwalled = (bool) false;
		Ewalled = (bool) false;
		Swalled = (bool) false;
		Wwalled = (bool) false;
		walled = (bool) false;
		// Example: for a cell at (3, 0, 5) the rays start at (3, 1, 5), so the north ray reaches
		// no further than z = 6.
		rayPos = (UnityEngine.Vector3) new UnityEngine.Vector3(touchedCell.position.x, touchedCell.position.y + (float) 1, touchedCell.position.z);
		UnityEngine.Physics.Raycast(rayPos, UnityEngine.Vector3.forward, out northHit, (float) 1);
		if (northHit.collider != null)
		{
			// The neighbour is taken from the hit's parent before the tag check. A wall's parent
			// therefore becomes northCell until the second ray replaces it, and stays there if
			// that ray hits nothing.
			northCell = (UnityEngine.Transform) northHit.transform.parent;
			NCScript = ((GridCell) ((UnityEngine.Component) northCell).GetComponentInChildren(typeof(GridCell)));
			if (((UnityEngine.Component) northHit.transform).tag == "cell")
			{
				SetNorthCell();
			}
			if (((UnityEngine.Component) northHit.transform).tag == "wall")
			{
				Nwalled = (bool) true;
				walled = (bool) true;
				northWall = (UnityEngine.GameObject) ((UnityEngine.Component) ((UnityEngine.Component) northHit.collider).transform).gameObject;
				// With the collider off, the repeat raycast passes through the wall, so a cell
				// behind a wall is still promoted from -2 to -1. The collider is switched back on
				// within this call.
				northWall.GetComponent<UnityEngine.Collider>().enabled = (bool) false;
				UnityEngine.Physics.Raycast(rayPos, UnityEngine.Vector3.forward, out northHit, (float) 1);
				if (northHit.collider != null)
				{
					northCell = (UnityEngine.Transform) northHit.transform.parent;
					NCScript = ((GridCell) ((UnityEngine.Component) northCell).GetComponentInChildren(typeof(GridCell)));
					if (((UnityEngine.Component) northHit.transform).tag == "cell")
					{
						SetNorthCell();
					}
				}
				northWall.GetComponent<UnityEngine.Collider>().enabled = (bool) true;
			}
		}
		// East, south and west repeat the north steps using Vector3.right, back and left.
		UnityEngine.Physics.Raycast(rayPos, UnityEngine.Vector3.right, out eastHit, (float) 1);
		if (eastHit.collider != null)
		{
			eastCell = (UnityEngine.Transform) eastHit.transform.parent;
			ECScript = ((GridCell) ((UnityEngine.Component) eastCell).GetComponentInChildren(typeof(GridCell)));
			if (((UnityEngine.Component) eastHit.transform).tag == "cell")
			{
				SetEastCell();
			}
			if (((UnityEngine.Component) eastHit.transform).tag == "wall")
			{
				Ewalled = (bool) true;
				walled = (bool) true;
				eastWall = (UnityEngine.GameObject) ((UnityEngine.Component) ((UnityEngine.Component) eastHit.collider).transform).gameObject;
				eastWall.GetComponent<UnityEngine.Collider>().enabled = (bool) false;
				UnityEngine.Physics.Raycast(rayPos, UnityEngine.Vector3.right, out eastHit, (float) 1);
				if (eastHit.collider != null)
				{
					eastCell = (UnityEngine.Transform) eastHit.transform.parent;
					ECScript = ((GridCell) ((UnityEngine.Component) eastCell).GetComponentInChildren(typeof(GridCell)));
					if (((UnityEngine.Component) eastHit.transform).tag == "cell")
					{
						SetEastCell();
					}
				}
				eastWall.GetComponent<UnityEngine.Collider>().enabled = (bool) true;
			}
		}
		UnityEngine.Physics.Raycast(rayPos, UnityEngine.Vector3.back, out southHit, (float) 1);
		if (southHit.collider != null)
		{
			southCell = (UnityEngine.Transform) southHit.transform.parent;
			SCScript = ((GridCell) ((UnityEngine.Component) southCell).GetComponentInChildren(typeof(GridCell)));
			if (((UnityEngine.Component) southHit.transform).tag == "cell")
			{
				SetSouthCell();
			}
			if (((UnityEngine.Component) southHit.transform).tag == "wall")
			{
				Swalled = (bool) true;
				walled = (bool) true;
				southWall = (UnityEngine.GameObject) ((UnityEngine.Component) ((UnityEngine.Component) southHit.collider).transform).gameObject;
				southWall.GetComponent<UnityEngine.Collider>().enabled = (bool) false;
				UnityEngine.Physics.Raycast(rayPos, UnityEngine.Vector3.back, out southHit, (float) 1);
				if (southHit.collider != null)
				{
					southCell = (UnityEngine.Transform) southHit.transform.parent;
					SCScript = ((GridCell) ((UnityEngine.Component) southCell).GetComponentInChildren(typeof(GridCell)));
					if (((UnityEngine.Component) southHit.transform).tag == "cell")
					{
						SetSouthCell();
					}
				}
				southWall.GetComponent<UnityEngine.Collider>().enabled = (bool) true;
			}
		}
		UnityEngine.Physics.Raycast(rayPos, UnityEngine.Vector3.left, out westHit, (float) 1);
		if (westHit.collider != null)
		{
			westCell = (UnityEngine.Transform) westHit.transform.parent;
			WCScript = ((GridCell) ((UnityEngine.Component) westCell).GetComponentInChildren(typeof(GridCell)));
			if (((UnityEngine.Component) westHit.transform).tag == "cell")
			{
				SetWestCell();
			}
			if (((UnityEngine.Component) westHit.transform).tag == "wall")
			{
				Wwalled = (bool) true;
				walled = (bool) true;
				westWall = (UnityEngine.GameObject) ((UnityEngine.Component) ((UnityEngine.Component) westHit.collider).transform).gameObject;
				westWall.GetComponent<UnityEngine.Collider>().enabled = (bool) false;
				UnityEngine.Physics.Raycast(rayPos, UnityEngine.Vector3.left, out westHit, (float) 1);
				if (westHit.collider != null)
				{
					westCell = (UnityEngine.Transform) westHit.transform.parent;
					WCScript = ((GridCell) ((UnityEngine.Component) westCell).GetComponentInChildren(typeof(GridCell)));
					if (((UnityEngine.Component) westHit.transform).tag == "cell")
					{
						SetWestCell();
					}
				}
				westWall.GetComponent<UnityEngine.Collider>().enabled = (bool) true;
			}
		}
	}
	
	/// <summary>
	/// Promotes the north neighbour's cellState from -2 to -1 and leaves any other value unchanged;
	/// the east, south and west versions do the same for their cells. A cell therefore stays at -2
	/// until a ray from an adjacent cell hits it.
	/// </summary>
	public virtual void SetNorthCell()
	{
		int state = (int) NCScript.cellState;
		if (state == -2)
		{
			NCScript.cellState = -1;
		}
		else
		{
			if (state == -1)
			{
			}
		}
	}
	
	public virtual void SetEastCell()
	{
		int state = (int) ECScript.cellState;
		if (state == -2)
		{
			ECScript.cellState = -1;
		}
		else
		{
			if (state == -1)
			{
			}
		}
	}
	
	public virtual void SetSouthCell()
	{
		int state = (int) SCScript.cellState;
		if (state == -2)
		{
			SCScript.cellState = -1;
		}
		else
		{
			if (state == -1)
			{
			}
		}
	}
	
	public virtual void SetWestCell()
	{
		int state = (int) WCScript.cellState;
		if (state == -2)
		{
			WCScript.cellState = -1;
		}
		else
		{
			if (state == -1)
			{
			}
		}
	}
	
	/// <summary>
	/// Combines only when combineChildMeshes reports no combine yet and unhideall is off.
	/// DestroyComb clears didCombine in PrepareTap, so a tap that reaches PostMove combines again.
	/// </summary>
	public virtual void OkDoComb()
	{
		if (!ScriptHub.CCM.didCombine && !unhideall)
		{
			Combine();
		}
	}
	
	/// <summary>
	/// Skipped while getting is set. It re-fetches combineChildMeshes from MountPoint, broadcasts
	/// MountMe through the CT and WT hierarchies before DoCombine runs, then stores the object
	/// named "COMB" in ScriptHub.theComb.
	/// </summary>
	public virtual void Combine()
	{
		if (!getting)
		{
			ScriptHub.CCM = ((combineChildMeshes) ScriptHub.MountPoint.GetComponentInChildren(typeof(combineChildMeshes)));
			ScriptHub.CT.BroadcastMessage("MountMe");
			ScriptHub.WT.BroadcastMessage("MountMe");
			ScriptHub.CCM.DoCombine();
			ScriptHub.theComb = (UnityEngine.GameObject) UnityEngine.GameObject.Find("COMB");
		}
	}
	
	/// <summary>
	/// Sends ReturnMe, then WakeMasks, to everything under CT and WT. It also sets lockout, which
	/// PrepareTap has already done.
	/// </summary>
	public virtual void Uncombine()
	{
		lockout = (bool) true;
		ScriptHub.CT.BroadcastMessage("ReturnMe");
		ScriptHub.WT.BroadcastMessage("ReturnMe");
		ScriptHub.CT.BroadcastMessage("WakeMasks");
		ScriptHub.WT.BroadcastMessage("WakeMasks");
	}
	
	/// <summary>
	/// Acts only when neither getting nor unhideall is set. It clears didCombine so OkDoComb will
	/// combine again; if a "COMB" object exists, it drops that object's mesh, destroys it and
	/// clears ScriptHub.theComb.
	/// </summary>
	public virtual void DestroyComb()
	{
		bool cleared = (bool) false;
		if (!getting && !unhideall)
		{
			ScriptHub.CCM.didCombine = (bool) cleared;
			if ((UnityEngine.GameObject) UnityEngine.GameObject.Find("COMB") != null)
			{
				UnityEngine.MeshFilter combFilter = ((UnityEngine.MeshFilter) ((UnityEngine.GameObject) UnityEngine.GameObject.Find("COMB")).GetComponent(typeof(UnityEngine.MeshFilter)));
				combFilter.mesh = (UnityEngine.Mesh) null;
				UnityEngine.Object.Destroy((UnityEngine.Object) UnityEngine.GameObject.Find("COMB"));
				ScriptHub.theComb = (UnityEngine.GameObject) null;
			}
		}
	}
	
	/// <summary>
	/// Turns the camera pivot in 90-degree steps: D starts a clockwise turn and A a
	/// counter-clockwise one, only while no turn is running, simReady is true and lockout is clear.
	/// During a turn the pivot rotates 600 degrees per second, pausing while camD.moving is set. On
	/// reaching the target it is snapped to the exact angle, the flag is cleared on a quarter
	/// angle, and MarkCamkeyDir updates the arrow mapping.
	/// </summary>
	public virtual void HandleCamRotation()
	{
		int zeroAngle = (int) 0;
		int lastAngle = (int) 270;
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.D) && !rotatingClockwise && !rotatingCounterClockwise && simReady && !lockout)
		{
			currAng = (float) UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y);
			// A clockwise turn from 0 treats the start as 360, so the target becomes 270 rather
			// than -90.
			if (currAng == (int) zeroAngle)
			{
				currAng = (float) (int) 360;
				newAng = (float) lastAngle;
			}
			if (currAng != (int) zeroAngle)
			{
				newAng = (float) (currAng - 90);
			}
			rotatingClockwise = (bool) true;
		}
		if (rotatingClockwise && !rotatingCounterClockwise && !ScriptHub.camD.moving)
		{
			ScriptHub.camD.pivot.transform.Rotate((UnityEngine.Vector3) UnityEngine.Vector3.down * UnityEngine.Time.deltaTime * (float) (int) 600);
		}
		int snappedAngle;
		UnityEngine.Vector3 pivotAngles;
		// The "at most 10" test catches turns toward 0. At 600 degrees per second, one frame at 60
		// fps moves about 10 degrees, so the yaw can jump from a few degrees past 0 to about 355
		// and never read 0 or less. Example: from 90 the target is 0, and a yaw of 6 already
		// passes this test and snaps to 0.
		if (rotatingClockwise && !rotatingCounterClockwise && UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) <= UnityEngine.Mathf.RoundToInt(newAng) || rotatingClockwise && !rotatingCounterClockwise && UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) <= (int) 10)
		{
			snappedAngle = (int) UnityEngine.Mathf.RoundToInt(newAng);
			pivotAngles = ScriptHub.camD.pivot.transform.localEulerAngles;
			pivotAngles.y = (float) snappedAngle;
			ScriptHub.camD.pivot.transform.localEulerAngles = pivotAngles;
			if (rotatingClockwise && !rotatingCounterClockwise)
			{
				if (!(ScriptHub.camD.pivot.transform.rotation.y < 7.5f))
				{
					pivotAngles = ScriptHub.camD.pivot.transform.localEulerAngles;
					pivotAngles.y = (float) zeroAngle;
					ScriptHub.camD.pivot.transform.localEulerAngles = pivotAngles;
					currAng = (float) (int) 0;
				}
			}
			if (UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == (int) zeroAngle || UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == (int) 90 || UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == (int) 180 || UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == lastAngle)
			{
				rotatingClockwise = (bool) false;
			}
			MarkCamkeyDir();
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.A) && !rotatingCounterClockwise && !rotatingClockwise && simReady && !lockout)
		{
			currAng = (float) UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y);
			// localEulerAngles never reads 360, so a target of 360 becomes 358, which the yaw can
			// reach; the snap further down then turns 358 into 0. Example: from 270 the target is
			// 358, the turn stops once the yaw reaches 350, snaps to 358, then to 0, and keyDir
			// becomes 1.
			newAng = (float) (currAng + (int) 90);
			if (newAng == (int) 360)
			{
				newAng = (float) (int) 358;
			}
			rotatingCounterClockwise = (bool) true;
		}
		if (!rotatingClockwise && rotatingCounterClockwise && !ScriptHub.camD.moving)
		{
			ScriptHub.camD.pivot.transform.Rotate((UnityEngine.Vector3) UnityEngine.Vector3.up * UnityEngine.Time.deltaTime * (float) (int) 600);
		}
		// Leaves early unless a counter-clockwise turn is running and the yaw has reached its
		// target or 350. The 350 floor ends the turn that heads for 358.
		if (!rotatingCounterClockwise || rotatingClockwise || UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) < UnityEngine.Mathf.RoundToInt(newAng))
		{
			if (!rotatingCounterClockwise || rotatingClockwise)
			{
				return;
			}
			if (UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) < 350)
			{
				return;
			}
		}
		snappedAngle = (int) UnityEngine.Mathf.RoundToInt(newAng);
		pivotAngles = ScriptHub.camD.pivot.transform.localEulerAngles;
		pivotAngles.y = (float) snappedAngle;
		ScriptHub.camD.pivot.transform.localEulerAngles = pivotAngles;
		if (!rotatingClockwise && rotatingCounterClockwise)
		{
			if (!(ScriptHub.camD.pivot.transform.localEulerAngles.y < 357.5f))
			{
				pivotAngles = ScriptHub.camD.pivot.transform.localEulerAngles;
				pivotAngles.y = (float) zeroAngle;
				ScriptHub.camD.pivot.transform.localEulerAngles = pivotAngles;
				currAng = (float) (int) 0;
			}
		}
		if (UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == (int) zeroAngle || UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == (int) 90 || UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == (int) 180 || UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == lastAngle)
		{
			rotatingCounterClockwise = (bool) false;
		}
		MarkCamkeyDir();
	}
	
	/// <summary>
	/// keyDir 1: Up taps north, Down south, Left west, Right east. GetKey is true every frame an
	/// arrow is held, so holding repeats taps whenever lockout, getting and camD.moving are clear.
	/// Because a tap sets lockout, only the first matching arrow in this method acts in a frame.
	/// </summary>
	public virtual void KeyDir1()
	{
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapNorthCell();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapSouthCell();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapWestCell();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TCEC();
		}
	}
	/// <summary>
	/// keyDir 2, set when the pivot is at 270: Up taps west, Down east, Left south, Right north.
	/// </summary>
	public virtual void KeyDir2()
	{
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapWestCell();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TCEC();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapSouthCell();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapNorthCell();
		}
	}
	/// <summary>
	/// keyDir 3, set when the pivot is at 180: Up taps south, Down north, Left east, Right west.
	/// </summary>
	public virtual void KeyDir3()
	{
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapSouthCell();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapNorthCell();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TCEC();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapWestCell();
		}
	}
	
	/// <summary>
	/// keyDir 4, set when the pivot is at 90: Up taps east, Down west, Left north, Right south.
	/// </summary>
	public virtual void KeyDir4()
	{
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TCEC();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapWestCell();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapNorthCell();
		}
		if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightArrow) && !getting && !ScriptHub.camD.moving && !lockout)
		{
			TapSouthCell();
		}
	}
	/// <summary>
	/// Maps the rounded pivot yaw to keyDir: 0 gives 1, 90 gives 4, 180 gives 3, 270 gives 2. Any
	/// other yaw, such as one reached mid-turn, leaves keyDir unchanged.
	/// </summary>
	public virtual void MarkCamkeyDir()
	{
		int zero = 0;
		int quarter = 90;
		int half = 180;
		int threeQuarters = 270;
		if (UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == zero)
		{
			keyDir = (int) 1;
		}
		if (UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == quarter)
		{
			keyDir = (int) 4;
		}
		if (UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == half)
		{
			keyDir = (int) 3;
		}
		if (UnityEngine.Mathf.RoundToInt(ScriptHub.camD.pivot.transform.localEulerAngles.y) == threeQuarters)
		{
			keyDir = (int) 2;
		}
	}
	
	/// <summary>
	/// A left click casts a ray from the main camera through the mouse position and, when tapKey is
	/// true, treats the hit's parent as touchedCell. Only the cell read and state change run; there
	/// is no PrepareTap, mesh rebuild or ChkTally, so a click neither charges an action nor starts
	/// an enemy turn.
	/// </summary>
	public virtual void HandleMouseInput()
	{
		int leftButton = 0;
		bool yes = (bool) true;
		if (UnityEngine.Input.GetMouseButtonDown((int) leftButton) && !getting)
		{
			ray = (UnityEngine.Ray) UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
			if (UnityEngine.Physics.Raycast(ray, out hit) && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(hit, null) && tapKey == yes)
			{
				newTime = (float) (UnityEngine.Time.time - starttime);
				touchedCell = (UnityEngine.Transform) hit.transform.parent;
				GetTappedCellInfo();
				GetandSetTappedState();
			}
		}
	}
}
