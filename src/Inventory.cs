/*
 * Static slots hold the equipped mask, the held mask and the collected runes, so other code reads
 * them without an instance. StoredMaskData bundles one mask's stats, ability, runes and visuals.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public static StoredMaskData equippedMask = null;
    public static StoredMaskData heldMask = null;
    public static List<RuneData> runes = new List<RuneData>();
}

public class StoredMaskData
{
    public string maskName;
    public string maskDescription;
    /// <summary>
    /// basePotency defaults to 100; potencySet tracks separately whether potency has been assigned.
    /// </summary>
    public int basePotency = 100;
    public int potency;
    public bool potencySet = false;

    public float attackMult = 1;
    public float defenseMult = 1;
    public float speedMult = 1;
    public float invincibilityMult = 1;

    public BaseAbility activeAbility;
    /// <summary>
    /// There are four rune slots, and each stays null until filled.
    /// </summary>
    public RuneData[] runes = new RuneData[4];
    public GameObject prefab;

    public Material material;
    public int maskIndex;

    public Vector3 offset;
    public Quaternion rotationOffset;
}
