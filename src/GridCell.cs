/*
 * Drives one tile of a grid map. Each frame it moves an integer cellState through a small state
 * machine and shows or hides the tile's state mask and overlay renderers to match. Awake finds the
 * shared allscripts hub and marks staged or start cells. Start reparents the tile, rounds its x
 * and z into its name and sizes the masks. Update reads the hub's simulation (four neighbour
 * transforms, wall flags, touched cell) and the camera's moving flag to change cellState.
 * DoStateObject then turns that state into renderers and materials, HaveATorch overrides the look
 * for torch cells, and LateUpdate forces state 2 when revealing is skipped.
 */
using UnityEngine;


[System.Serializable]
[ExecuteInEditMode]
public class GridCell : MonoBehaviour
{
	/// <summary>
	/// Field defaults run before Awake: cellState starts at -2, the state DoStateObject draws with
	/// the state_X2 mask.
	/// </summary>
	public GridCell()
	{
		cellState = -2;
		randomizeLoot = true;
	}

	[HideInInspector]
	public string myXs;

	[HideInInspector]
	public string myZs;

	[HideInInspector]
	public float myXf;

	[HideInInspector]
	public float myZf;

	public GameObject cellContainer;

	public GameObject wallContainer;

	public bool isStartCell;

	public bool staged;

	public bool tunnel;

	public bool isWall;

	public bool revealed;

	public bool haveTorch;

	public bool hasLit;

	public bool hasLight;

	public bool lightOn;

	public GameObject lightObj;

	public GameObject chestObj;

	public GameObject barrelObj;

	/// <summary>
	/// Values used here are -10, -2, -1, 0, 1 and 2. Update moves a cell between them and
	/// DoStateObject turns each into a mask and overlay look. Values of 0 or above also let
	/// shooting hide the cell body.
	/// </summary>
	public int cellState;

	public int cellVar;

	public bool floorOffset;

	public float floorHeight;

	/// <summary>
	/// Height given to the state mask's y scale when floorOffset is set; Start and the -1 branch of
	/// DoStateObject size the overlay from it.
	/// </summary>
	public float maskTall;

	public float maskOffset;

	public bool randomizeLoot;

	public int lootSit;

	public int lootAmt;

	public bool haveLoot;

	public int cueEnemy;

	public int enemyLive;

	public GameObject cellBodyObj;

	public GameObject cellStateObj;

	public GameObject cellOverlayObj;

	/// <summary>
	/// Gates only the enabling of the mask renderer for states -2 and -1; KillMasks clears it and
	/// WakeMasks sets it.
	/// </summary>
	public bool okMasks;

	[HideInInspector]
	public allscripts AllScriptsHub;

	[HideInInspector]
	public GameObject AllScripts;

	/// <summary>
	/// The hub is assigned only when an object named AllScripts exists, and Start and DoStateObject
	/// read it with no check, so that object must be in the scene. The start cell registers itself
	/// on the map found by tag, which must exist in play mode, and begins revealed in state 2.
	/// </summary>
	public virtual void Awake()
	{
		haveTorch = false;
		AllScripts = GameObject.Find("AllScripts");
		if (AllScripts != null) 
		{
			AllScriptsHub = AllScripts.GetComponentInChildren<allscripts>();
		}
		cellStateObj.name = "statemask";
		if (staged) 
		{
			cellState = 1;
		}
		if (isStartCell && Application.isPlaying)
		{
			print ("startcell- " + transform.position);
			GameObject mapObject = GameObject.FindWithTag("map");
			map mapScript = mapObject.GetComponentInChildren<map>();
			mapScript.startCell = gameObject;
			revealed = true;
			cellState = 2;
		}
	}

