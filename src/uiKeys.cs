/*
 * Shows key icons in a row of nine UI slots. Start hides all nine icons and clears the selection.
 * A caller sets keyNumb to choose an icon, then calls ShowUIkey, which passes it to DetermineSlot;
 * that places it under the slot numbered by AS.KeyHandler.hasNumb, snaps it to the slot's origin
 * and shows it. keyNumb must be set, and hasNumb must hold the wanted slot, before ShowUIkey is
 * called.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class uiKeys : MonoBehaviour
{
	public int keyNumb;

	public GameObject keyToShow;

	public GameObject slot1;

	public GameObject slot2;

	public GameObject slot3;

	public GameObject slot4;

	public GameObject slot5;

	public GameObject slot6;

	public GameObject slot7;

	public GameObject slot8;

	public GameObject slot9;

	public GameObject key1;

	public GameObject key2;

	public GameObject key3;

	public GameObject key4;

	public GameObject key5;

	public GameObject key6;

	public GameObject key7;

	public GameObject key8;

	public GameObject key9;

	[HideInInspector]
	public allscripts AS;

	[HideInInspector]
	public GameObject AllScripts;

	public virtual void Awake()
	{
		// AS supplies KeyHandler, which DetermineSlot reads, so this lookup must happen before any
		// key is shown.
		AllScripts = GameObject.Find("AllScripts");
		AS = AllScripts.GetComponentInChildren<allscripts>();
	}

	public virtual void Start()
	{
		HideAllKeys();
	}

	public virtual void HideAllKeys()
	{
		// Icons are only deactivated; each stays parented under whichever slot it was last placed
		// in.
		keyNumb = 0;
		keyToShow = null;
		key1.SetActive(false);
		key2.SetActive(false);
		key3.SetActive(false);
		key4.SetActive(false);
		key5.SetActive(false);
		key6.SetActive(false);
		key7.SetActive(false);
		key8.SetActive(false);
		key9.SetActive(false);
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// keyNumb 4 picks key4. A value outside 1 to 9 leaves keyToShow as it was and shows nothing.
	/// </summary>
	public virtual void ShowUIkey()
	{
		switch (keyNumb)
		{
			case 1:
				keyToShow = key1;
				DetermineSlot();
				break;
			case 2:
				keyToShow = key2;
				DetermineSlot();
				break;
			case 3:
				keyToShow = key3;
				DetermineSlot();
				break;
			case 4:
				keyToShow = key4;
				DetermineSlot();
				break;
			case 5:
				keyToShow = key5;
				DetermineSlot();
				break;
			case 6:
				keyToShow = key6;
				DetermineSlot();
				break;
			case 7:
				keyToShow = key7;
				DetermineSlot();
				break;
			case 8:
				keyToShow = key8;
				DetermineSlot();
				break;
			case 9:
				keyToShow = key9;
				DetermineSlot();
				break;
		}
	}

	/// <summary>
	/// hasNumb 3 moves the icon under slot3. Setting the parent keeps the world position, so
	/// localPosition is zeroed to sit the icon on the slot's origin. A hasNumb outside 1 to 9
	/// leaves the icon where it was and hidden.
	/// </summary>
	public virtual void DetermineSlot()
	{
		switch (AS.KeyHandler.hasNumb)
		{
			case 1:
				keyToShow.transform.parent = slot1.transform;
				keyToShow.transform.localPosition = new Vector3(0, 0, 0);
				keyToShow.SetActive(true);
				break;
			case 2:
				keyToShow.transform.parent = slot2.transform;
				keyToShow.transform.localPosition = new Vector3(0, 0, 0);
				keyToShow.SetActive(true);
				break;
			case 3:
				keyToShow.transform.parent = slot3.transform;
				keyToShow.transform.localPosition = new Vector3(0, 0, 0);
				keyToShow.SetActive(true);
				break;
			case 4:
				keyToShow.transform.parent = slot4.transform;
				keyToShow.transform.localPosition = new Vector3(0, 0, 0);
				keyToShow.SetActive(true);
				break;
			case 5:
				keyToShow.transform.parent = slot5.transform;
				keyToShow.transform.localPosition = new Vector3(0, 0, 0);
				keyToShow.SetActive(true);
				break;
			case 6:
				keyToShow.transform.parent = slot6.transform;
				keyToShow.transform.localPosition = new Vector3(0, 0, 0);
				keyToShow.SetActive(true);
				break;
			case 7:
				keyToShow.transform.parent = slot7.transform;
				keyToShow.transform.localPosition = new Vector3(0, 0, 0);
				keyToShow.SetActive(true);
				break;
			case 8:
				keyToShow.transform.parent = slot8.transform;
				keyToShow.transform.localPosition = new Vector3(0, 0, 0);
				keyToShow.SetActive(true);
				break;
			case 9:
				keyToShow.transform.parent = slot9.transform;
				keyToShow.transform.localPosition = new Vector3(0, 0, 0);
				keyToShow.SetActive(true);
				break;
		}
	}
}
