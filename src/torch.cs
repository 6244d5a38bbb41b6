using UnityEngine;

[ExecuteInEditMode]
public class torch : MonoBehaviour{


	//optimization
	public int cellX;
	public int cellZ;
	public bool isLit;
	public bool alwaysLit; //for props that will always be on from game start
	public float fuel;
	public bool hasLit; //has this torch been lit?
	public bool Ndepend;
	public bool Edepend;
	public bool Sdepend;
	public bool Wdepend;
	public bool optimizeCulling;
	public bool useUpdateLoop;
	public float optimizeDistance;
	public float dist2Player;

	public GameObject myCell;
	public GridCell TCS; //this cell's GridCell instance
	/// <summary>
	/// Codes match GridCell.cellState; only states 1 and 2 let a torch light in TempRule.
	/// </summary>
	public int type;//0 floor 1-wall 2-door 3-exit 4-stopper
	public GameObject unlitGeo;
	public GameObject litGeo;
	public GameObject myLight;
	public GameObject mount;
	public GameObject lightSound;//sound to play when lit
	public GameObject burnSound; //fire sound when lit
	public GameObject propContainer; //container to hold prop meshs so we can control shadows

	//naming
	public bool workInEditor;//runs the work loops in editor
	public bool rename;
	/// <summary>
	/// Cell objects must be named "{x}x_y{z}", for example "3x_y5", or GameObject.Find returns
	/// null.
	/// </summary>
	public string locName;//the actual name that will be found
	public string locNamed;//the Name will be generated
	public string originalName;//the assigned name by designer	

   //dependants
    public GameObject Ndep;
    public GridCell Nds;//TCS equiv for function
	public GameObject Edep;
	public GridCell Eds;//TCS equiv for function
	public GameObject Sdep;
	public GridCell Sds;//TCS equiv for function
	public GameObject Wdep;
	public GridCell Wds;//TCS equiv for function
    public string findName;
    public int newxz;

	public bool addedMe;
	public bool gaveP;

	[HideInInspector]
	public allscripts AS;
	[HideInInspector]
	public GameObject AllScripts;

	/// <summary>
	/// Sounds are switched off in Awake so nothing plays before Start decides the lit state.
	/// </summary>
	public virtual void  Awake (){
	AllScripts = GameObject.Find("AllScripts");
	AS = AllScripts.GetComponentInChildren<allscripts>();
	lightSound.SetActive(false);
	burnSound.SetActive(false);
	}
	
	public virtual void  Start (){
		// Always-lit torches skip cell lookup entirely, so they have no TCS and never run
		// TempRule.
		if(!alwaysLit){
			lightSound.SetActive(false);
			burnSound.SetActive(false);
			cellX = (int)transform.position.x;
			cellZ = (int)transform.position.z;
			locName = cellX.ToString()+"x_y"+cellZ.ToString();
			AttachToCell();
			if(rename){
				NameMe();
			}
			if(myCell != null){
				isLit = TCS.lightOn;
				GetDependants();
			}
			
			mount.SetActive(false);
		}
		if(alwaysLit){
			litGeo.SetActive(true);
			unlitGeo.SetActive(false);
			burnSound.SetActive(true);
			mount.SetActive(true);
		}
	}
	
	/// <summary>
	/// Each enabled direction expects a named cell one step away; if that cell is missing Find
	/// returns null and the GetComponentInChildren call throws.
	/// </summary>
	public virtual void  GetDependants (){
		if(Ndepend){
			newxz = cellZ+1;
			findName = cellX.ToString()+"x_y"+newxz.ToString();
			Ndep = GameObject.Find(findName);
			Nds = Ndep.GetComponentInChildren<GridCell>();
		}
		
		if(Edepend){
			newxz = cellX+1;
			findName = newxz.ToString()+"x_y"+cellZ.ToString();
			Edep = GameObject.Find(findName);
			Eds = Edep.GetComponentInChildren<GridCell>() ;
		}
		
		if(Sdepend){
			newxz = cellZ-1;
			findName = cellX.ToString()+"x_y"+newxz.ToString();
			Sdep = GameObject.Find(findName);
			Sds = Sdep.GetComponentInChildren<GridCell>();
		}
		
		if(Wdepend){
			newxz = cellX-1;
			findName = newxz.ToString()+"x_y"+cellZ.ToString();
			Wdep = GameObject.Find(findName);
			Wds = Wdep.GetComponentInChildren<GridCell>();
			
		}
		
		
	}
	
	
	public virtual void  NameMe (){
		locNamed = originalName+" "+cellX.ToString()+"x_y"+cellZ.ToString();
		gameObject.name = locNamed;
	}
	
