/*
 * Serializable loot table row pairing an item object with a chance threshold.
 */
using UnityEngine;

[System.Serializable]
public struct LootEntry {
    public GameObject item;
    public float belowChance;
}
