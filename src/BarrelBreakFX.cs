/*
 * Removes its own object once the player reaches its spot. Awake finds the shared allscripts hub
 * by name so that Update can read the sim.
 */
using UnityEngine;

[System.Serializable]
public class BarrelBreakFX : MonoBehaviour
{

    [HideInInspector]
    public allscripts AS;
    [HideInInspector]
    public GameObject AllScripts;

	public virtual void Awake ()
	{
        AllScripts = GameObject.Find("AllScripts");
        AS = AllScripts.GetComponentInChildren<allscripts>();
	}
	
	public virtual void Start ()
	{
		
	}
	
	public virtual void Update ()
	{
		// Both the player's cell and the player object are tested, on x and z only, so either one
		// arriving here destroys the effect.
		if (AS.sim.playerCell.position.x == transform.position.x)
		{
			if (AS.sim.playerCell.position.z == transform.position.z)
			{
				Destroy(gameObject);
			}
		}
		if (AS.sim.playerObject.transform.position.x == transform.position.x)
		{
			if (AS.sim.playerObject.transform.position.z == transform.position.z)
			{
				Destroy(gameObject);
			}
		}
	}
}
