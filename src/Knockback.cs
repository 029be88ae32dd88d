/*
 * Serializable knockback: a vector interpreted relative to the dealer, the target or the world.
 */
using UnityEngine;

[System.Serializable]
public struct Knockback {
    public Vector3 vector;
    public KnockbackRelative relativeTo;
}

public enum KnockbackRelative {
    RelativeToDealer,
    RelativeToTarget,
    World
}
