/*
 * Provides an empty placeholder component, a component that keeps its object across scene loads,
 * and the allscripts hub. The hub resolves each manager component from its assigned GameObject in
 * Awake, so GridCell, cameraControl and others reach them through one reference. In play mode,
 * Start loads scores and unlock flags from PlayerPrefs into the map manager, then refreshes the UI
 * and lock state. SaveGameData and ResetGameData write them back.
 */
using UnityEngine;


[System.Serializable]
public class PlaceholderBehaviour : MonoBehaviour
{
	public virtual void Main()
	{
	}
}

[System.Serializable]
public class DontDestroy : MonoBehaviour
{
	public virtual void Awake()
	{
		Object.DontDestroyOnLoad(transform.gameObject);
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}

[System.Serializable]
[ExecuteInEditMode]
public class allscripts : MonoBehaviour
{
	public allscripts()
	{
	}

	public GameObject mapManObject;

	public mapManager MapMan;

	public GameObject SimScriptObj;

	public simulation sim;

	public GameObject UIManager;

	public interfaceManager InterfaceHub;

	public GameObject CamScriptObj;

	public cameraControl camD;

	public GameObject cam;

	public GameObject CellMatObj;

	public cellmaterials cmats;

	public GameObject SoundsObj;

	public localsounds Lsounds;

	public GameObject lootManagerObject;

	public lootManager LootHandler;

	public map MapS;

	public GameObject keyManObject;

	public keyManager KeyHandler;

	public GameObject uiKeyObject;

	public uiKeys UiKeyHandler;

	public GameObject ET;

	public combineChildMeshes CCM;

	public combineChildMeshes BCM;

	public combineChildMeshes CHCM;

	public combineChildMeshes WCM;

	public GameObject theComb;

	public GameObject barrelComb;

	public GameObject chestsComb;

	public GameObject woodComb;

	public GameObject CT;

	public GameObject WT;

	public GameObject MountPoint;

	public GameObject barrelTT;

	public GameObject chestTT;

	public GameObject mapchests;

	public GameObject woodTT;

	/// <summary>
	/// Each lookup needs its GameObject field assigned in the inspector. Other scripts read these
	/// references from Start or Update, which run after all Awake calls for objects present at
	/// scene load.
	/// </summary>
	public virtual void Awake()
	{
		sim = SimScriptObj.GetComponentInChildren<simulation>();
		MapMan = mapManObject.GetComponentInChildren<mapManager>();
		InterfaceHub = UIManager.GetComponentInChildren<interfaceManager>();
		camD = CamScriptObj.GetComponentInChildren<cameraControl>();
		cmats = CellMatObj.GetComponentInChildren<cellmaterials>();
		Lsounds = SoundsObj.GetComponentInChildren<localsounds>();
		LootHandler = lootManagerObject.GetComponentInChildren<lootManager>();
		KeyHandler = keyManObject.GetComponentInChildren<keyManager>();
		UiKeyHandler = uiKeyObject.GetComponentInChildren<uiKeys>();
	}

