/*
 * Drives a level-select map of eight maps: on start it marks map 1 unlocked, then redraws lock
 * overlays and star icons from the per-map fields. ManageLocked and ManageStars only read those
 * fields (lock flags, high scores, star thresholds) and toggle scene objects, so they can be
 * re-run whenever the fields change. Each frame Update polls a key combination that unlocks maps 2
 * to 8 and redraws the locks. TotalmScores sums the eight high scores and keeps the running total
 * in mScores. Hub buttons and lock overlays are reached through the allscripts component found in
 * Awake, so Awake must run before the other methods.
 */
using System;
using UnityEngine;

[Serializable]
public class mapManager : MonoBehaviour
{
    public string levelToLoad;
    public bool cueUnlock;

    public string m1SceneName;
    public bool m1Locked;
    public GameObject m1Label;

    public string m2SceneName;
    public bool m2Locked;
    public GameObject m2Label;

    public string m3SceneName;
    public bool m3Locked;
    public GameObject m3Label;

    public string m4SceneName;
    public bool m4Locked;
    public GameObject m4Label;

    public string m5SceneName;
    public bool m5Locked;
    public GameObject m5Label;

    public string m6SceneName;
    public bool m6Locked;
    public GameObject m6Label;

    public string m7SceneName;
    public bool m7Locked;
    public GameObject m7Label;

    public string m8SceneName;
    public bool m8Locked;
    public GameObject m8Label;

    /// <summary>
    /// Total of the eight high scores before and after the latest TotalmScores call; mScores only
    /// ever rises through that method.
    /// </summary>
    public float oldmScores;
    public float mScores;
    /// <summary>
    /// Per-map high scores; ManageStars compares each against that map's three thresholds and
    /// TotalmScores adds all eight.
    /// </summary>
    public float m1HS;
    public float m2HS;
    public float m3HS;
    public float m4HS;
    public float m5HS;
    public float m6HS;
    public float m7HS;
    public float m8HS;

    public int m1star;
    /// <summary>
    /// Score thresholds for stars one, two and three; each is checked on its own, so a higher star
    /// can show without a lower one unless the values ascend.
    /// </summary>
    public int m1star1val;
    public int m1star2val;
    public int m1star3val;
    public GameObject m1s1;
    public GameObject m1s2;
    public GameObject m1s3;

    public int m2star;
    public int m2star1val;
    public int m2star2val;
    public int m2star3val;
    public GameObject m2s1;
    public GameObject m2s2;
    public GameObject m2s3;

    public int m3star;
    public int m3star1val;
    public int m3star2val;
    public int m3star3val;
    public GameObject m3s1;
    public GameObject m3s2;
    public GameObject m3s3;

    public int m4star;
    public int m4star1val;
    public int m4star2val;
    public int m4star3val;
    public GameObject m4s1;
    public GameObject m4s2;
    public GameObject m4s3;

    public int m5star;
    public int m5star1val;
    public int m5star2val;
    public int m5star3val;
    public GameObject m5s1;
    public GameObject m5s2;
    public GameObject m5s3;

    public int m6star;
    public int m6star1val;
    public int m6star2val;
    public int m6star3val;
    public GameObject m6s1;
    public GameObject m6s2;
    public GameObject m6s3;

    public int m7star;
    public int m7star1val;
    public int m7star2val;
    public int m7star3val;
    public GameObject m7s1;
    public GameObject m7s2;
    public GameObject m7s3;

    public int m8star;
    public int m8star1val;
    public int m8star2val;
    public int m8star3val;
    public GameObject m8s1;
    public GameObject m8s2;
    public GameObject m8s3;

    [HideInInspector]
    public allscripts AS;
    [HideInInspector]
    public GameObject AllScripts;
    
    void Awake()
    {
		// Finds the scene object named AllScripts and takes the allscripts component from it or
		// its children; every other method dereferences AS, so this lookup must succeed.
		AllScripts = GameObject.Find("AllScripts");
		AS = AllScripts.GetComponentInChildren(typeof(allscripts)) as allscripts;
	}

