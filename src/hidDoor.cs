/*
 * Plays a door animation when the player moves between this object's position and a Destination
 * object. Awake finds the shared script hub and turns the y rotation into dir. Start names and
 * finds the grid cell under this object, and Update watches the player's position against both
 * points.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class hidDoor : MonoBehaviour
{
	[HideInInspector]
	public allscripts  AS;  
	[HideInInspector] 
	public GameObject AllScripts;	
	public int cellX;
	public int cellZ;
	public GameObject door;
	public bool dset;
	public bool iset;
	public bool fromIn;
	public GameObject Destination;
	public int dir;
	public GameObject myCell;
	public GridCell CellState;
	public string locName;
	public string findName;
	public int newxz;

	void Awake (){  
		AllScripts = GameObject.Find("AllScripts");
		if(AllScripts != null)AS = AllScripts.GetComponentInChildren<allscripts>();

		// eulerAngles.y is rounded to a whole degree, so 89.6 gives 90 and dir 2, while 359.6
		// gives 360, which %360 turns into dir 1. Angles that match no check leave dir at its
		// serialized value.
		if(Mathf.RoundToInt(transform.rotation.eulerAngles.y)%360==0)dir=1;
		if(Mathf.RoundToInt(transform.rotation.eulerAngles.y)==90)dir=2;
		if(Mathf.RoundToInt(transform.rotation.eulerAngles.y)==180)dir=3;
		if(Mathf.RoundToInt(transform.rotation.eulerAngles.y)==-90)dir=4;
		if(Mathf.RoundToInt(transform.rotation.eulerAngles.y)==270)dir=4;
		if(Mathf.RoundToInt(transform.rotation.eulerAngles.y)==-180)dir=3;

	}

	void Start ()
	{	
		
		// GetLoc must run first, because AttachToCell looks up the cell by locName.
		GetLoc();
		AttachToCell();

	}

	public virtual void GetLoc ()
	{
		// The int cast truncates toward zero, so a position of (-0.5, 0, 2.9) yields "0x_y2".
		cellX = (int)transform.position.x;
		cellZ = (int)transform.position.z;
		locName = cellX+"x_y"+cellZ;
	}

	public virtual void AttachToCell ()
	{
		
		myCell= GameObject.Find(locName);
		if(myCell!=null)
		{
			CellState=myCell.GetComponentInChildren<GridCell>();
		}
	}

	void Update ()
    {
		// dset arms on reaching Destination and fires on arriving at the door cell; iset does the
		// reverse, so each crossing plays the animation once. Without the hub there is no player.
		if(AS==null)return;
		// Unity's Vector3 == tests near-equality, so these checks fire only when the player stands
		// on those exact positions.
		if(AS.sim.playerObject.transform.position==Destination.transform.position && dset==false)dset=true;
		if(AS.sim.playerObject.transform.position==transform.position && dset==true)
		{
			door.GetComponent<Animation>().Play();
			dset=false;
		}
		if(AS.sim.playerObject.transform.position==transform.position && iset==false)iset=true;
		if(AS.sim.playerObject.transform.position==Destination.transform.position && iset==true)
		{
			door.GetComponent<Animation>().Play();
			iset=false;
		}
	}



}
