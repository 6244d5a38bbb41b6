/*
 * Picks which loot prefab to spawn from an integer code. ParseLoot maps getLootType to one of the
 * assigned prefab fields and stores the result in lootToSpawn.
 */
using UnityEngine;
[System.Serializable]
public class lootManager : MonoBehaviour {
	/// <summary>
	/// Recognized codes are 0 to 3 and 1001 to 1009; set this before calling ParseLoot.
	/// </summary>
	public int getLootType;
	public GameObject lootToSpawn;
	public GameObject L0;
	public GameObject L0fx;
	public GameObject L1;
	public GameObject L1fx;
	public GameObject L2;
	public GameObject L2fx;
	public GameObject L3;
	public GameObject L3fx;
	public GameObject keyLoot;
	public GameObject L1001;
	public GameObject L1002;
	public GameObject L1003;
	public GameObject L1004;
	public GameObject L1005;
	public GameObject L1006;
	public GameObject L1007;
	public GameObject L1008;
	public GameObject L1009;
	public float cueLootVal;
	public float cueElootVal;
	public float cueHlootVal;
	public float cueClootVal;
	public GameObject goldFX;
	public GameObject crystFX;
	[HideInInspector]public allscripts AS;
	[HideInInspector]public GameObject AllScripts;
	public virtual void  Awake (){
		AllScripts = GameObject.Find ("AllScripts");
		AS = AllScripts.GetComponentInChildren<allscripts> ();
	}
	public virtual void  Start (){
	}
	public virtual void  Update (){
	}
	/// <summary>
	/// Each check is independent, and at most one can match; for example getLootType 1004 selects
	/// L1004. Any other code, such as 4 or 1010, matches nothing and leaves lootToSpawn at its
	/// previous value, which may be null.
	/// </summary>
	public virtual void  ParseLoot (){
		if (getLootType == 0) {
			lootToSpawn = L0;
		}
		if (getLootType == 1) {
			lootToSpawn = L1;
		}
		if (getLootType == 2) {
			lootToSpawn = L2;
		}
		if (getLootType == 3) {
			lootToSpawn = L3;
		}
		if (getLootType == 1001) {
			lootToSpawn = L1001;
		}
		if (getLootType == 1002) {
			lootToSpawn = L1002;
		}
		if (getLootType == 1003) {
			lootToSpawn = L1003;
		}
		if (getLootType == 1004) {
			lootToSpawn = L1004;
		}
		if (getLootType == 1005) {
			lootToSpawn = L1005;
		}
		if (getLootType == 1006) {
			lootToSpawn = L1006;
		}
		if (getLootType == 1007) {
			lootToSpawn = L1007;
		}
		if (getLootType == 1008) {
			lootToSpawn = L1008;
		}
		if (getLootType == 1009) {
			lootToSpawn = L1009;
		}
	}
}
