using UnityEngine;

[System.Serializable]
public class enemyReceiver : MonoBehaviour {

	// Use this for initialization
	public  void Start () {
	
	}
	
	// Update is called once per frame
	public  void Update () {
	
	}

	public  void EnemyTurn () {
	
	}
}
