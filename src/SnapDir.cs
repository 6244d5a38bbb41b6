/*
 * Declares a serializable enum with exactly two values, toward and away.
 */
using UnityEngine;

[System.Serializable]
public enum SnapDir { toward, away }