	public virtual void Start()
	{
		if (Application.isPlaying)
		{
			LoadGameData();
			InterfaceHub.UpdateUI();
			MapMan.ManageLocked();
		}
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Missing float keys read as 0, so a first run gives zero scores. A map is unlocked only when
	/// its stored flag is 1; otherwise its Locked field keeps the value it already had.
	/// </summary>
	public virtual void LoadGameData()
	{
		print ("loading saved game data");
		MapMan.mScores = PlayerPrefs.GetFloat("ScoreTotal");
		MapMan.m1HS = PlayerPrefs.GetFloat("m1score");
		MapMan.m2HS = PlayerPrefs.GetFloat("m2score");
		MapMan.m3HS = PlayerPrefs.GetFloat("m3score");
		MapMan.m4HS = PlayerPrefs.GetFloat("m4score");
		MapMan.m5HS = PlayerPrefs.GetFloat("m5score");
		MapMan.m6HS = PlayerPrefs.GetFloat("m6score");
		MapMan.m7HS = PlayerPrefs.GetFloat("m7score");
		MapMan.m8HS = PlayerPrefs.GetFloat("m8score");
		if (PlayerPrefs.GetInt("m1lock") == 1)
		{
			MapMan.m1Locked = false;
		}
		if (PlayerPrefs.GetInt("m2lock") == 1)
		{
			MapMan.m2Locked = false;
		}
		if (PlayerPrefs.GetInt("m3lock") == 1)
		{
			MapMan.m3Locked = false;
		}
		if (PlayerPrefs.GetInt("m4lock") == 1)
		{
			MapMan.m4Locked = false;
		}
		if (PlayerPrefs.GetInt("m5lock") == 1)
		{
			MapMan.m5Locked = false;
		}
		if (PlayerPrefs.GetInt("m6lock") == 1)
		{
			MapMan.m6Locked = false;
		}
		if (PlayerPrefs.GetInt("m7lock") == 1)
		{
			MapMan.m7Locked = false;
		}
		if (PlayerPrefs.GetInt("m8lock") == 1)
		{
			MapMan.m8Locked = false;
		}
	}

	/// <summary>
	/// Scores are always written, but lock flags are written only as 1 for unlocked maps; nothing
	/// here stores a 0.
	/// </summary>
	public virtual void SaveGameData()
	{
		print ("saveGD");
		PlayerPrefs.SetFloat("ScoreTotal", MapMan.mScores);
		PlayerPrefs.SetFloat("m1score", MapMan.m1HS);
		PlayerPrefs.SetFloat("m2score", MapMan.m2HS);
		PlayerPrefs.SetFloat("m3score", MapMan.m3HS);
		PlayerPrefs.SetFloat("m4score", MapMan.m4HS);
		PlayerPrefs.SetFloat("m5score", MapMan.m5HS);
		PlayerPrefs.SetFloat("m6score", MapMan.m6HS);
		PlayerPrefs.SetFloat("m7score", MapMan.m7HS);
		PlayerPrefs.SetFloat("m8score", MapMan.m8HS);
		if (!MapMan.m1Locked)
		{
			PlayerPrefs.SetInt("m1lock", 1);
		}
		if (!MapMan.m2Locked)
		{
			PlayerPrefs.SetInt("m2lock", 1);
		}
		if (!MapMan.m3Locked)
		{
			PlayerPrefs.SetInt("m3lock", 1);
		}
		if (!MapMan.m4Locked)
		{
			PlayerPrefs.SetInt("m4lock", 1);
		}
		if (!MapMan.m5Locked)
		{
			PlayerPrefs.SetInt("m5lock", 1);
		}
		if (!MapMan.m6Locked)
		{
			PlayerPrefs.SetInt("m6lock", 1);
		}
		if (!MapMan.m7Locked)
		{
			PlayerPrefs.SetInt("m7lock", 1);
		}
		if (!MapMan.m8Locked)
		{
			PlayerPrefs.SetInt("m8lock", 1);
		}
	}

	/// <summary>
	/// Fields and stored flags are set to the reset values first, then SaveGameData writes them,
	/// setting m1lock to 1 again. ManageLocked and ManageStars then redraw from the zeroed data.
	/// ManageLocked also runs once before the scores are zeroed.
	/// </summary>
	public virtual void ResetGameData()
	{
		print ("resetGD");
		MapMan.m1Locked = false;
		MapMan.m2Locked = true;
		MapMan.m3Locked = true;
		MapMan.m4Locked = true;
		MapMan.m5Locked = true;
		MapMan.m6Locked = true;
		MapMan.m7Locked = true;
		MapMan.m8Locked = true;
		MapMan.m2Label.SetActive(false);
		MapMan.m3Label.SetActive(false);
		MapMan.m4Label.SetActive(false);
		MapMan.m5Label.SetActive(false);
		MapMan.m6Label.SetActive(false);
		MapMan.m7Label.SetActive(false);
		MapMan.m8Label.SetActive(false);
		InterfaceHub.M2BS.enabled = false;
		InterfaceHub.M3BS.enabled = false;
		InterfaceHub.M4BS.enabled = false;
		InterfaceHub.M5BS.enabled = false;
		InterfaceHub.M6BS.enabled = false;
		InterfaceHub.M7BS.enabled = false;
		InterfaceHub.M8BS.enabled = false;
		MapMan.ManageLocked();
		MapMan.mScores = 0;
		MapMan.m1HS = 0;
		MapMan.m2HS = 0;
		MapMan.m3HS = 0;
		MapMan.m4HS = 0;
		MapMan.m5HS = 0;
		MapMan.m6HS = 0;
		MapMan.m7HS = 0;
		MapMan.m8HS = 0;
		// These explicit zeros are needed because SaveGameData never writes a 0 lock flag.
		PlayerPrefs.SetInt("m1lock", 1);
		PlayerPrefs.SetInt("m2lock", 0);
		PlayerPrefs.SetInt("m3lock", 0);
		PlayerPrefs.SetInt("m4lock", 0);
		PlayerPrefs.SetInt("m5lock", 0);
		PlayerPrefs.SetInt("m6lock", 0);
		PlayerPrefs.SetInt("m7lock", 0);
		PlayerPrefs.SetInt("m8lock", 0);
		SaveGameData();
		MapMan.ManageLocked();
		MapMan.ManageStars();
	}

	public virtual void Main()
	{
	}
}