	// Use this for initialization
	void Start () {
        // Map 1 is forced unlocked whatever the inspector value, before the first lock redraw.
        m1Locked = false;
        ManageLocked();
        ManageStars();
    }

	// Update is called once per frame
	void Update () {
        BugUnlock();
    }
    
    /// <summary>
    /// Holding L and pressing a digit key 2 to 8 unlocks that map and redraws locks; there is no
    /// key for map 1, which Start already unlocks, and nothing here relocks a map.
    /// </summary>
    public void BugUnlock(){
    	if(Input.GetKey(KeyCode.L) && Input.GetKeyDown(KeyCode.Alpha2)){
            m2Locked=false;
            ManageLocked();
        }
        if(Input.GetKey(KeyCode.L) && Input.GetKeyDown(KeyCode.Alpha3)){
            m3Locked=false;
            ManageLocked();
        }
        if(Input.GetKey(KeyCode.L) && Input.GetKeyDown(KeyCode.Alpha4)){
            m4Locked=false;
            ManageLocked();
        }
        if(Input.GetKey(KeyCode.L) && Input.GetKeyDown(KeyCode.Alpha5)){
            m5Locked=false;
            ManageLocked();
        }
        if(Input.GetKey(KeyCode.L) && Input.GetKeyDown(KeyCode.Alpha6)){
            m6Locked=false;
            ManageLocked();
        }
        if(Input.GetKey(KeyCode.L) && Input.GetKeyDown(KeyCode.Alpha7)){
            m7Locked=false;
            ManageLocked();
        }
        if(Input.GetKey(KeyCode.L) && Input.GetKeyDown(KeyCode.Alpha8)){
            m8Locked=false;
            ManageLocked();
        }
    }

    /// <summary>
    /// Redraws lock state in two passes: first every lock overlay is shown, then each unlocked map
    /// gets its button component enabled, its overlay hidden and its label shown.
    /// </summary>
    public void ManageLocked()
    {
        AS.InterfaceHub.Mbutton1Lock.SetActive(true);
        AS.InterfaceHub.Mbutton2Lock.SetActive(true);
        AS.InterfaceHub.Mbutton3Lock.SetActive(true);
        AS.InterfaceHub.Mbutton4Lock.SetActive(true);
        AS.InterfaceHub.Mbutton5Lock.SetActive(true);
        AS.InterfaceHub.Mbutton6Lock.SetActive(true);
        AS.InterfaceHub.Mbutton7Lock.SetActive(true);
        AS.InterfaceHub.Mbutton8Lock.SetActive(true);

        // Locked maps keep the overlay from the first pass; their button component and label are
        // not turned off here, so anything enabled earlier stays enabled.
        if (m1Locked == false)
        {
        	AS.InterfaceHub.M1BS.enabled = true;
            AS.InterfaceHub.Mbutton1Lock.SetActive(false);
            m1Label.SetActive(true);
        }
        if (m2Locked == false)
        {
        	AS.InterfaceHub.M2BS.enabled = true;
            AS.InterfaceHub.Mbutton2Lock.SetActive(false);
            m2Label.SetActive(true);
        }
        if (m3Locked == false)
        {
        	AS.InterfaceHub.M3BS.enabled = true;
            AS.InterfaceHub.Mbutton3Lock.SetActive(false);
            m3Label.SetActive(true);
        }
        if (m4Locked == false)
        {
        	AS.InterfaceHub.M4BS.enabled = true;
            AS.InterfaceHub.Mbutton4Lock.SetActive(false);
            m4Label.SetActive(true);
        }
        if (m5Locked == false)
        {
        	AS.InterfaceHub.M5BS.enabled = true;
            AS.InterfaceHub.Mbutton5Lock.SetActive(false);
            m5Label.SetActive(true);
        }
        if (m6Locked == false)
        {
        	AS.InterfaceHub.M6BS.enabled = true;
            AS.InterfaceHub.Mbutton6Lock.SetActive(false);
            m6Label.SetActive(true);
        }
        if (m7Locked == false)
        {
        	AS.InterfaceHub.M7BS.enabled = true;
            AS.InterfaceHub.Mbutton7Lock.SetActive(false);
            m7Label.SetActive(true);
        }
        if (m8Locked == false)
        {
        	AS.InterfaceHub.M8BS.enabled = true;
            AS.InterfaceHub.Mbutton8Lock.SetActive(false);
            m8Label.SetActive(true);
        }
    }

