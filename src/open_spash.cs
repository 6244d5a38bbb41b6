/*
 * Shows the intro slide 1.75 seconds after start and loads the "main" scene at 3.3 seconds; both
 * timers run concurrently.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class open_spash : MonoBehaviour
{
    public GameObject introSlide;
    // Use this for initialization
    IEnumerator Start()
    {
        StartCoroutine(IntroSlide());
        yield return new WaitForSeconds(3.3f);
        Application.LoadLevel("main");
    }

    IEnumerator IntroSlide()
    {
        yield return new WaitForSeconds(1.75f);
        introSlide.SetActive(true);
    }
}
