/*
 * Grants a numbered key to the player and then destroys the pickup object. With autoTake on, Start
 * grants it after a short delay. Otherwise Update starts ChkGrabKey every frame in play mode, and
 * the key is taken once the player's cell shares this object's x and z. Granting sets the matching
 * flag on the shared KeyHandler, raises its count, shows the key in the UI, plays the sound object
 * and adds keyVal to the score. Awake must run first so that Scripts is set.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class KeyPickup : MonoBehaviour
{
	/// <summary>
	/// Picks one of the nine hasKey flags. A value outside 1 to 9 matches no case, so only the
	/// sound, the points and the destroy happen.
	/// </summary>
	public int keyType;

	/// <summary>
	/// When true, Start grants the key on its own and Update never runs the position check.
	/// </summary>
	public bool autoTake;

	public GameObject takeKeySound;

	/// <summary>
	/// Set once a grab begins, so the coroutines Update keeps starting do nothing after that.
	/// </summary>
	public bool taken;

	[HideInInspector]
	public allscripts Scripts;

	[HideInInspector]
	public GameObject AllScripts;

	public virtual void Awake()
	{
		// Needs a scene object named exactly AllScripts; the component is then searched on it and
		// its children.
		AllScripts = GameObject.Find("AllScripts");
		Scripts = AllScripts.GetComponentInChildren<allscripts>();
	}

	/// <summary>
	/// Returning IEnumerator makes Unity run Start as a coroutine, which lets it wait before
	/// granting.
	/// </summary>
	public virtual IEnumerator Start()
	{
		if (autoTake)
		{
			yield return new WaitForSeconds(0.6f);
			takeKeySound.SetActive(true);
			// Points are added before the switch, so they are awarded even if the key was already
			// held.
			Scripts.sim.points = Scripts.sim.points + Scripts.sim.keyVal;
			// Example: keyType 3 with hasKey3 false sets hasKey3, raises hasNumb by one, sets
			// keyNumb to 3 and shows that key.
			switch (keyType)
			{
			case 1:
				// Guard: a key that is already held is not counted or shown a second time.
				if (!Scripts.KeyHandler.hasKey1)
				{
					Scripts.KeyHandler.hasKey1 = true;
					Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
					Scripts.UiKeyHandler.keyNumb = 1;
					Scripts.UiKeyHandler.ShowUIkey();
				}
				break;
			case 2:
				if (!Scripts.KeyHandler.hasKey2)
				{
					Scripts.KeyHandler.hasKey2 = true;
					Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
					Scripts.UiKeyHandler.keyNumb = 2;
					Scripts.UiKeyHandler.ShowUIkey();
				}
				break;
			case 3:
				if (!Scripts.KeyHandler.hasKey3)
				{
					Scripts.KeyHandler.hasKey3 = true;
					Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
					Scripts.UiKeyHandler.keyNumb = 3;
					Scripts.UiKeyHandler.ShowUIkey();
				}
				break;
			case 4:
				if (!Scripts.KeyHandler.hasKey4)
				{
					Scripts.KeyHandler.hasKey4 = true;
					Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
					Scripts.UiKeyHandler.keyNumb = 4;
					Scripts.UiKeyHandler.ShowUIkey();
				}
				break;
			case 5:
				if (!Scripts.KeyHandler.hasKey5)
				{
					Scripts.KeyHandler.hasKey5 = true;
					Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
					Scripts.UiKeyHandler.keyNumb = 5;
					Scripts.UiKeyHandler.ShowUIkey();
				}
				break;
			case 6:
				if (!Scripts.KeyHandler.hasKey6)
				{
					Scripts.KeyHandler.hasKey6 = true;
					Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
					Scripts.UiKeyHandler.keyNumb = 6;
					Scripts.UiKeyHandler.ShowUIkey();
				}
				break;
			case 7:
				if (!Scripts.KeyHandler.hasKey7)
				{
					Scripts.KeyHandler.hasKey7 = true;
					Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
					Scripts.UiKeyHandler.keyNumb = 7;
					Scripts.UiKeyHandler.ShowUIkey();
				}
				break;
			case 8:
				if (!Scripts.KeyHandler.hasKey8)
				{
					Scripts.KeyHandler.hasKey8 = true;
					Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
					Scripts.UiKeyHandler.keyNumb = 8;
					Scripts.UiKeyHandler.ShowUIkey();
				}
				break;
			case 9:
				if (!Scripts.KeyHandler.hasKey9)
				{
					Scripts.KeyHandler.hasKey9 = true;
					Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
					Scripts.UiKeyHandler.keyNumb = 9;
					Scripts.UiKeyHandler.ShowUIkey();
				}
				break;
			}
			yield return new WaitForSeconds(0.26f);
			// Removing the object ends this pickup, so the grant happens once per object.
			Object.Destroy(gameObject);
		}
	}

	public virtual void Update()
	{
		// ExecuteInEditMode makes Update run in the editor too; this check limits pickups to play
		// mode.
		if (Application.isPlaying && !autoTake)
		{
			// A new coroutine starts on every frame that passes this check.
			StartCoroutine(ChkGrabKey());
		}
	}

	public virtual IEnumerator ChkGrabKey()
	{
		// Uses exact float equality on x and z and ignores y, so the pickup must sit on the same
		// grid coordinates as the player cell.
		if (Scripts.sim.playerCell.position.x == transform.position.x && !taken)
		{
			if (Scripts.sim.playerCell.position.z == transform.position.z && !taken)
			{
				// Set before the 0.27 s wait, so checks started on later frames during that wait
				// stop at the taken test.
				taken = true;
				switch (keyType)
				{
				case 1:
					if (!Scripts.KeyHandler.hasKey1)
					{
						Scripts.KeyHandler.hasKey1 = true;
						Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
						Scripts.UiKeyHandler.keyNumb = 1;
						Scripts.UiKeyHandler.ShowUIkey();
					}
					break;
				case 2:
					if (!Scripts.KeyHandler.hasKey2)
					{
						Scripts.KeyHandler.hasKey2 = true;
						Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
						Scripts.UiKeyHandler.keyNumb = 2;
						Scripts.UiKeyHandler.ShowUIkey();
					}
					break;
				case 3:
					if (!Scripts.KeyHandler.hasKey3)
					{
						Scripts.KeyHandler.hasKey3 = true;
						Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
						Scripts.UiKeyHandler.keyNumb = 3;
						Scripts.UiKeyHandler.ShowUIkey();
					}
					break;
				case 4:
					if (!Scripts.KeyHandler.hasKey4)
					{
						Scripts.KeyHandler.hasKey4 = true;
						Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
						Scripts.UiKeyHandler.keyNumb = 4;
						Scripts.UiKeyHandler.ShowUIkey();
					}
					break;
				case 5:
					if (!Scripts.KeyHandler.hasKey5)
					{
						Scripts.KeyHandler.hasKey5 = true;
						Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
						Scripts.UiKeyHandler.keyNumb = 5;
						Scripts.UiKeyHandler.ShowUIkey();
					}
					break;
				case 6:
					if (!Scripts.KeyHandler.hasKey6)
					{
						Scripts.KeyHandler.hasKey6 = true;
						Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
						Scripts.UiKeyHandler.keyNumb = 6;
						Scripts.UiKeyHandler.ShowUIkey();
					}
					break;
				case 7:
					if (!Scripts.KeyHandler.hasKey7)
					{
						Scripts.KeyHandler.hasKey7 = true;
						Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
						Scripts.UiKeyHandler.keyNumb = 7;
						Scripts.UiKeyHandler.ShowUIkey();
					}
					break;
				case 8:
					if (!Scripts.KeyHandler.hasKey8)
					{
						Scripts.KeyHandler.hasKey8 = true;
						Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
						Scripts.UiKeyHandler.keyNumb = 8;
						Scripts.UiKeyHandler.ShowUIkey();
					}
					break;
				case 9:
					if (!Scripts.KeyHandler.hasKey9)
					{
						Scripts.KeyHandler.hasKey9 = true;
						Scripts.KeyHandler.hasNumb = Scripts.KeyHandler.hasNumb + 1;
						Scripts.UiKeyHandler.keyNumb = 9;
						Scripts.UiKeyHandler.ShowUIkey();
					}
					break;
				}
				// Unlike in Start, the sound and points come after the key is recorded.
				takeKeySound.SetActive(true);
				Scripts.sim.points = Scripts.sim.points + Scripts.sim.keyVal;
				yield return new WaitForSeconds(0.27f);
				Object.Destroy(gameObject);
			}
		}
	}
}
