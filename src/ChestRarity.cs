/*
 * Rarity tiers for chests, with spawn chests as their own tier.
 */
using UnityEngine;

public enum ChestRarity {
    SpawnChest,
    Common,
    Uncommon,
    Rare,
    Legendary
}
