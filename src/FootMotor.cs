/*
 * Moves the object with a NavMeshAgent, either to one destination or through a list of points in
 * order. Update advances to the next point within 2 units, and reaching the last point pauses the
 * agent. Pause zeroes the speed while remembering it for Resume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class FootMotor : MovCrler
{
    private const float closeEnough = 2f;
    private NavMeshAgent agent;
    private List<Vector3> followPoints;
    private bool isFollowingPoints;
    private int curPointIdx;
    private float preSpeed = -1;

    void Start()
    {
        agent = gameObject.GetComponentInChildren<NavMeshAgent>();
        if (agent == null)
        {
            agent = gameObject.AddComponent<NavMeshAgent>();
        }
        agent.stoppingDistance = 0.5f;
    }

    public void MoveTo(Vector3 pos)
    {
        Resume();
        agent.SetDestination(pos);
    }

    public void FollowPoints(List<Vector3> points)
    {
        curPointIdx = 0;
        isFollowingPoints = true;
        followPoints = points;
        // points must hold at least one entry, since the first is read immediately.
        MoveTo(points[curPointIdx]);
    }

    void Update()
    {
        if (isFollowingPoints)
        {
            float dist = (transform.position - followPoints[curPointIdx]).sqrMagnitude;
            // Squared distance against 4 is a 2-unit radius, the same as closeEnough.
            if (dist <= 4)
            {
                ReachedFollowPoint();
            }
        }
    }

    private void ReachedFollowPoint()
    {
        if (curPointIdx < followPoints.Count - 1)
        {
            curPointIdx++;
            MoveTo(followPoints[curPointIdx]);
        }
        else
        {
            isFollowingPoints = false;
            Pause();
        }

    }

    public void Pause(bool completely = false)
    {
        if (agent.speed > 0)
        {
            // Only a positive speed is saved, so pausing twice keeps the original speed instead of
            // storing zero.
            preSpeed = agent.speed;
        }
        agent.speed = 0;
        agent.autoBraking = false;

        if (completely)
        {
            agent.enabled = false;
        }
    }

    public void Resume()
    {
        // -1 means Pause has never run, so Resume leaves the agent's own speed as it is.
        if (preSpeed == -1)
        {
            return;
        }

        agent.speed = preSpeed;
        agent.autoBraking = true;
    }

    public override void Stop()
    {
        Pause(true);
    }
}