    /// <summary>
    /// Hides each map's three stars, then shows every star whose threshold that map's high score
    /// meets, so calling it again after a score change gives a fresh result.
    /// </summary>
    public void ManageStars()
    {
        //map 1
        m1s1.SetActive(false);
        m1s2.SetActive(false);
        m1s3.SetActive(false);

        // The int threshold is widened to float and compared with >=: with thresholds 100, 200,
        // 300 and m1HS 250, stars one and two show; a threshold of 0 is met even by a score of 0.
        if (m1HS >= m1star1val)
            m1s1.SetActive(true);
        if (m1HS >= m1star2val)
            m1s2.SetActive(true);
        if (m1HS >= m1star3val)
            m1s3.SetActive(true);
        //end

        //map 2
        m2s1.SetActive(false);
        m2s2.SetActive(false);
        m2s3.SetActive(false);

        if (m2HS >= m2star1val)
            m2s1.SetActive(true);
        if (m2HS >= m2star2val)
            m2s2.SetActive(true);
        if (m2HS >= m2star3val)
            m2s3.SetActive(true);
        //end

        //map 3
        m3s1.SetActive(false);
        m3s2.SetActive(false);
        m3s3.SetActive(false);

        if (m3HS >= m3star1val)
            m3s1.SetActive(true);
        if (m3HS >= m3star2val)
            m3s2.SetActive(true);
        if (m3HS >= m3star3val)
            m3s3.SetActive(true);
        //end

        //map 4
        m4s1.SetActive(false);
        m4s2.SetActive(false);
        m4s3.SetActive(false);

        if (m4HS >= m4star1val)
            m4s1.SetActive(true);
        if (m4HS >= m4star2val)
            m4s2.SetActive(true);
        if (m4HS >= m4star3val)
            m4s3.SetActive(true);
        //end

        //map 5
        m5s1.SetActive(false);
        m5s2.SetActive(false);
        m5s3.SetActive(false);

        if (m5HS >= m5star1val)
            m5s1.SetActive(true);
        if (m5HS >= m5star2val)
            m5s2.SetActive(true);
        if (m5HS >= m5star3val)
            m5s3.SetActive(true);
        //end

        //map 6
        m6s1.SetActive(false);
        m6s2.SetActive(false);
        m6s3.SetActive(false);

        if (m6HS >= m6star1val)
            m6s1.SetActive(true);
        if (m6HS >= m6star2val)
            m6s2.SetActive(true);
        if (m6HS >= m6star3val)
            m6s3.SetActive(true);
        //end

        //map 7
        m7s1.SetActive(false);
        m7s2.SetActive(false);
        m7s3.SetActive(false);

        if (m7HS >= m7star1val)
            m7s1.SetActive(true);
        if (m7HS >= m7star2val)
            m7s2.SetActive(true);
        if (m7HS >= m7star3val)
            m7s3.SetActive(true);
        //end

        //map 8
        m8s1.SetActive(false);
        m8s2.SetActive(false);
        m8s3.SetActive(false);

        if (m8HS >= m8star1val)
            m8s1.SetActive(true);
        if (m8HS >= m8star2val)
            m8s2.SetActive(true);
        if (m8HS >= m8star3val)
            m8s3.SetActive(true);
        //end
    }

    /// <summary>
    /// Recomputes the sum of the eight high scores and plays the points effect only when it beats
    /// the stored total.
    /// </summary>
    public void TotalmScores()
    {
        // Snapshot of the total before this call, taken even when the total does not change.
        oldmScores = mScores;
        float newmscores = m1HS + m2HS + m3HS + m4HS + m5HS + m6HS + m7HS + m8HS;
        // Example: mScores 500 and a new sum of 650 plays the effect and stores 650; a sum of 500
        // or less leaves mScores as it was and plays nothing.
        if (newmscores > oldmScores){
            AS.InterfaceHub.GotPointsFX();
            mScores = newmscores;
        }
    }
}
