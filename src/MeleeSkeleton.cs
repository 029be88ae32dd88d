/*
 * Declares a BaseEnemy subtype with no members of its own.
 */
using UnityEngine;
using UnityEngine.AI;

public class MeleeSkeleton : BaseEnemy
{
    
}
