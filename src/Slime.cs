/*
 * Enemy subtype that runs the base start-up, then turns its NavMeshAgent off.
 */
using UnityEngine;
using UnityEngine.AI;

public class Slime : BaseEnemy
{
    void Start()
    {
        base.Start();
        agent.enabled = false;
    }
}
