/*
 * Declares a Mask subtype with no members of its own, so every behaviour comes from Mask.
 */
using UnityEngine;

public class BomberMask : Mask
{
}
