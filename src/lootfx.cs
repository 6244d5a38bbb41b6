/*
 * A MonoBehaviour whose Start and Update are empty, so it adds no behavior.
 */
using UnityEngine;
[System.Serializable]
public class lootfx : MonoBehaviour {
	public virtual void  Start (){
	}
	public virtual void  Update (){
	}
}
