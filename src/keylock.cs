/*
 * Stores a lock's key number, unlock sound and unlocked flag; Awake fetches the shared allscripts
 * component.
 */
using UnityEngine;

[System.Serializable]
public class keylock : MonoBehaviour
{
	public int keyType;

	public GameObject unlockSound;

	public bool unlocked;

	[HideInInspector]
	public allscripts Scripts;

	[HideInInspector]
	public GameObject AllScripts;

	public virtual void Awake()
	{
		AllScripts = GameObject.Find("AllScripts");
		Scripts = AllScripts.GetComponentInChildren<allscripts>();
	}
}
