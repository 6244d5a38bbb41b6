/*
 * Moves the camera rig and picks which camera object is active. While moving, weight grows by
 * speed times frame time and the rig is lerped from startPosition to the target; GridCell reads
 * the moving flag before it changes cell states. Each frame it also applies the top or perspective
 * setup and reads the T, O and P keys. In the editor it keeps the rig over the map's start cell.
 */
using UnityEngine;


[System.Serializable]
[ExecuteInEditMode]
public class cameraControl : MonoBehaviour
{
	public cameraControl()
	{
	}

	public bool topCam;

	public float p_YAngle;

	public float p_XAngle;

	public float p_ZOffset;

	public float t_YAngle;

	public float t_XAngle;

	public float t_ZOffset;

	public float speed;

	public bool moving;

	public float weight;

	public GameObject nonDOFcamera;

	public GameObject cameraObj;

	public GameObject pivot;

	public GameObject target;

	public GameObject poofTarget;

	public Vector3 startPosition;

	[HideInInspector]
	public allscripts AllScriptsHub;

	[HideInInspector]
	public GameObject AllScripts;

	public virtual void Awake()
	{
		AllScripts = GameObject.Find("AllScripts");
		AllScriptsHub = AllScripts.GetComponentInChildren<allscripts>();
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (!Application.isPlaying)
		{
			if (AllScriptsHub.sim.map != null) 
			{
				GameObject mapObject = GameObject.FindWithTag("map");
				map mapScript = mapObject.GetComponentInChildren<map>();
				float startX = mapScript.startCell.transform.position.x;
				Vector3 positionX = transform.position;
				positionX.x = startX;
				transform.position = positionX;
				float startZ = mapScript.startCell.transform.position.z;
				Vector3 positionZ = transform.position;
				positionZ.z = startZ;
				transform.position = positionZ;
			}
		}
		// Vector3.Lerp clamps weight at 1, so the rig lands exactly on the target. This check
		// comes before the lerp, so motion ends and weight resets on the next frame. Example:
		// speed 2 at 60 frames a second adds about 0.033 per frame and arrives after about 30
		// frames.
		if (transform.position == target.transform.position)
		{
			moving = false;
			weight = 0;
		}
		// startPosition is not set in this class, so the lerp starts from whatever value it holds
		// when moving is turned on.
		if (moving && Application.isPlaying)
		{
			weight += Time.deltaTime * speed;
			transform.position = Vector3.Lerp(startPosition, target.transform.position, weight);
		}
		if (Input.GetKeyDown(KeyCode.T))
		{
			ToggleCameras();
		}
		// Applied every frame, so the chosen layout is re-enforced even if something else changes
		// the yaw or the active camera.
		if (topCam)
		{
			TopCam();
		}
		if (!(topCam))
		{
			PerspCam();
		}
		if (Input.GetKeyDown(KeyCode.O))
		{
			SetOrtho();
		}
		if (Input.GetKeyDown(KeyCode.P))
		{
			SetPersp();
		}
		// While player health is 0 the pivot turns 10 degrees a second until resetting is set.
		if (AllScriptsHub.sim.pHealth == 0 && !(AllScriptsHub.sim.resetting))
		{
			pivot.transform.Rotate(0, Time.deltaTime * 10, 0);
		}
	}

	public virtual void SetOrtho()
	{
		GameObject mainCamera = GameObject.FindWithTag("MainCamera");
		mainCamera.GetComponent<Camera>().orthographic = true;
	}

	public virtual void SetPersp()
	{
		GameObject mainCamera = GameObject.FindWithTag("MainCamera");
		mainCamera.GetComponent<Camera>().orthographic = false;
	}

	public virtual void ToggleCameras()
	{
		bool current = topCam;
		if (current)
		{
			topCam = false;
		}
		else if (!(current))
		{
			topCam = true;
		}
	}

	public virtual void TopCam()
	{
		Vector3 angles = transform.localEulerAngles;
		angles.y = 0;
		transform.localEulerAngles = angles;
		cameraObj.SetActive(false);
		nonDOFcamera.SetActive(true);
	}

	public virtual void PerspCam()
	{
		float yAngle = p_YAngle;
		Vector3 angles = transform.localEulerAngles;
		angles.y = yAngle;
		transform.localEulerAngles = angles;
		cameraObj.SetActive(true);
		nonDOFcamera.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
