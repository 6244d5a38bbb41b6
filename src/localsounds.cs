/*
 * Holds sound objects and clips and plays them on request through each object's AudioSource. Start
 * plays menu music only when no map is registered yet and the game is actually playing.
 */
using UnityEngine;
[System.Serializable]
[type:ExecuteInEditMode]
public class localsounds : MonoBehaviour {
	public GameObject menuMusic;
	public GameObject ambient;
	public GameObject gaspSndObj;
	public GameObject stepSndObj;
	public GameObject zoomClkSndObj;
	public GameObject startSndObj;
	public GameObject coinsSndObj;
	public GameObject crystalsSndObj;
	public AudioClip playerHit;
	public AudioClip playerKilled;
	public AudioClip playerFuneral;
	public AudioClip points;
	public GameObject winSound;
	[HideInInspector]public allscripts AS;
	[HideInInspector]public GameObject AllScripts;
	public virtual void  Awake (){
		AllScripts = GameObject.Find ("AllScripts");
		AS = AllScripts.GetComponentInChildren<allscripts> ();
	}
	public virtual void  Start (){
		bool play;
		play = true;
		// The local play is always true, so this reads: no current map and in play mode. That
		// keeps the music silent in edit mode, where ExecuteInEditMode also calls Start.
		if (AS.sim.map==null&&Application.isPlaying==play){
			menuMusic.GetComponent < AudioSource > ().Play ();
		}
	}
	public virtual void  Update (){
	}
	public virtual void  PlayStart (){
		startSndObj.  GetComponent < AudioSource > ().Play ();
	}
	public virtual void PlayGasp (){
		gaspSndObj.GetComponent < AudioSource > ().Play ();
	}
	public virtual void PlayStep (){
		stepSndObj.GetComponent < AudioSource > ().Play ();
	}
	public virtual void PlayWin (){
	}
	public virtual void PlayCoin (){
		coinsSndObj.GetComponent < AudioSource > ().Play ();
	}
	public virtual void PlayCrystal (){
		crystalsSndObj.GetComponent < AudioSource > ().Play ();
	}
	/// <summary>
	/// Skips Play while the click is still sounding, so rapid zoom steps don't restart it.
	/// </summary>
	public virtual void zoomClick (){
		if (!zoomClkSndObj.GetComponent < AudioSource > ().isPlaying){
			zoomClkSndObj.GetComponent < AudioSource > ().Play ();
		}
	}
}
