/*
 * Runs a grid enemy that holds its cell as a wall, walks one cell per enemy turn in the direction
 * it faces and attacks from the cell behind the player. Start parents it under the hub's ET
 * object, counts it in enemiesInPlay and attaches it to the cell named from its position.
 * EnemyTurn runs SeeTest, MoveMe and ChkInAttackSpace in that order. Each frame, Update recomputes
 * whether the player faces it from the adjoining cell, and in that case LateUpdate kills it on a
 * Space or Return press.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class zombie : MonoBehaviour
{
	public int cellX;
	public int cellZ;
	public GameObject myCell;
	public GridCell CurrentCell;
	public GameObject testCell;
	public GridCell TestCellScript;
	
	public string locName;
	public string findName;
	public int newxz;
	/// <summary>
	/// Counts the cells walked since the last TurnAround. On reaching exactly 1, the zombie picks a
	/// random new facing.
	/// </summary>
	public int stepsFromWall;
	public GameObject head;
	public GameObject body;
	public GameObject hitPlayerFX;
	public GameObject hitPlayerSound;
	public GameObject dieSound;
	
	public Vector3 rayPos;
	public RaycastHit testHit;
	public bool seeWall;
	public bool seePlayer;
	public int playerDir;
	public bool canAttack;
	public bool didAttack;
	/// <summary>
	/// Recomputed from false in every Update. It is true when the zombie sits on the cell the
	/// player is facing.
	/// </summary>
	public bool amVulnerable;
	public int timesMoved;
	public bool attackZone;

    [HideInInspector]
    public allscripts HubScripts;
    [HideInInspector]
    public GameObject AllScripts;

	public virtual void Awake ()
	{
        AllScripts = GameObject.Find("AllScripts");
        HubScripts = AllScripts.GetComponentInChildren<allscripts>();
	}
	
	public virtual void Start ()
	{
		transform.parent = HubScripts.ET.transform;
		// The zombie is counted before GetLoc and AttachToCell derive and claim its cell.
		HubScripts.sim.enemiesInPlay += 1;
		GetLoc();
		AttachToCell();
	}
	
	public virtual void testDir ()
	{
		// Rounding turns a yaw such as 89.99 into 90. Only the four right angles draw a ray, 0.8
		// units long as in SeeTest.
		int dir = Mathf.RoundToInt(transform.localEulerAngles.y);
		if (dir == 0)
		{
			Debug.DrawRay(rayPos, Vector3.forward * 0.8f, Color.green);
		}
		else if (dir == 90)
		{
			Debug.DrawRay(rayPos, Vector3.right * 0.8f, Color.green);
		}
		else if (dir == 180)
		{
			Debug.DrawRay(rayPos, Vector3.back * 0.8f, Color.green);
		}
		else if (dir == 270)
		{
			Debug.DrawRay(rayPos, Vector3.left * 0.8f, Color.green);
		}
	}
	
	public virtual void GetLoc ()
	{
		// The position is truncated to name the cell, so (4, 0, 2) gives 4x_y2.
		cellX = (int)transform.position.x;
		cellZ = (int)transform.position.z;
		locName = cellX + "x_y" + cellZ;
	}
	
	public virtual void Update ()
	{
		// The current cell is re-flagged as a wall and retagged every frame, and the per-frame
		// flags start from false.
		CurrentCell.isWall = true;
		myCell.tag = "wall";
		didAttack = false;
		canAttack = false;
		seeWall = false;
		seePlayer = false;
		amVulnerable = false;
		attackZone = false;
		// ChkVulnerable reads the sim's cells around the player, so it is skipped until the player
		// has a cell.
		if (HubScripts.sim.playerCell != null)
		{
			ChkVulnerable();
		}
		if (amVulnerable)
		{
			// While the zombie is vulnerable, the shared interact sound and smash icon are on, and
			// the overlay shows the interact material at local y -2.
			HubScripts.InterfaceHub.interactSound.SetActive(true);
			HubScripts.InterfaceHub.smashIcon.SetActive(true);
			CurrentCell.cellOverlayObj.GetComponent<Renderer>().material = HubScripts.cmats.interact;
			Vector3 temp = CurrentCell.cellOverlayObj.transform.localPosition;
			temp.y = -2;
			CurrentCell.cellOverlayObj.transform.localPosition = temp;
			CurrentCell.cellOverlayObj.GetComponent<Renderer>().enabled = true;
		}
		// The ray origin follows the head, so the next SeeTest casts from the current position.
		rayPos = head.transform.position;
	}
	
	public virtual void LateUpdate ()
	{
		// The press kills the zombie only if this frame's Update found it vulnerable. The cell is
		// freed and retagged as a plain cell, and the hit effect and death sound are spawned
		// before the object is destroyed.
		if ((Input.GetKeyDown(KeyCode.Space) && amVulnerable) || (Input.GetKeyDown(KeyCode.Return) && amVulnerable))
		{
			CurrentCell.isWall = false;
			myCell.tag = "cell";
			Instantiate(hitPlayerFX, transform.position, Quaternion.identity);
			Instantiate(dieSound, transform.position, transform.rotation);
			Destroy(gameObject);
		}
	}
	
	public virtual void AttachToCell ()
	{
		// When no cell has this name, CurrentCell keeps its previous value. A found cell with a
		// negative state is attached but not flagged as a wall.
		myCell = GameObject.Find(locName);
		if (myCell != null)
		{
			CurrentCell = myCell.GetComponentInChildren<GridCell>();
			if (CurrentCell.cellState >= 0)
			{
				CurrentCell.isWall = true;
				myCell.tag = "wall";
			}
		}
	}
	
	public virtual void EnemyTurn ()
	{
		bool trueValue = true;
		// SeeTest sets seeWall and seePlayer, which MoveMe reads to decide whether to step.
		// ChkInAttackSpace then tests the resulting position.
		SeeTest();
		MoveMe();
		ChkInAttackSpace();
		if (attackZone == trueValue && !amVulnerable)
		{
			// The material changes only for a cell state of 0 or above, but the overlay is lowered
			// and shown either way.
			if (CurrentCell.cellState >= 0)
			{
				CurrentCell.cellOverlayObj.GetComponent<Renderer>().material = HubScripts.cmats.state_0;
			}
			Vector3 temp = CurrentCell.cellOverlayObj.transform.localPosition;
			temp.y = -2;
			CurrentCell.cellOverlayObj.transform.localPosition = temp;
			CurrentCell.cellOverlayObj.GetComponent<Renderer>().enabled = true;
			StartCoroutine(AttackPlayer());
		}
		// Counts every turn, whether the zombie stepped or not.
		timesMoved += 1;
	}
	
	public virtual IEnumerator AttackPlayer ()
	{
		// didAttack blocks a second attack in the same frame, and Update clears it each frame.
		if (!didAttack)
		{
			// lockout is held for 0.2 s and released as the hit lands. The y scale stretches to
			// 1.2 and returns to 1 after 0.55 s.
			HubScripts.sim.lockout = true;
			didAttack = true;
			yield return new WaitForSeconds(0.2f);
			float temp1 = 1.2f;
			Vector3 temp = transform.localScale;
			temp.y = temp1;
			transform.localScale = temp;
			Instantiate(hitPlayerFX, HubScripts.sim.playerObject.transform.position, Quaternion.identity);
			Instantiate(hitPlayerSound, HubScripts.sim.playerObject.transform.position, transform.rotation);
			GetComponent<AudioSource>().Play();
			HubScripts.sim.lockout = false;
			yield return new WaitForSeconds(0.55f);
			int temp2 = 1;
			Vector3 temp3 = transform.localScale;
			temp3.y = temp2;
			transform.localScale = temp3;
		}
		CurrentCell.cellOverlayObj.GetComponent<Renderer>().enabled = true;
	}
	
	public virtual void MoveMe ()
	{
		// The zombie steps only when nothing was hit ahead and it is not vulnerable. The old cell
		// is freed first, and GetLoc and AttachToCell then claim the new one.
		if (!seeWall && !seePlayer && !amVulnerable)
		{
			CurrentCell.isWall = false;
			myCell.tag = "cell";
			// A yaw of 0 moves +z, 90 moves +x, 180 moves -z and 270 moves -x, one unit each. Any
			// other angle leaves the position unchanged but still plays the sound and re-attaches.
			int dir = Mathf.RoundToInt(transform.localEulerAngles.y);
			if (dir == 0)
			{
				float temp1 = transform.position.z + 1;
				Vector3 temp = transform.position;
				temp.z = temp1;
				transform.position = temp;
			}
			else if (dir == 90)
			{
				float temp2 = transform.position.x + 1;
				Vector3 temp3 = transform.position;
				temp3.x = temp2;
				transform.position = temp3;
			}
			else if (dir == 180)
			{
				float temp4 = transform.position.z - 1;
				Vector3 temp5 = transform.position;
				temp5.z = temp4;
				transform.position = temp5;
			}
			else if (dir == 270)
			{
				float temp6 = transform.position.x - 1;
				Vector3 temp7 = transform.position;
				temp7.x = temp6;
				transform.position = temp7;
			}
			GetComponent<AudioSource>().Play();
			GetLoc();
			AttachToCell();
			stepsFromWall += 1;
			// Only the first step after a turn-around picks a random facing. Later steps go
			// straight until the next wall.
			if (stepsFromWall == 1)
			{
				ThinkAboutTurn();
			}
		}
	}
	
	public virtual void ThinkAboutTurn ()
	{
		// Integer Random.Range excludes its upper bound, so tempDir is 1 to 4, mapped to yaw 0,
		// 90, 180 and 270.
		int tempDir = Random.Range(1, 5);
		int tempVal = tempDir;
		if (tempVal == 1)
		{
			int temp1 = 0;
			Vector3 temp = transform.localEulerAngles;
			temp.y = temp1;
			transform.localEulerAngles = temp;
		}
		else if (tempVal == 2)
		{
			int temp2 = 90;
			Vector3 temp3 = transform.localEulerAngles;
			temp3.y = temp2;
			transform.localEulerAngles = temp3;
		}
		else if (tempVal == 3)
		{
			int temp4 = 180;
			Vector3 temp5 = transform.localEulerAngles;
			temp5.y = temp4;
			transform.localEulerAngles = temp5;
		}
		else if (tempVal == 4)
		{
			int temp6 = 270;
			Vector3 temp7 = transform.localEulerAngles;
			temp7.y = temp6;
			transform.localEulerAngles = temp7;
		}
	}
	
	public virtual void TurnAround ()
	{
		// Because stepsFromWall is zeroed first, the test below depends on seeWall alone. A random
		// facing is picked and then reversed, so a pick of 90 ends at 270.
		stepsFromWall = 0;
		if (seeWall && stepsFromWall == 0)
		{
			ThinkAboutTurn();
		}
		int dir = Mathf.RoundToInt(transform.localEulerAngles.y);
		if (dir == 0)
		{
			int temp1 = 180;
			Vector3 temp = transform.localEulerAngles;
			temp.y = temp1;
			transform.localEulerAngles = temp;
		}
		else if (dir == 90)
		{
			int temp2 = 270;
			Vector3 temp3 = transform.localEulerAngles;
			temp3.y = temp2;
			transform.localEulerAngles = temp3;
		}
		else if (dir == 180)
		{
			int temp4 = 0;
			Vector3 temp5 = transform.localEulerAngles;
			temp5.y = temp4;
			transform.localEulerAngles = temp5;
		}
		else if (dir == 270)
		{
			int temp6 = 90;
			Vector3 temp7 = transform.localEulerAngles;
			temp7.y = temp6;
			transform.localEulerAngles = temp7;
		}
		GetComponent<AudioSource>().Play();
	}
	
	public virtual void ChkVulnerable ()
	{
		if (CurrentCell.cellState >= 0)
		{
			// The zombie is vulnerable when it stands on the cell the player faces: a yaw of 0
			// checks northCell, 90 eastCell, 180 southCell and 270 westCell.
			int playerDir = Mathf.RoundToInt(HubScripts.sim.playerCont.transform.localEulerAngles.y);
			if (playerDir == 0)
			{
				if (transform.position == HubScripts.sim.northCell.transform.position)
				{
					amVulnerable = true;
				}
			}
			else if (playerDir == 90)
			{
				if (transform.position == HubScripts.sim.eastCell.transform.position)
				{
					amVulnerable = true;
				}
			}
			else if (playerDir == 180)
			{
				if (transform.position == HubScripts.sim.southCell.transform.position)
				{
					amVulnerable = true;
				}
			}
			else if (playerDir == 270)
			{
				if (transform.position == HubScripts.sim.westCell.transform.position)
				{
					amVulnerable = true;
				}
			}
		}
	}
	
	public virtual void ChkInAttackSpace ()
	{
		// The zombie is in the attack zone when it stands on the cell behind the player. For
		// example, a player yaw of 0 with the zombie on southCell counts. Positions are compared
		// exactly.
		int playerDir = Mathf.RoundToInt(HubScripts.sim.playerCont.transform.localEulerAngles.y);
		if (playerDir == 0)
		{
			if (!amVulnerable && transform.position == HubScripts.sim.southCell.transform.position)
			{
				attackZone = true;
			}
		}
		else if (playerDir == 90)
		{
			if (!amVulnerable && transform.position == HubScripts.sim.westCell.transform.position)
			{
				attackZone = true;
			}
		}
		else if (playerDir == 180)
		{
			if (!amVulnerable && transform.position == HubScripts.sim.northCell.transform.position)
			{
				attackZone = true;
			}
		}
		else if (playerDir == 270)
		{
			if (!amVulnerable && transform.position == HubScripts.sim.eastCell.transform.position)
			{
				attackZone = true;
			}
		}
	}
	
	public virtual void SeeTest ()
	{
		int dir = Mathf.RoundToInt(transform.localEulerAngles.y);
		if (dir == 0)
		{
			// Casts 0.8 units along the facing. A yaw other than the four angles casts nothing and
			// leaves testHit from the previous cast.
			Physics.Raycast(rayPos, Vector3.forward, out testHit, 0.8f);
		}
		if (dir == 90)
		{
			Physics.Raycast(rayPos, Vector3.right, out testHit, 0.8f);
		}
		if (dir == 180)
		{
			Physics.Raycast(rayPos, Vector3.back, out testHit, 0.8f);
		}
		if (dir == 270)
		{
			Physics.Raycast(rayPos, Vector3.left, out testHit, 0.8f);
		}
		if (testHit.collider != null)
		{
			// The hit object's parent is what gets tested, against the player's cell and the wall
			// and cell tags. A wall hit turns the zombie around at once, so MoveMe then sees
			// seeWall and does not step this turn.
			if (testHit.transform.parent == HubScripts.sim.playerCell.transform)
			{
				seePlayer = true;
			}
			if (testHit.transform.parent != HubScripts.sim.playerCell.transform)
			{
				seePlayer = false;
			}
			if (testHit.transform.parent.tag == "wall")
			{
				seeWall = true;
				TurnAround();
			}
			if (testHit.transform.parent.tag == "cell")
			{
				seeWall = false;
			}
		}
	}
}
