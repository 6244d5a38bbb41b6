/*
 * Runs a grid web that can spawn one spider. Start derives the web's cell from its position and
 * finds its own cell and four neighbours by name. In play mode, LateUpdate reads the cell's
 * cellState each frame: state 2 with no spider shows the web and checks neighbours, state 1 with
 * no spider measures camera distance and may spawn, and state 1 with a spider checks neighbours.
 * VerifyOnDep records which flagged neighbour the player stands on as spawnDir, and RotateSpider
 * turns a new spider to face that way.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class cobweb : MonoBehaviour
{
	public int cellX;

	public int cellZ;

	public string locName;

	public int spiderType;

	public bool revealWeb;

	public bool amCurrent;

	public bool onDepend;

	public bool interact;

	public GameObject myWeb;

	public GameObject spawnFX;

	public GameObject spawnSound;

	public GameObject spider1;

	public GameObject spider2;

	public GameObject myCell;

	public GridCell WCS;

	public bool Ndepend;

	public bool Edepend;

	public bool Sdepend;

	public bool Wdepend;

	public int spawnDir;

	public float dist2Player;

	public GameObject mySpider;

	public string findName;

	public int newxz;

	public GameObject Ndep;

	public GridCell Nds;

	public GameObject Edep;

	public GridCell Eds;

	public GameObject Sdep;

	public GridCell Sds;

	public GameObject Wdep;

	public GridCell Wds;

	[HideInInspector]
	public allscripts AS;

	[HideInInspector]
	public GameObject AllScripts;

	public virtual void Awake()
	{
		// AS gives the camD, sim, ET and cell lookups used later, so Awake must run before Start
		// and LateUpdate.
		AllScripts = GameObject.Find("AllScripts");
		AS = AllScripts.GetComponentInChildren<allscripts>();
	}

	public virtual void Start()
	{
		// Hidden only in play mode, so under ExecuteInEditMode the web stays visible while
		// editing; LateUpdate turns it on once cellState reaches 2.
		if (Application.isPlaying) { myWeb.SetActive(false); }
		// The int cast truncates toward zero, so x of 3.7 and z of 5.2 give cellX 3, cellZ 5 and
		// locName "3x_y5".
		cellX = (int)transform.position.x;
		cellZ = (int)transform.position.z;
		locName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(cellX.ToString(), "x_y"), cellZ.ToString());
		AttachToCell();
		if (myCell != (UnityEngine.Object)null)
		{
			GetDependants();
		}
	}

	public virtual void ShowWeb()
	{
	}

	/// <summary>
	/// Looks up neighbours one unit away: north z+1, east x+1, south z-1, west x-1, reusing newxz
	/// for the shifted coordinate. For cell 3,5 the names are "3x_y6", "4x_y5", "3x_y4" and
	/// "2x_y5".
	/// </summary>
	public virtual void GetDependants()
	{
		newxz = cellZ + 1;
		findName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(cellX.ToString(), "x_y"), newxz.ToString());
		Ndep = GameObject.Find(findName);
		Nds = Ndep.GetComponentInChildren<GridCell>();
		newxz = cellX + 1;
		findName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(newxz.ToString(), "x_y"), cellZ.ToString());
		Edep = GameObject.Find(findName);
		Eds = Edep.GetComponentInChildren<GridCell>();
		newxz = cellZ - 1;
		findName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(cellX.ToString(), "x_y"), newxz.ToString());
		Sdep = GameObject.Find(findName);
		Sds = Sdep.GetComponentInChildren<GridCell>();
		newxz = cellX - 1;
		findName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(newxz.ToString(), "x_y"), cellZ.ToString());
		Wdep = GameObject.Find(findName);
		Wds = Wdep.GetComponentInChildren<GridCell>();
	}

	public virtual void AttachToCell()
	{
		// Assumes the cell object is named in the same "XxyZ" pattern built in Start.
		myCell = GameObject.Find(locName);
		WCS = myCell.GetComponentInChildren<GridCell>();
	}

	public virtual void Update()
	{
	}

	public virtual void LateUpdate()
	{
		if (Application.isPlaying)
		{
			// The three checks run in order within one frame, so a spider spawned by DoSpider in
			// state 1 also gets VerifyOnDep in that frame. RotateSpider has already run by then,
			// using the spawnDir left from an earlier call.
			if (WCS.cellState == 2 && mySpider == (UnityEngine.Object)null)
			{
				myWeb.SetActive(true);
				VerifyOnDep();
			}
			if (WCS.cellState == 1 && mySpider == (UnityEngine.Object)null)
			{
				GetDistanceTo();
				DoSpider();
			}
			if (WCS.cellState == 1 && mySpider != (UnityEngine.Object)null)
			{
				VerifyOnDep();
			}
		}
	}

	public virtual void GetDistanceTo()
	{
		// Distance is measured to camD's transform, which DoSpider compares against its 3 to 5
		// range.
		dist2Player = Vector3.Distance(AS.camD.transform.position, transform.position);
	}

	public virtual void DoSpider()
	{
		// Spawns only when the camera is more than 3 and less than 5 units away, and only for
		// spiderType 1 or 2. A spider that is set stops further spawns from this web.
		if (WCS.cellState == 1 && mySpider == (UnityEngine.Object)null && dist2Player > 3 && dist2Player < 5 && (spiderType == 1 || spiderType == 2))
		{
			SpawnSpider();
			// The spider is parented under AS.ET, and the effect and sound objects appear at its
			// position with no rotation.
			mySpider.transform.parent = AS.ET.transform;
			UnityEngine.Object.Instantiate(spawnFX, mySpider.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(spawnSound, mySpider.transform.position, Quaternion.identity);
			RotateSpider();
		}
	}

	public virtual void SpawnSpider()
	{
		// DoSpider calls this only for spiderType 1 or 2, so the count goes up with each spider made.
		AS.sim.enemiesInPlay = AS.sim.enemiesInPlay + 1;
		switch (spiderType)
		{
			case 1:
				// Only a type 1 spider gets homeWeb set to this web; a type 2 spider has no link
				// back.
				mySpider = (GameObject)UnityEngine.Object.Instantiate(spider1, transform.position, Quaternion.identity);
				spider spiderScript = mySpider.GetComponentInChildren<spider>();
				spiderScript.homeWeb = transform.gameObject;
				break;
			case 2:
				mySpider = (GameObject)UnityEngine.Object.Instantiate(spider2, transform.position, Quaternion.identity);
				break;
		}
	}

	/// <summary>
	/// Maps spawnDir 1 to 4 to a local yaw of 0, 90, 180 or 270 degrees while keeping x and z. Any
	/// other value, including 0 before VerifyOnDep has set one, leaves the spawned rotation
	/// unchanged.
	/// </summary>
	public virtual void RotateSpider()
	{
		Vector3 angles;
		switch (spawnDir)
		{
			case 1:
				angles = mySpider.transform.localEulerAngles;
				angles.y = 0;
				mySpider.transform.localEulerAngles = angles;
				break;
			case 2:
				angles = mySpider.transform.localEulerAngles;
				angles.y = 90;
				mySpider.transform.localEulerAngles = angles;
				break;
			case 3:
				angles = mySpider.transform.localEulerAngles;
				angles.y = 180;
				mySpider.transform.localEulerAngles = angles;
				break;
			case 4:
				angles = mySpider.transform.localEulerAngles;
				angles.y = 270;
				mySpider.transform.localEulerAngles = angles;
				break;
		}
	}

	public virtual void VerifyOnDep()
	{
		// amCurrent and interact reset on every call, but onDepend is cleared only while the
		// camera is moving and otherwise keeps its last value.
		amCurrent = false;
		interact = false;
		if (AS.camD.moving)
		{
			onDepend = false;
		}
		// Other cellState values skip the checks, leaving amCurrent false and spawnDir unchanged.
		if (WCS.cellState == 2 || WCS.cellState == 1 || WCS.cellState == 0)
		{
			// Each direction counts only when its flag is set and the player's cell is that
			// neighbour's transform. The numbers 1 north, 2 east, 3 south and 4 west are what
			// RotateSpider turns into yaw.
			if (Ndepend && AS.sim.playerCell == (UnityEngine.Object)Ndep.transform)
			{
				onDepend = true;
				amCurrent = true;
				spawnDir = 1;
			}
			if (Edepend && AS.sim.playerCell == (UnityEngine.Object)Edep.transform)
			{
				onDepend = true;
				amCurrent = true;
				spawnDir = 2;
			}
			if (Sdepend && AS.sim.playerCell == (UnityEngine.Object)Sdep.transform)
			{
				onDepend = true;
				amCurrent = true;
				spawnDir = 3;
			}
			if (Wdepend && AS.sim.playerCell == (UnityEngine.Object)Wdep.transform)
			{
				onDepend = true;
				amCurrent = true;
				spawnDir = 4;
			}
		}
	}
}
