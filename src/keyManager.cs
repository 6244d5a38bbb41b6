/*
 * Tracks nine key-possession flags and a running key count, clearing them at Start. A debug path
 * grants keys from keyboard combinations and pushes the latest key number to the key UI handler,
 * reached through the shared allscripts hub found by name in Awake. With ExecuteInEditMode these
 * messages can also run outside play mode.
 */
using UnityEngine;
[System.Serializable]
[type:ExecuteInEditMode]
public class keyManager : MonoBehaviour {
	public bool hasKey1;
	public bool hasKey2;
	public bool hasKey3;
	public bool hasKey4;
	public bool hasKey5;
	public bool hasKey6;
	public bool hasKey7;
	public bool hasKey8;
	public bool hasKey9;

	/// <summary>
	/// Count of keys granted: NoKeys zeroes it and each debug grant adds one.
	/// </summary>
	public int hasNumb;

	public Material key1mat;
	public Material key2mat;
	public Material key3mat;
	public Material key4mat;
	public Material key5mat;
	public Material key6mat;
	public Material key7mat;
	public Material key8mat;
	public Material key9mat;

	public Material doorLockmat;

	[HideInInspector]public allscripts AS;
	[HideInInspector]public GameObject AllScripts;

	public virtual void Awake (){
		AllScripts = GameObject.Find ("AllScripts");
		AS = AllScripts.GetComponentInChildren<allscripts> ();
	}
	public virtual void  Start (){
		NoKeys();
	}
	public virtual void  Update (){
		DebugGiveKeys();
	}
	public virtual void  NoKeys (){
		hasNumb = 0;
		hasKey1=false;
		hasKey2=false;
		hasKey3=false;
		hasKey4=false;
		hasKey5=false;
		hasKey6=false;
		hasKey7=false;
		hasKey8=false;
		hasKey9=false;
	}
	/// <summary>
	/// Holding K and pressing a digit sets the matching flag, adds one to hasNumb and records that
	/// digit in keyNumb; for example K then 4 sets hasKey4 and keyNumb 4. The count grows on every
	/// such press, even when the flag was already true. K then 0 clears all flags and sets keyNumb
	/// to 0.
	/// </summary>
	public virtual void  DebugGiveKeys (){
		if(Input.GetKeyDown(KeyCode.Alpha1)&& Input.GetKey(KeyCode.K)){
			hasKey1=true;
			hasNumb++;
			AS.UiKeyHandler.keyNumb=1;
		}
		if(Input.GetKeyDown(KeyCode.Alpha2)&& Input.GetKey(KeyCode.K)){
			hasKey2=true;
			hasNumb++;
			AS.UiKeyHandler.keyNumb=2;
		}
		if(Input.GetKeyDown(KeyCode.Alpha3)&& Input.GetKey(KeyCode.K)){
			hasKey3=true;
			hasNumb++;
			AS.UiKeyHandler.keyNumb=3;
		}
		if(Input.GetKeyDown(KeyCode.Alpha4)&& Input.GetKey(KeyCode.K)){
			hasKey4=true;
			hasNumb++;
			AS.UiKeyHandler.keyNumb=4;
		}
		if(Input.GetKeyDown(KeyCode.Alpha5)&& Input.GetKey(KeyCode.K)){
			hasKey5=true;
			hasNumb++;
			AS.UiKeyHandler.keyNumb=5;
		}
		if(Input.GetKeyDown(KeyCode.Alpha6)&& Input.GetKey(KeyCode.K)){
			hasKey6=true;
			hasNumb++;
			AS.UiKeyHandler.keyNumb=6;
		}
		if(Input.GetKeyDown(KeyCode.Alpha7)&& Input.GetKey(KeyCode.K)){
			hasKey7=true;
			hasNumb++;
			AS.UiKeyHandler.keyNumb=7;
		}
		if(Input.GetKeyDown(KeyCode.Alpha8)&& Input.GetKey(KeyCode.K)){
			hasKey8=true;
			hasNumb++;
			AS.UiKeyHandler.keyNumb=8;
		}
		if(Input.GetKeyDown(KeyCode.Alpha9)&& Input.GetKey(KeyCode.K)){
			hasKey9=true;
			hasNumb++;
			AS.UiKeyHandler.keyNumb=9;
		}
		if(Input.GetKeyDown(KeyCode.Alpha0)&& Input.GetKey(KeyCode.K)){
			NoKeys();
			hasNumb = 0;
			AS.UiKeyHandler.keyNumb=0;
		}

		// Runs every frame, not only after a grant, so the key UI is refreshed continuously.
		AS.UiKeyHandler.ShowUIkey ();
	}
}