	/// <summary>
	/// Registers this torch on its grid cell and copies the current lit state into it.
	/// </summary>
	public virtual void  AttachToCell (){
		myCell = GameObject.Find(locName);
		if(myCell != null){
			TCS = myCell.GetComponentInChildren<GridCell>();
			TCS.lightObj = gameObject;
			TCS.hasLight = true;
			TCS.lightOn = isLit;
			GetDependants();
		}		
	}
	
	public virtual void  Update (){
		
		if(Application.isPlaying){
			if(!addedMe){
				addedMe = true;
			}
		}
		
		
		if(Application.isPlaying){
			GetDistance();
		}
		
		// In the editor, workInEditor previews lit state and the dependency rule without entering
		// play mode.
		if(workInEditor && !Application.isPlaying){
			FlipLight();
			Work ();
		}
		

		if(useUpdateLoop && Application.isPlaying){
			Work();
		}
		
	}

	public virtual void  Work (){
		TempRule();
	}
	
	/// <summary>
	/// The torch lights when its own cell is floor or door and any enabled neighbour is floor or
	/// door.
	/// </summary>
	public virtual void  TempRule (){
		bool iswitch = true;

		if(myCell != null){
			if(TCS.cellState == 1 || TCS.cellState == 2){ //can only enhance floor 1, or door 2 cells

				if( Ndepend == iswitch &&Nds.cellState == 1 ||   Ndepend == iswitch &&Nds.cellState == 2){
				TCS.lightOn = true;
				LightUp();
				TCS.hasLit = true;
				Nds.hasLit = true;
				}
				if(Edepend == iswitch && Eds.cellState == 1 ||   Edepend == iswitch && Eds.cellState == 2){
				TCS.lightOn = true;
				LightUp();
				TCS.hasLit = true;
				Eds.hasLit = true;
				}
				if(Sdepend == iswitch && Sds.cellState == 1 ||   Sdepend == iswitch && Sds.cellState == 2){
				TCS.lightOn = true;
				LightUp ();
				TCS.hasLit = true;
				Sds.hasLit = true;
				}
				if(Wdepend == iswitch && Wds.cellState == 1 ||   Wdepend == iswitch && Wds.cellState == 2){
				TCS.lightOn = true;
				LightUp();
				TCS.hasLit = true;
				Wds.hasLit = true;
				}
			}
		}
	}
	
	
	public virtual void  FlipLight (){
		bool iswitch = true;
		if(isLit == iswitch){
		LightUp();
		} 
		else if(!isLit){
		TurnOff ();
		}
	}
	
	/// <summary>
	/// Shadows are costly, so only torches closer to the player than Lopt cast hard shadows.
	/// </summary>
	public virtual void  GetDistance (){
		dist2Player = Vector3.Distance(AS.sim.playerObject.transform.position, transform.position);

		if(dist2Player < AS.sim.Lopt){
		myLight.GetComponent<Light>().shadows = LightShadows.Hard;
		}
		else{
		myLight.GetComponent<Light>().shadows = LightShadows.None;
		}
	}
	
	/// <summary>
	/// Nothing lights without fuel, but the mount is shown either way. Points are granted once per
	/// torch in play, guarded by gaveP, and not by the editor preview.
	/// </summary>
	public virtual void  LightUp (){
		if(fuel > 0){
			litGeo.SetActive(true);
			unlitGeo.SetActive(false);
			lightSound.SetActive(true);
			burnSound.SetActive(true);
			if(!gaveP && Application.isPlaying){
				AS.sim.points += AS.sim.torchVal;
				gaveP = true;
			}
		}
		mount.SetActive(true);
	}
	
	public virtual void  TurnOff (){
		litGeo.SetActive(false);
		unlitGeo.SetActive(true);
		lightSound.SetActive(false);
		burnSound.SetActive(false);
	}
}
