/*
 * Abstract hooks for a melee weapon's activation and each hit.
 */
using UnityEngine;

public abstract class BaseMeleeMod : MonoBehaviour
{
    public abstract void OnActivated(GameObject weapon);
    public abstract void OnHit(GameObject weapon, GameObject hit);
}