	/// <summary>
	/// Runs after every Awake, so the sim reference that allscripts.Awake resolves is ready here.
	/// </summary>
	public virtual void Start()
	{
		// Plain cells go back to -2, while staged (1) and start (2) cells keep Awake's state. With
		// skipRevealing, every cell keeps its state.
		if (!(staged) && !(isStartCell) && !(AllScriptsHub.sim.skipRevealing))
		{
			cellState = -2;
		}
		cellContainer = GameObject.Find("CellContainer");
		wallContainer = GameObject.Find("WallContainer");
		cellBodyObj = transform.Find("cellBody").gameObject;
		if (Application.isPlaying && isWall)
		{
			transform.tag = "wall";
			transform.parent = wallContainer.transform;
		}
		if (Application.isPlaying && !(isWall))
		{
			transform.parent = cellContainer.transform;
			transform.tag = "cell";
			// The cell takes the container's yaw in degrees and keeps its own pitch and roll.
			float parentRotationY = transform.parent.transform.eulerAngles.y;
			Vector3 rotation = transform.eulerAngles;
			rotation.y = parentRotationY;
			transform.eulerAngles = rotation;
		}
		// Wall cells get no loot: lootSit is zeroed and randomizing turned off, in the editor as
		// well as in play.
		if (isWall)
		{
			lootSit = 0;
			randomizeLoot = false;
		}
		okMasks = true;
		// Built from the cell's name before the rename below; Update sets the mask name back to
		// statemask each frame.
		string stateMaskName = gameObject.name + "..statemask";
		cellStateObj.name = stateMaskName;
		// Grid key from the rounded position: x 3.4 and z -7.6 give myXf 3 and myZf -8, and later
		// the name 3x_y-8. The same rounding drives the snap below, so the name matches the
		// snapped position.
		myXf = Mathf.Round(transform.position.x);
		myZf = Mathf.Round(transform.position.z);
		myXs = myXf.ToString();
		myZs = myZf.ToString();
		if (AllScriptsHub.sim.snap)
		{
			float roundedX = Mathf.Round(transform.position.x);
			Vector3 positionX = transform.position;
			positionX.x = roundedX;
			transform.position = positionX;
			float roundedZ = Mathf.Round(transform.position.z);
			Vector3 positionZ = transform.position;
			positionZ.z = roundedZ;
			transform.position = positionZ;
		}
		gameObject.name = myXs + "x_y" + myZs;
		// Stretches the overlay by the gap between maskTall and the mask's old height, gives the
		// mask maskTall, then lifts both to floorHeight. Example: overlay and mask y scale 1 with
		// maskTall 3 end as overlay 3 and mask 3.
		if (floorOffset)
		{
			float overlayHeight = cellOverlayObj.transform.localScale.y + maskTall - cellStateObj.transform.localScale.y;
			Vector3 overlayScale = cellOverlayObj.transform.localScale;
			overlayScale.y = overlayHeight;
			cellOverlayObj.transform.localScale = overlayScale;
			float stateHeight = maskTall;
			Vector3 stateScale = cellStateObj.transform.localScale;
			stateScale.y = stateHeight;
			cellStateObj.transform.localScale = stateScale;
			float stateY = floorHeight;
			Vector3 statePosition = cellStateObj.transform.localPosition;
			statePosition.y = stateY;
			cellStateObj.transform.localPosition = statePosition;
			float overlayY = floorHeight;
			Vector3 overlayPosition = cellOverlayObj.transform.localPosition;
			overlayPosition.y = overlayY;
			cellOverlayObj.transform.localPosition = overlayPosition;
		}
		// With revealing skipped the mask starts hidden, and LateUpdate then holds the state at 2.
		if (AllScriptsHub.sim.skipRevealing)
		{
			cellStateObj.GetComponent<Renderer>().enabled = false;
		}
	}

	/// <summary>
	/// Moves the mask under the hub's MountPoint only while the cell is at -2; ReturnMe puts it
	/// back under the cell in any state.
	/// </summary>
	public virtual void MountMe()
	{
		if (cellState == -2)
		{
			cellStateObj.transform.parent = AllScriptsHub.MountPoint.transform;
		}
	}

	public virtual void ReturnMe()
	{
		cellStateObj.transform.parent = transform;
	}

	public virtual void KillMasks()
	{
		okMasks = false;
	}

	/// <summary>
	/// Turns the mask renderer on at once for -2 and -1, since DoStateObject does not run while the
	/// camera moves.
	/// </summary>
	public virtual void WakeMasks()
	{
		if (cellState == -1 || cellState == -2)
		{
			cellStateObj.GetComponent<Renderer>().enabled = true;
		}
		okMasks = true;
	}

