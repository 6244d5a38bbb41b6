/*
 * Turns a placed object into a named grid cell. Awake finds the "AllScripts" object and its
 * allscripts component, which GetMyVarTex needs for textures. Start then rounds the position to
 * grid coordinates, picks a type from myVar, and renames the GameObject.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]

public class cellvar : MonoBehaviour
{
	//grid vars
	[HideInInspector]
	public string GridXText;
	[HideInInspector]
	public string GridZText;
	[HideInInspector]
	public float GridX;
	[HideInInspector]
	public float GridZ;
	//type var
	public string typeName;
	public int myVar;
    [HideInInspector]
    public allscripts Scripts;
    [HideInInspector]
    public GameObject AllScripts;


   public void Awake()
    {
        AllScripts = GameObject.Find("AllScripts");

        Scripts = AllScripts.GetComponentInChildren<allscripts>();
    }

	// Use this for initialization
	public void Start ()
	{
        
        // Rounding snaps the cell to whole grid units, so x = 3.6 becomes 4.
        GridX = Mathf.Round (this.transform.position.x);
		GridZ = Mathf.Round (this.transform.position.z);

		GridXText = GridX.ToString ();
		GridZText = GridZ.ToString ();

		GetMyVarTex ();

		// For example, myVar 0 at (3, 5) gives "Nook - 3x_y5". Any myVar outside -2 to 1 keeps the
		// existing typeName.
		this.gameObject.name = typeName + " - " + GridXText + "x_y" + GridZText;
        print("cellVar");

    }

    public void GetMyVarTex()
    {
        switch (myVar)
        {
            case -2:                                                                    // Exit
                typeName = "Exit";
                // Changing sharedMaterial changes the texture on every renderer that uses this
                // material, not only on this cell.
                this.GetComponent<Renderer>().sharedMaterial.mainTexture = Scripts.cmats.exit;
                break;

            case -1:                                                                    // Start
                typeName = "Start";
                // The Start case keeps the current texture.
                break;

            case 0:                                                                     // Nook
                typeName = "Nook";
                this.GetComponent<Renderer>().sharedMaterial.mainTexture = Scripts.cmats.nook;
                break;

            case 1:                                                                   // Hole
                typeName = "Hole";
                this.GetComponent<Renderer>().sharedMaterial.mainTexture = Scripts.cmats.hole;
                break;
        }
    }

    // Update is called once per frame
    public void Update ()
	{
	}




}
