/*
 * Drives one level from load to finish. The Start coroutine activates the cell grid, waits half a
 * second, then InitMap registers this level's containers with the shared hub and simulation,
 * places the player and camera at the start cell, and shows the intro. ReadyMap hides the intro
 * and switches the simulation on. PrepRestart and PrepLevelQuit tear the level down, and Win and
 * FailObj show end panels on timed sequences.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
[type:ExecuteInEditMode]
public class map : MonoBehaviour {
	public string mapName;
	public GameObject startBlock;
	public bool startRevealed;
	public GameObject startCell;
	public int startDir;
	public GameObject cellMatrix;
	public GameObject cellCont;
	public GameObject wallCont;
	public GameObject maskCont;
	public GameObject enemyCont;
	public GameObject canvas;
	public GameObject objPanel;
	public GameObject introPanel;
	public GameObject failPanel;
	public GameObject failObjPanel;
	public GameObject winPanel;
	public GameObject winButtons;
	public GameObject energyBonusText;
	public int star1val;
	public int star2val;
	public int star3val;
	public UnityEngine.UI.Text wscore;
	[HideInInspector]public allscripts AS;
	[HideInInspector]public GameObject AllScripts;
	public virtual void  Awake (){
		failPanel.SetActive (false);
		introPanel.SetActive (false);
		objPanel.SetActive (false);
		// For example mapName cave gives map_cave; mapName on its own is reused by PrepRestart as
		// the level to reload.
		gameObject.name = ("map_" + mapName);
		AllScripts = GameObject.Find ("AllScripts");
		// AS is set only when an object named AllScripts exists; later methods use it without this
		// check.
		if (AllScripts != null) {
			AS = AllScripts.GetComponentInChildren<allscripts> ();
			AS.InterfaceHub.GameHUD.SetActive (false);
			AS.ET = enemyCont;
		}
	}
	public virtual IEnumerator  Start (){
		cellMatrix.SetActive (true);
		// By the end of the wait the grid is active, and the Awake and Start calls of objects in
		// the loaded scene have run before InitMap wires the hub.
		yield return new WaitForSeconds (0.5f);
		InitMap ();
	}
	public virtual void  InitMap (){
		AS.sim.map = gameObject;
		AS.sim.MapS = GetComponentInChildren<map> ();
		AS.ET = enemyCont;
		AS.MountPoint = maskCont;
		AS.CT = cellCont;
		AS.WT = wallCont;
		AS.CCM = AS.MountPoint.GetComponentInChildren<combineChildMeshes> ();
		AS.sim.resetting = false;
		if (startCell != null) {
			if (!startRevealed) {
				startBlock.transform.position = startCell.transform.position;
			}
			AS.sim.playerObject.transform.position = startCell.transform.position;
			// Only x and z are copied, so the camera keeps its height while centring over the
			// player.
			Vector3 camPos = AS.CamScriptObj.transform.position;
			camPos.x = AS.sim.playerObject.transform.position.x;
			camPos.z = AS.sim.playerObject.transform.position.z;
			AS.CamScriptObj.transform.position = camPos;
		}
		AS.sim.charDir = startDir;
		if (!AS.sim.skipRevealing) {
			AS.sim.touchedCell = startCell.transform;
		}
		InitRot ();
		AS.InterfaceHub.Loading.SetActive (false);
		// The simulation stays off until ReadyMap turns it back on.
		AS.sim.simReady = false;
		introPanel.SetActive (true);
		objPanel.SetActive (true);
		AS.Lsounds.menuMusic.GetComponent < AudioSource > ().Stop ();
		AS.Lsounds.ambient.SetActive (true);
		AS.Lsounds.ambient.GetComponent < AudioSource > ().mute = false;
	}
	/// <summary>
	/// Maps startDir to a yaw for the player container: 1 gives 0, 2 gives 90, 3 gives 180 and 4
	/// gives 270 degrees. Any other value leaves the current rotation as it is. Both InitMap and
	/// ReadyMap call this.
	/// </summary>
	public virtual void  InitRot (){
		Vector3 rot;
		if (startDir == 1) {
			rot = AS.sim.playerCont.transform.localEulerAngles;
			rot.y = 0;
			AS.sim.playerCont.transform.localEulerAngles = rot;
		}
		if (startDir == 2) {
			rot = AS.sim.playerCont.transform.localEulerAngles;
			rot.y = 90;
			AS.sim.playerCont.transform.localEulerAngles = rot;
		}
		if (startDir == 3) {
			rot = AS.sim.playerCont.transform.localEulerAngles;
			rot.y = 180;
			AS.sim.playerCont.transform.localEulerAngles = rot;
		}
		if (startDir == 4) {
			rot = AS.sim.playerCont.transform.localEulerAngles;
			rot.y = 270;
			AS.sim.playerCont.transform.localEulerAngles = rot;
		}
	}
	public virtual void  ReadyMap (){
		introPanel.SetActive (false);
		objPanel.SetActive (false);
		AS.InterfaceHub.lstars.SetActive (false);
		AS.sim.charCont.SetActive (true);
		InitRot ();
		AS.InterfaceHub.GameHUD.SetActive (true);
		// Drops the start block to y of -10, out from under the start cell, once play begins.
		Vector3 blockPos = startBlock.transform.position;
		blockPos.y = -10;
		startBlock.transform.position = blockPos;
		AS.sim.starttime = Time.timeSinceLevelLoad;
		// With skipRevealing, the start cell becomes both the touched cell and the player cell
		// directly. Otherwise the tapped-cell routines act on the touchedCell that InitMap
		// assigned.
		if (AS.sim.skipRevealing) {
			AS.sim.touchedCell = startCell.transform;
			AS.sim.playerCell = AS.sim.touchedCell;
			AS.sim.PCScript = AS.sim.playerCell.GetComponentInChildren<GridCell> ();
			AS.sim.GetLocalCells ();
		}
		if (!AS.sim.skipRevealing) {
			AS.sim.GetTappedCellInfo ();
			AS.sim.GetandSetTappedState ();
			AS.sim.OkDoComb ();
		}
		AS.sim.simReady = true;
		AS.Lsounds.PlayStart ();
		AS.InterfaceHub.interactSound.GetComponent < AudioSource > ().mute = false;
		AS.InterfaceHub.GameHUD.SetActive (true);
		AS.InterfaceHub.compassPlane.SetActive (true);
		AS.Lsounds.ambient.GetComponent < AudioSource > ().mute = false;
		if (startRevealed || AS.sim.skipRevealing) {
			Instantiate (AS.InterfaceHub.spawnFX, startCell.transform.position, transform.rotation);
		}
		// Moves the stars display under this map's canvas; PrepRestart and PrepLevelQuit move it
		// back to the hub canvas.
		AS.InterfaceHub.lstars.transform.SetParent (canvas.transform,false);
		AS.sim.mapinit = true;
		print (mapName + " is init");
	}

	public virtual void  ResetTuts (){
	}
	/// <summary>
	/// levelToLoad must be set from mapName before RestartLevel starts, and that coroutine runs on
	/// this component.
	/// </summary>
	public virtual void  PrepRestart (){
		AS.sim.resetting = true;
		AS.InterfaceHub.lstars.transform.SetParent (AS.InterfaceHub.canvas.transform,false);
		AS.InterfaceHub.lstars.SetActive (false);
		BroadcastMessage ("ResetScenario");
		AS.InterfaceHub.torchIcon.SetActive (false);
		winPanel.SetActive (false);
		failPanel.SetActive (false);
		failObjPanel.SetActive (false);
		Destroy (enemyCont);
		AS.Lsounds.ambient.SetActive (false);
		AS.InterfaceHub.levelToLoad = mapName;
		StartCoroutine (AS.InterfaceHub.RestartLevel ());
	}
	public virtual void  PrepLevelQuit (){
		AS.InterfaceHub.torchIcon.SetActive (false);
		winPanel.SetActive (false);
		failObjPanel.SetActive (false);
		AS.InterfaceHub.lstars.transform.SetParent (AS.InterfaceHub.canvas.transform,false);
		AS.InterfaceHub.lstars.SetActive (false);
		AS.InterfaceHub.PrepLevelQuit ();
	}
	public virtual void  Update (){
	}
	/// <summary>
	/// Runs about 3.25 seconds. The sound plays after 0.25 s, the panel with hidden buttons after
	/// another 1 s, the bonus after 0.5 s more, and the buttons after a final 1.5 s. For example,
	/// 120 points with pEnergy 40 shows 120, then 160.
	/// </summary>
	public virtual IEnumerator  Win (){
		yield return new WaitForSeconds (0.25f);
		Instantiate (AS.Lsounds.winSound, transform.position, transform.rotation);
		yield return new WaitForSeconds (1);
		winPanel.SetActive (true);
		winButtons.SetActive (false);
		// The label is looked up by the object name ScoreValue, which GameObject.Find locates only
		// while it is active, so it must be active once winPanel is shown.
		wscore = GameObject.Find ("ScoreValue").GetComponent (typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text;
		wscore.text = AS.sim.points.ToString ();
		float bval;
		// Bonus is the energy left on its 0 to 100 scale; for example 75 energy adds 75 points.
		bval = AS.sim.pEnergy;
		yield return new WaitForSeconds (0.5f);
		AS.InterfaceHub.GotPointsFX ();
		energyBonusText.SetActive (true);
		AS.sim.points += bval;
		wscore = GameObject.Find ("ScoreValue").GetComponent (typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text;
		wscore.text = AS.sim.points.ToString ();
		// Star rating, high score and saving all run after the bonus is added, so they use the
		// final points.
		BroadcastMessage ("SenStarsRule");
		BroadcastMessage ("ScenHS");
		AS.InterfaceHub.lstars.SetActive (true);
		AS.SaveGameData ();
		yield return new WaitForSeconds (1.5f);
		winButtons.SetActive (true);
		energyBonusText.SetActive (false);
	}
	/// <summary>
	/// Waits 1.25 seconds in two steps before showing the objective-failure panel.
	/// </summary>
	public virtual IEnumerator  FailObj (){
		yield return new WaitForSeconds (0.25f);
		yield return new WaitForSeconds (1);
		failObjPanel.SetActive (true);
	}
}
