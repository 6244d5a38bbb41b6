/*
 * Runs a saw trap that sits on a grid cell and sweeps along a four-cell track. Awake finds the
 * shared hub, and Start works out the trap's cell from its world position. Each frame, Update
 * switches the saw on once the cell states allow, and hurts a player who sits on the saw during
 * the player's turn. Each call of EnemyTurn moves the saw one stage forward or back, using
 * workStep and reverse, and hits the player when the player's cell matches the saw's position.
 * When auto is set, AutoTurn starts EnemyTurn on a timer, and appliedHit limits the damage each
 * call can deal.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class SawTrap : MonoBehaviour
{
	public int cellX;

	public int cellZ;

	/// <summary>
	/// Picks which way the dependent cells lie: 1 is +z, 2 is +x, 3 is -z and 4 is -x. Any other
	/// value leaves them unset.
	/// </summary>
	public int direction;

	public int width;

	public int gapwidth;

	/// <summary>
	/// Only style 0 has any behaviour in ChkDepStatus.
	/// </summary>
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
	/// Stage index from 0 to 3 within the current sweep, shared between forward and reverse passes.
	/// </summary>
	public int workStep;

	/// <summary>
	/// Cleared at the start of each EnemyTurn, so the several hit checks in one call deal damage at
	/// most once.
	/// </summary>
	public bool appliedHit;

	public GameObject myCell;

	public GridCell CellScript;

	public bool auto;

	/// <summary>
	/// Seconds each AutoTurn waits before running the saw.
	/// </summary>
	public float autoDly;

	public bool autoing;

	public bool aGap;

	public bool inwall;

	public string findName;

	public string locName;

	public int newxz;

	public GameObject Cdep0;

	public GridCell DepCell0;

	public GameObject Cdep1;

	public GridCell DepCell1;

	public GameObject Cdep2;

	public GridCell DepCell2;

	public GameObject Cdep3;

	public GridCell DepCell3;

	public Vector3 from;

	public Vector3 to;

	[HideInInspector]
	public allscripts Hub;

	[HideInInspector]
	public GameObject AllScripts;

	public virtual void Awake()
	{
		AllScripts = GameObject.Find("AllScripts");
		if (AllScripts != null)
		{
			Hub = AllScripts.GetComponentInChildren<allscripts>();
		}
	}

	public virtual void Start()
	{
		// The cast truncates toward zero, so a position of (3.7, 0, 5.2) gives cell 3,5 and
		// locName "3x_y5", which is the name the cell object is looked up by.
		cellX = (int)transform.position.x;
		cellZ = (int)transform.position.z;
		locName = cellX + "x_y" + cellZ;
		// If the map is not ready yet, Update retries AttachToCell every frame while myCell is
		// null.
		if (Hub.sim.mapinit)
		{
			AttachToCell();
		}
		// The dependent cells are looked up only for four-cell saws, and ChkDepStatus reads them
		// only for those.
		if (width == 4)
		{
			Get4Dependants();
		}
	}

	public virtual void AttachToCell()
	{
		myCell = GameObject.Find(locName);
		CellScript = myCell.GetComponentInChildren<GridCell>();
		// inwall is only ever set to true here and is never cleared.
		if (CellScript.isWall)
		{
			inwall = true;
		}
	}

	public virtual void Get4Dependants()
	{
		// For a saw at 3,5 with direction 1, this finds "3x_y6", "3x_y7" and "3x_y8". With
		// direction 3 it finds "3x_y4", "3x_y3" and "3x_y2". Cdep0 and DepCell0 are not set here.
		int dir = direction;
		if (dir == 1)
		{
			newxz = cellZ + 1;
			findName = cellX + "x_y" + newxz;
			Cdep1 = GameObject.Find(findName);
			DepCell1 = Cdep1.GetComponentInChildren<GridCell>();
			newxz = cellZ + 2;
			findName = cellX + "x_y" + newxz;
			Cdep2 = GameObject.Find(findName);
			DepCell2 = Cdep2.GetComponentInChildren<GridCell>();
			newxz = cellZ + 3;
			findName = cellX + "x_y" + newxz;
			Cdep3 = GameObject.Find(findName);
			DepCell3 = Cdep3.GetComponentInChildren<GridCell>();
		}
		else if (dir == 2)
		{
			newxz = cellX + 1;
			findName = newxz + "x_y" + cellZ;
			Cdep1 = GameObject.Find(findName);
			DepCell1 = Cdep1.GetComponentInChildren<GridCell>();
			newxz = cellX + 2;
			findName = newxz + "x_y" + cellZ;
			Cdep2 = GameObject.Find(findName);
			DepCell2 = Cdep2.GetComponentInChildren<GridCell>();
			newxz = cellX + 3;
			findName = newxz + "x_y" + cellZ;
			Cdep3 = GameObject.Find(findName);
			DepCell3 = Cdep3.GetComponentInChildren<GridCell>();
		}
		else if (dir == 3)
		{
			newxz = cellZ - 1;
			findName = cellX + "x_y" + newxz;
			Cdep1 = GameObject.Find(findName);
			DepCell1 = Cdep1.GetComponentInChildren<GridCell>();
			newxz = cellZ - 2;
			findName = cellX + "x_y" + newxz;
			Cdep2 = GameObject.Find(findName);
			DepCell2 = Cdep2.GetComponentInChildren<GridCell>();
			newxz = cellZ - 3;
			findName = cellX + "x_y" + newxz;
			Cdep3 = GameObject.Find(findName);
			DepCell3 = Cdep3.GetComponentInChildren<GridCell>();
		}
		else if (dir == 4)
		{
			newxz = cellX - 1;
			findName = newxz + "x_y" + cellZ;
			Cdep1 = GameObject.Find(findName);
			DepCell1 = Cdep1.GetComponentInChildren<GridCell>();
			newxz = cellX - 2;
			findName = newxz + "x_y" + cellZ;
			Cdep2 = GameObject.Find(findName);
			DepCell2 = Cdep2.GetComponentInChildren<GridCell>();
			newxz = cellX - 3;
			findName = newxz + "x_y" + cellZ;
			Cdep3 = GameObject.Find(findName);
			DepCell3 = Cdep3.GetComponentInChildren<GridCell>();
		}
	}

	public virtual void Update()
	{
		if (myCell == null)
		{
			AttachToCell();
		}
		// The autoing flag stops a second AutoTurn from starting while one is still waiting.
		if (auto && !autoing && Application.isPlaying && Hub.sim.simReady)
		{
			StartCoroutine(AutoTurn());
		}
		// ChkDepStatus runs every frame, but it switches the saw on at most once, because turnedon
		// is checked.
		if (Hub.sim.mapinit && Hub.sim.map != null)
		{
			ChkDepStatus();
		}
		// This runs every frame while the player sits on the saw. The appliedHit flag in
		// HitSittingPlayer limits the damage to one hit per 0.35 second window.
		if (!auto && Hub.sim.useAnim && Hub.sim.simReady && !Hub.sim.enemyTurn && Hub.sim.playerCell.transform.position == sawGeo.transform.position)
		{
			print("wwehahah");
			StartCoroutine(HitSittingPlayer());
		}
		if (Hub.sim.simReady && (Hub.sim.touchedCell.transform.position == sawGeo.transform.position || Hub.sim.playerCell.transform.position == sawGeo.transform.position))
		{
			print("TTTTTTTTTTTTTTTT");
		}
	}

	public virtual void LateUpdate()
	{
		if (Hub.sim.simReady && (Hub.sim.touchedCell.transform.position == sawGeo.transform.position || Hub.sim.playerCell.transform.position == sawGeo.transform.position))
		{
			print("OOOOOOOOOOOOOOOOOOO");
		}
	}

	public virtual void UnApplyHitDelay()
	{
	}

	public virtual IEnumerator AutoTurn()
	{
		// Only a revealed cell runs EnemyTurn. The timer restarts on the next Update either way.
		bool r = true;
		autoing = true;
		yield return new WaitForSeconds(autoDly);
		// autoing is cleared after each wait, so the timer restarts and runs the saw once the
		// cell is revealed.
		if (Application.isPlaying && CellScript.revealed == r)
		{
			StartCoroutine(EnemyTurn());
		}
		autoing = false;
	}

	public virtual void ChkDepStatus()
	{
		int style = rStyle;
		if (style == 0)
		{
			// The saw switches on only once. Its own cell needs state 1 or higher, and on a
			// four-cell saw the three dependent cells need state 0 or higher.
			if (CellScript.cellState >= 1 && (width != 4 || DepCell1.cellState >= 0 && DepCell2.cellState >= 0 && DepCell3.cellState >= 0) && !turnedon)
			{
				turnedon = true;
				sawGeo.transform.position = myCell.transform.position;
				sawGeo.SetActive(true);
				if (aGap)
				{
					sawgap.SetActive(true);
				}
			}
		}
	}

	public virtual IEnumerator EnemyTurn()
	{
		appliedHit = false;
		if (Hub.sim.playerCell.transform.position == sawGeo.transform.position)
		{
			HitPlayer();
		}
		if (turnedon && width == 4 && !reverse)
		{
			// Forward pass: stage 0 only shows the cut effect and advances, and stages 1 to 3 play
			// saw_p1 to saw_p3.
			int step = workStep;
			if (step == 0)
			{
				if (Hub.sim.playerCell.transform.position == sawGeo.transform.position)
				{
					HitPlayer();
				}
				workStep++;
				cutFX.SetActive(true);
			}
			else if (step == 1)
			{
				sawGeo.GetComponent<Animation>().Play("saw_p1");
				if (!auto)
				{
					cutSound.GetComponent<AudioSource>().Play();
				}
				cutFX.SetActive(true);
				if (Hub.sim.playerCell.transform.position == sawGeo.transform.position)
				{
					HitPlayer();
				}
				workStep++;
			}
			else if (step == 2)
			{
				sawGeo.GetComponent<Animation>().Play("saw_p2");
				if (!auto)
				{
					cutSound.GetComponent<AudioSource>().Play();
				}
				cutFX.SetActive(true);
				if (Hub.sim.playerCell.transform.position == sawGeo.transform.position)
				{
					HitPlayer();
				}
				workStep++;
			}
			else if (step == 3)
			{
				sawGeo.GetComponent<Animation>().Play("saw_p3");
				if (!auto)
				{
					cutSound.GetComponent<AudioSource>().Play();
				}
				if (Hub.sim.playerCell.transform.position == sawGeo.transform.position)
				{
					HitPlayer();
				}
				workStep++;
				// Setting reverse here means the reverse block below also runs in this same call,
				// with workStep 0: it checks for a hit, moves workStep to 1 and shows the effect.
				// So the next call plays saw_Rp3.
				reverse = true;
				workStep = 0;
				yield return new WaitForSeconds(0.2f);
				Vector3 localEulerAngles = sawGeo.transform.localEulerAngles;
				// After a 0.2 second pause, the saw model is turned to face back along the track.
				localEulerAngles.y = -180f;
				sawGeo.transform.localEulerAngles = localEulerAngles;
			}
			// The gap grows by 10.5 on z for each forward call until gapwidth reaches width. For
			// example, gapwidth 1 and width 4 give three more growths.
			if (gapwidth < width && aGap)
			{
				yield return new WaitForSeconds(0.25f);
				Vector3 localScale = sawgap.transform.localScale;
				localScale.z = localScale.z + 10.5f;
				sawgap.transform.localScale = localScale;
				gapwidth++;
			}
		}
		if (turnedon && width == 4 && reverse)
		{
			int step = workStep;
			if (step == 0)
			{
				if (Hub.sim.playerCell.transform.position == sawGeo.transform.position)
				{
					HitPlayer();
				}
				workStep++;
				cutFX.SetActive(true);
			}
			else if (step == 1)
			{
				sawGeo.GetComponent<Animation>().Play("saw_Rp3");
				if (!auto)
				{
					cutSound.GetComponent<AudioSource>().Play();
				}
				cutFX.SetActive(true);
				if (Hub.sim.playerCell.transform.position == sawGeo.transform.position)
				{
					HitPlayer();
				}
				workStep++;
			}
			else if (step == 2)
			{
				sawGeo.GetComponent<Animation>().Play("saw_Rp2");
				if (!auto)
				{
					cutSound.GetComponent<AudioSource>().Play();
				}
				cutFX.SetActive(true);
				if (Hub.sim.playerCell.transform.position == sawGeo.transform.position)
				{
					HitPlayer();
				}
				workStep++;
			}
			else if (step == 3)
			{
				sawGeo.GetComponent<Animation>().Play("saw_Rp1");
				if (!auto)
				{
					cutSound.GetComponent<AudioSource>().Play();
				}
				if (Hub.sim.playerCell.transform.position == sawGeo.transform.position)
				{
					HitPlayer();
				}
				workStep++;
				reverse = false;
				// Restarting at 1 makes the next forward call play saw_p1 straight away, skipping
				// the effect-only stage 0.
				workStep = 1;
				yield return new WaitForSeconds(0.2f);
				cutFX.SetActive(true);
				Vector3 localEulerAngles = sawGeo.transform.localEulerAngles;
				localEulerAngles.y = 0f;
				sawGeo.transform.localEulerAngles = localEulerAngles;
			}
		}
		// The cut effect is hidden 0.2 seconds after every call, even when the saw is off or not
		// four cells wide.
		yield return new WaitForSeconds(0.2f);
		cutFX.SetActive(false);
	}

	/// <summary>
	/// Spawns the hit effect at the player and subtracts the saw's health and energy costs once per
	/// EnemyTurn call, because appliedHit stays set until the next call.
	/// </summary>
	public virtual void HitPlayer()
	{
		if (!appliedHit)
		{
			appliedHit = true;
			UnityEngine.Object.Instantiate(Hub.sim.playerHit, Hub.sim.playerObject.transform.position, Hub.sim.playerObject.transform.rotation);
			Hub.sim.pHealth -= Hub.sim.sawHealthCost;
			Hub.sim.pEnergy -= Hub.sim.sawEnergyCost;
			Hub.sim.playerCont.GetComponent<AudioSource>().PlayOneShot(Hub.Lsounds.playerHit, 0.7f);
		}
	}

	public virtual IEnumerator HitSittingPlayer()
	{
		if (!appliedHit)
		{
			appliedHit = true;
			UnityEngine.Object.Instantiate(Hub.sim.playerHit, Hub.sim.playerObject.transform.position, Hub.sim.playerObject.transform.rotation);
			Hub.sim.pHealth -= Hub.sim.sawHealthCost;
			Hub.sim.pEnergy -= Hub.sim.sawEnergyCost;
			Hub.sim.playerCont.GetComponent<AudioSource>().PlayOneShot(Hub.Lsounds.playerHit, 0.7f);
			// Clearing appliedHit after the wait lets a player who stays on the saw be hit again.
			// This also clears the flag that EnemyTurn relies on.
			yield return new WaitForSeconds(0.35f);
			appliedHit = false;
		}
	}

	public virtual void Main()
	{
	}
}
