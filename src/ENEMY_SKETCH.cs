/*
 * Declares a serializable MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

[System.Serializable]
public class ENEMY_SKETCH : MonoBehaviour {

}
