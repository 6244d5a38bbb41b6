/*
 * Holds the materials and textures used to draw cells, plus a reveal flag that makes GridCell show
 * debug materials instead. In play, X toggles reveal.
 */
using UnityEngine;


[System.Serializable]
[ExecuteInEditMode]
public class cellmaterials : MonoBehaviour
{
	public bool reveal;

	public Material cellDebug;

	public Material wallDebug;

	public Material state_X2;

	public Material state_X1;

	public Material state_0X;

	public Material state_0;

	public Material state_1;

	public Material state_2;

	public Material interact;

	public Texture2D exit;

	public Texture2D nook;

	public Texture2D hole;

	public bool debug;

	public virtual void Start()
	{
		if (Application.isPlaying)
		{
			reveal = false;
		}
	}

	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.X))
		{
			bool current = reveal;
			if (current)
			{
				reveal = false;
			}
			else if (!(current))
			{
				reveal = true;
			}
		}
		if (!(Application.isPlaying) && debug)
		{
			reveal = false;
		}
		// Runs after the debug check, so outside play mode reveal is true at the end of every
		// frame.
		if (!(Application.isPlaying))
		{
			reveal = true;
		}
	}

	public virtual void Main()
	{
	}
}
