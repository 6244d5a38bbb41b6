/*
 * Plays the zoom click sound while the slider is dragged, using the allscripts hub found by name
 * in Awake. The other handlers do nothing.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class giZoomSlider : MonoBehaviour
{
	public GameObject myObject;
	public Boo.Lang.ICallable myFunction;

    [HideInInspector]
    public allscripts AS;
    [HideInInspector]
    public GameObject AllScripts;

	public virtual void Awake ()
	{
		AllScripts = GameObject.Find("AllScripts");
        AS = AllScripts.GetComponentInChildren<allscripts>(); 
		myObject = transform.gameObject;
	}
		
	public virtual void Start ()
	{
		
	}
	
	public virtual void OnPress ()
	{
		
	}

	public virtual void OnDrag ()
	{
        // A new click starts only when the previous one has finished, so repeated drag events do
        // not restart the sound on every call.
        if (!AS.Lsounds.zoomClkSndObj.GetComponent<AudioSource>().isPlaying)
        {
            AS.Lsounds.zoomClick();
        }
	}
	
	public virtual void OnHover ()
	{
		
	}
	
}