	/// <summary>
	/// Play mode only: this runs after every Update, so with skipRevealing any state other than 0
	/// ends the frame as 2.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (Application.isPlaying && AllScriptsHub.sim.skipRevealing && cellState != 0)
		{
			cellState = 2;
		}
	}

	/// <summary>
	/// The state machine runs only while the hub exists and revealing is not skipped, and it also
	/// runs in the editor.
	/// </summary>
	public virtual void Update()
	{
		cellStateObj.name = "statemask";
		if (AllScripts != null && Application.isPlaying && AllScriptsHub.sim.skipRevealing)
		{
			revealed = true;
		}
		if (AllScripts != null && !(AllScriptsHub.sim.skipRevealing))
		{
			if (transform != AllScriptsHub.sim.northCell || transform != AllScriptsHub.sim.eastCell || transform != AllScriptsHub.sim.southCell || transform != AllScriptsHub.sim.westCell)
			{
				// While the camera travels, -1 falls back to -2, and a cell at 2 other than the
				// touched cell drops to 0 and is marked revealed.
				if (AllScriptsHub.camD.moving)
				{
					if (cellState == -1)
					{
						cellState = -2;
					}
					if (cellState == 2 && transform != AllScriptsHub.sim.touchedCell)
					{
						cellState = 0;
						revealed = true;
					}
				}
			}
			// Once the camera stops, a cell that is not one of the four neighbours moves from 0 to
			// 1 and from -1 back to -2.
			if (transform != AllScriptsHub.sim.northCell && transform != AllScriptsHub.sim.eastCell && transform != AllScriptsHub.sim.southCell && transform != AllScriptsHub.sim.westCell && !(AllScriptsHub.camD.moving) && cellState == 0)
			{
				cellState = 1;
			}
			if (transform != AllScriptsHub.sim.northCell && transform != AllScriptsHub.sim.eastCell && transform != AllScriptsHub.sim.southCell && transform != AllScriptsHub.sim.westCell && !(AllScriptsHub.camD.moving) && cellState == -1)
			{
				cellState = -2;
			}
			// A neighbour at 1 becomes 0 when no walls are flagged, or when its own side is not
			// walled; the north neighbour, for example, needs Nwalled false.
			if (transform == AllScriptsHub.sim.northCell || transform == AllScriptsHub.sim.eastCell || transform == AllScriptsHub.sim.southCell || transform == AllScriptsHub.sim.westCell)
			{
				if (!(AllScriptsHub.camD.moving))
				{
					if (cellState == 1 && !(AllScriptsHub.sim.walled))
					{
						cellState = 0;
					}
					if (cellState == 1 && AllScriptsHub.sim.walled)
					{
						if (transform == AllScriptsHub.sim.northCell && !(AllScriptsHub.sim.Nwalled))
						{
							cellState = 0;
						}
						if (transform == AllScriptsHub.sim.eastCell && !(AllScriptsHub.sim.Ewalled))
						{
							cellState = 0;
						}
						if (transform == AllScriptsHub.sim.southCell && !(AllScriptsHub.sim.Swalled))
						{
							cellState = 0;
						}
						if (transform == AllScriptsHub.sim.westCell && !(AllScriptsHub.sim.Wwalled))
						{
							cellState = 0;
						}
					}
				}
			}
			// A neighbour still at -2 becomes -1. This comes after the checks above, so
			// DoStateObject draws it in the same frame.
			if (transform == AllScriptsHub.sim.northCell || transform == AllScriptsHub.sim.eastCell || transform == AllScriptsHub.sim.southCell || transform == AllScriptsHub.sim.westCell)
			{
				if (!(AllScriptsHub.camD.moving) && cellState == -2)
				{
					cellState = -1;
				}
			}
			if (!(AllScriptsHub.camD.moving))
			{
				DoStateObject();
			}
			if (AllScriptsHub.camD.moving)
			{
				cellOverlayObj.GetComponent<Renderer>().enabled = false;
			}
			// Non-wall cells at state 0 or above lose their body while shooting, and every body
			// comes back once shooting ends.
			if (AllScriptsHub.sim.shooting && !(isWall) && cellState >= 0)
			{
				cellBodyObj.SetActive(false);
			}
			if (!(AllScriptsHub.sim.shooting))
			{
				cellBodyObj.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Gives a torch cell the state-0 look: mask hidden and overlay shown with state_0. Without
	/// floorOffset the overlay sits at y -1.7 rather than the -2 used for state 0.
	/// </summary>
	public virtual void HaveATorch()
	{
		if (haveTorch)
		{
			cellStateObj.GetComponent<Renderer>().enabled = false;
			cellOverlayObj.GetComponent<Renderer>().enabled = true;
			if (floorOffset)
			{
				float overlayY = -2 + floorHeight;
				Vector3 overlayPosition = cellOverlayObj.transform.localPosition;
				overlayPosition.y = overlayY;
				cellOverlayObj.transform.localPosition = overlayPosition;
				Vector3 overlayScale = cellOverlayObj.transform.localScale;
				overlayScale.y = 1;
				cellOverlayObj.transform.localScale = overlayScale;
			}
			else
			{
				Vector3 overlayPosition = cellOverlayObj.transform.localPosition;
				overlayPosition.y = -1.7f;
				cellOverlayObj.transform.localPosition = overlayPosition;
			}
			cellOverlayObj.GetComponent<Renderer>().material = AllScriptsHub.cmats.state_0;
		}
	}

	/// <summary>
	/// Each state branch sets both renderers, so every still frame fully redraws whatever state
	/// Update left. The reveal branch comes after and overrides them with debug materials. A player
	/// health of exactly 0 hides the overlay last of all.
	/// </summary>
	public virtual void DoStateObject()
	{
		if (!(AllScriptsHub.cmats.reveal))
		{
			if (cellState == -10)
			{
				cellStateObj.GetComponent<Renderer>().enabled = true;
				cellStateObj.GetComponent<Renderer>().material = AllScriptsHub.cmats.cellDebug;
				if (isWall)
				{
					cellStateObj.GetComponent<Renderer>().material = AllScriptsHub.cmats.wallDebug;
				}
			}
			if (cellState == -2)
			{
				if (okMasks)
				{
					cellStateObj.GetComponent<Renderer>().enabled = true;
				}
				cellOverlayObj.GetComponent<Renderer>().enabled = false;
				cellStateObj.GetComponent<Renderer>().material = AllScriptsHub.cmats.state_X2;
			}
			if (cellState == -1)
			{
				if (okMasks)
				{
					cellStateObj.GetComponent<Renderer>().enabled = true;
				}
				cellOverlayObj.GetComponent<Renderer>().enabled = true;
				if (floorOffset)
				{
					float overlayY = floorHeight;
					Vector3 overlayPosition = cellOverlayObj.transform.localPosition;
					overlayPosition.y = overlayY;
					cellOverlayObj.transform.localPosition = overlayPosition;
					float overlayHeight = maskTall + 0.018f;
					Vector3 overlayScale = cellOverlayObj.transform.localScale;
					overlayScale.y = overlayHeight;
					cellOverlayObj.transform.localScale = overlayScale;
				}
				else
				{
					Vector3 overlayPosition = cellOverlayObj.transform.localPosition;
					overlayPosition.y = 0;
					cellOverlayObj.transform.localPosition = overlayPosition;
				}
				cellStateObj.GetComponent<Renderer>().material = AllScriptsHub.cmats.state_X1;
			}
			// Only non-wall cells switch to the overlay; walls keep their previous renderers, and
			// HaveATorch may still restyle either.
			if (cellState == 0)
			{
				if (!(isWall))
				{
					cellStateObj.GetComponent<Renderer>().enabled = false;
					cellOverlayObj.GetComponent<Renderer>().enabled = true;
					if (floorOffset)
					{
						float overlayY = -2 + floorHeight;
						Vector3 overlayPosition = cellOverlayObj.transform.localPosition;
						overlayPosition.y = overlayY;
						cellOverlayObj.transform.localPosition = overlayPosition;
						Vector3 overlayScale = cellOverlayObj.transform.localScale;
						overlayScale.y = 1;
						cellOverlayObj.transform.localScale = overlayScale;
					}
					else
					{
						Vector3 overlayPosition = cellOverlayObj.transform.localPosition;
						overlayPosition.y = -2;
						cellOverlayObj.transform.localPosition = overlayPosition;
					}
					cellOverlayObj.GetComponent<Renderer>().material = AllScriptsHub.cmats.state_0;
				}
				HaveATorch();
			}
			if (cellState == 1)
			{
				cellStateObj.GetComponent<Renderer>().enabled = false;
				cellOverlayObj.GetComponent<Renderer>().enabled = false;
			}
			// Both renderers are hidden unless HaveATorch brings the overlay back.
			if (cellState == 2)
			{
				cellStateObj.GetComponent<Renderer>().enabled = false;
				cellOverlayObj.GetComponent<Renderer>().enabled = false;
				HaveATorch();
			}
		}
		if (AllScriptsHub.cmats.reveal)
		{
			cellStateObj.GetComponent<Renderer>().enabled = true;
			cellStateObj.GetComponent<Renderer>().material = AllScriptsHub.cmats.cellDebug;
			if (isWall)
			{
				cellStateObj.GetComponent<Renderer>().material = AllScriptsHub.cmats.wallDebug;
			}
		}
		if (AllScriptsHub.sim.pHealth == 0)
		{
			cellOverlayObj.GetComponent<Renderer>().enabled = false;
		}
	}

	public virtual void Main()
	{
	}
}
