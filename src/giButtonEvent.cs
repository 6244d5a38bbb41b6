/*
 * Keeps a reference to its own object and finds the allscripts hub by name in Awake, which also
 * runs in edit mode. Its click, drag and hover handlers are empty, so input changes nothing.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class giButtonEvent : MonoBehaviour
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
	
	public virtual void OnClick ()
	{
		
	}

	public virtual void OnDrag ()
	{
		
	}
	
	public virtual void OnHover ()
	{
		
	}
	
}
