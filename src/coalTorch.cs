using UnityEngine;
using System.Collections;

[System.Serializable]
[ExecuteInEditMode()]
public class coalTorch : MonoBehaviour
{
	public int cellX;
	public int cellZ;
	public bool alwaysLit;
	public bool revealed;
	public bool engaged;
	public bool isLit;
	public bool burnFuel;
	public float fuel;
	public float coalReq;
	public bool nuffPcoal;
	public bool Ndepend;//these are used to determine if player is adjacent to this object
	public bool Edepend;
	public bool Sdepend;
	public bool Wdepend;
	[HideInInspector]
	public allscripts  AS;  
	[HideInInspector] 
	public GameObject myCell;
	[HideInInspector] 
	public GameObject AllScripts;
	public GridCell TorchCell;
	public int type;  
	public bool optimizeCulling;
	public bool useUpdateLoop;
	public float optimizeDistance;
	public float dist2Player;
	public GameObject unlitGeo;
	public GameObject litGeo;
	public GameObject myLight;
	public GameObject mount;
	public GameObject lightSound;
	public GameObject burnSound;
	public GameObject propContainer;
	public bool workInEditor;
	public bool rename;
	public string locName;
	public string locNamed;
	public string originalName;
	public GameObject Ndep;
	public GridCell NorthCell;
	public GameObject Edep;
	public GridCell EastCell;
	public GameObject Sdep;
	public GridCell SouthCell;
	public GameObject Wdep;
	public GridCell WestCell;
	public string findName;
	public int newxz;
	public bool addedMe;
	public bool gaveP;
		
	

	void Awake (){  
		AllScripts = GameObject.Find("AllScripts");
		if(AllScripts != null)AS = AllScripts.GetComponentInChildren<allscripts>();
		lightSound.SetActive(false);
		burnSound.SetActive(false);
	}
	void Start ()
	{	

		// Cell coordinates come from truncating world position, so the torch must sit inside its
		// cell's integer square; e.g. x 3.9 gives cellX 3.
		cellX = (int)transform.position.x;
		cellZ = (int)transform.position.z;

		// Cell objects are found by name "XxYZ" in the form "3x_y5"; renaming a cell breaks the
		// lookup.
		locName = cellX+"x_y"+cellZ;

		AttachToCell();


		if(alwaysLit==false)mount.SetActive(false);

		if(alwaysLit==true)
		{
			isLit = true;
			litGeo.SetActive(true);
			unlitGeo.SetActive(false);
			burnSound.SetActive(true);
			mount.SetActive(true);
		}
	
	}

	public virtual void AttachToCell ()
	{
		
		myCell = GameObject.Find(locName);
		if(myCell!=null)
		{
			TorchCell = myCell.GetComponentInChildren<GridCell>();
			// Only set when the cell object exists at Start; a missing cell leaves TorchCell null
			// and later calls that use it will throw.
			TorchCell.haveTorch=true;
			GetDependants();//excapsulate because if I include it in additocell, and if the target cell is ever deactivated, this object will not conect to ds's via attach or with target cell object
		}
	}
	public virtual void GetDependants ()
	{// this object's switch must be present for the whole time when scene starts.
		// Each enabled direction requires a cell named for the neighbour coordinate to exist at
		// Start, or GetComponentInChildren is called on null.
		if(Ndepend==true)
		{
			newxz=cellZ+1;
			findName=cellX+"x_y"+newxz;
			Ndep=GameObject.Find (findName);
			NorthCell= Ndep.GetComponentInChildren<GridCell>();
		}
		if(Edepend==true)
		{
			newxz=cellX+1;
			findName=newxz+"x_y"+cellZ;
			Edep=GameObject.Find (findName);
			EastCell= Edep.GetComponentInChildren<GridCell>();
		}
		if(Sdepend==true)
		{
			newxz=cellZ-1;
			findName=cellX+"x_y"+newxz;
			Sdep=GameObject.Find (findName);
			SouthCell= Sdep.GetComponentInChildren<GridCell>();
		}
		if(Wdepend==true)
		{
			newxz=cellX-1;
			findName=newxz+"x_y"+cellZ;
			Wdep=GameObject.Find (findName);
			WestCell= Wdep.GetComponentInChildren<GridCell>();
		}
	}

	void Update ()
	{
			if(Application.isPlaying)
			{
				// Runs every frame, including before reveal, so shadow quality follows distance at
				// all times.
				GetDistance();
				if(revealed==false)ChkReveal();
				if(revealed==true)
				{
					ChkEngaged();
					mount.SetActive(true);
				}
				if(engaged==true)ChkPcoal();
					// Overlay and input are only handled once the sim reports ready, so a key
					// press during setup spends no coal.
					if(nuffPcoal==true && engaged==true&&isLit==false && AS.sim.simReady)
					{
						TorchCell.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.interact;
					if(AS.sim.skipRevealing)
					{
						// Overlay is lifted to y -1.7 only in skip-revealing mode, where
						// ChkEngaged hides it each frame.
						float newY=-1.7f;
						Vector3 ChearObj =	TorchCell.cellOverlayObj.transform.localPosition;
						ChearObj.y = newY;
						TorchCell.cellOverlayObj.transform.localPosition = ChearObj;
						TorchCell.cellOverlayObj.GetComponent<Renderer>().enabled=true;
					}
			
					if(Input.GetKeyDown(KeyCode.Space)||Input.GetKeyDown(KeyCode.Return))
				{
					// Coal is taken before LightUp runs; LightUp does nothing unless fuel is
					// positive, so a coalReq of zero spends nothing and lights nothing.
					AS.sim.pCoal=AS.sim.pCoal-coalReq;
					fuel = coalReq;
					StartCoroutine( LightUp());
				}
					
					}//no torch has logic to take flame off of cell if player is in hallway without having plit it.

			}

	}

