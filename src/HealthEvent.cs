/*
 * Serializable data for one hit: its dealer, health and posture damage, knockback, a cancel reason
 * and control flags hidden from the Inspector.
 */
using UnityEngine;

[System.Serializable]
public struct HealthEvent {
    //General
    [HideInInspector] public Character dealer;
    [HideInInspector] public string cancelReason;
    //Damage
    public float healthDamage;
    public float postureDamage;
    public Knockback knockback;

    //Controls
    [HideInInspector] public bool noTimestop;
    [HideInInspector] public bool noIFrame;
}
