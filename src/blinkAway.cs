/*
 * Flashes its renderer by toggling it every speed seconds until Countdown seconds have passed. It
 * then shows the renderer once more and destroys the object. Start runs as a coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class blinkAway : MonoBehaviour
{
	public float Countdown;
	[HideInInspector]
	public float whenAreWeDone;
	public float speed;
	
	public virtual IEnumerator Start ()
	{
		GetComponent<Renderer>().enabled = true;
		whenAreWeDone = Time.time + Countdown;
		while (Time.time < whenAreWeDone)
		{
			yield return new WaitForSeconds(speed);
			GetComponent<Renderer>().enabled = !GetComponent<Renderer>().enabled;
		}
		GetComponent<Renderer>().enabled = true;
		Destroy(gameObject);
	}
	
}
