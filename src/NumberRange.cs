/*
 * Serializable pair of float bounds, a minimum and a maximum.
 */
using UnityEngine;

[System.Serializable]
public struct NumberRange {
    public float min;
    public float max;
}