	void LateUpdate ()
    {
		// In the editor the mount stays visible so the torch can be placed; in play it is hidden
		// until revealed.
		if(!Application.isPlaying)mount.SetActive(true);
		//this prevents the state icon from being shown over the next state bc the toch is just engaged, not revealed. This check is needed for any cell objects with cellstate logic that comes to play after it is revealed
		if(Application.isPlaying && AS.InterfaceHub.interactSound.activeInHierarchy==true && isLit==false && AS.sim.mapinit)TorchCell.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.interact;
	}



	public virtual void ChkReveal ()
	{
		// Reveal needs both this cell and at least one enabled neighbour in state 1 or 2; revealed
		// is never cleared here.
		if(myCell!=null && (TorchCell.cellState==1 || TorchCell.cellState==2))
		{
		
			if(Ndepend==true && (NorthCell.cellState==1 || NorthCell.cellState==2))
			{
				mount.SetActive(true);
				revealed=true;
			}
			if(Edepend==true && (EastCell.cellState==1 || EastCell.cellState==2))
			{
				mount.SetActive(true);
				revealed=true;
			}
			if(Sdepend==true && (SouthCell.cellState==1 || SouthCell.cellState==2))
			{
				mount.SetActive(true);
				revealed=true;
			}
			if(Wdepend==true && (WestCell.cellState==1 || WestCell.cellState==2))
			{
				mount.SetActive(true);
				revealed=true;
			}
		}
	}
	public virtual void ChkEngaged ()
	{
		// Reset every frame so engagement holds only while the player stands on a dependant cell
		// facing the torch.
		engaged=false;
		if(AS.sim.skipRevealing)TorchCell.cellOverlayObj.GetComponent<Renderer>().enabled=false;
		// Facing codes pair with sides: north cell needs charDir 3, east 4, south 1, west 2.
		if(Ndepend==true&&AS.sim.playerObject.transform.position==Ndep.transform.position && AS.sim.charDir ==3)
			engaged=true;
		if(Edepend==true&&AS.sim.playerObject.transform.position==Edep.transform.position && AS.sim.charDir ==4)
			engaged=true;
		if(Sdepend==true&&AS.sim.playerObject.transform.position==Sdep.transform.position && AS.sim.charDir ==1)
			engaged=true;
		if(Wdepend==true&&AS.sim.playerObject.transform.position==Wdep.transform.position && AS.sim.charDir ==2)                             
			engaged=true;
		
	}

	public virtual void ChkPcoal ()
	{
		nuffPcoal=false;
		// Already-lit torches never offer interaction, so coal cannot be spent twice through this
		// check.
		if(AS.sim.pCoal>=coalReq&& isLit==false)
		{
			nuffPcoal=true;
			TorchCell.cellOverlayObj.GetComponent<Renderer>().material = AS.cmats.interact;
			AS.InterfaceHub.flameIcon.SetActive(true);
			AS.InterfaceHub.interactSound.SetActive(true);
		}
	}

	public virtual void FlipLight ()
	{
		bool isLitCondition=isLit;
		// Lit state starts the light-up routine; unlit turns geometry off.
		switch(isLitCondition)
		{
		case true:
			StartCoroutine(LightUp());
			break;
		case false:
			TurnOff();
			break;
		}
	}

	public virtual void GetDistance ()//this is a subroutine to optimize the lighting on this object. light engine is too slow building shadowmaps for self-light warcraft lamps in project.
	{
		dist2Player = Vector3.Distance(AS.sim.playerObject.transform.position, transform.position);
		
		// Hard shadows only within Lopt of the player; farther torches render without shadows.
		if(dist2Player<AS.sim.Lopt)myLight.GetComponent<Light>().shadows = LightShadows.Hard;
		else myLight.GetComponent<Light>().shadows = LightShadows.None;
	}
	public virtual IEnumerator LightUp ()
	{	

		// isLit is set before the wait so a second press within the 0.3 s delay cannot award
		// points twice.
		if(fuel>0  && isLit==false)
		{
			isLit = true;
			litGeo.SetActive(true);
			unlitGeo.SetActive(false);
			lightSound.SetActive(true);
			burnSound.SetActive(true);
			// Points, torch count and energy are granted after a 0.3 s delay.
			yield return new WaitForSeconds(0.3f);
			AS.InterfaceHub.GotPointsFX();
			AS.sim.points+=AS.sim.torchVal;
			AS.sim.torchesLit+=1;
			AS.sim.pEnergy+=AS.sim.torchEbonus;
		
		}
	}
	
	public virtual void TurnOff ()
	{
		litGeo.SetActive(false);
		unlitGeo.SetActive(true);
		lightSound.SetActive(false);
		burnSound.SetActive(false);
	}



}
