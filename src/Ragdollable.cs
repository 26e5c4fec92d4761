using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns a character into a ragdoll: the animator stops and the limb bodies fall free.
/// </summary>
public class Ragdollable : MonoBehaviour
{
    private List<Rigidbody> listRids;

    /// <summary>
    /// The limb bodies under this object; when it has none, its own body (added, kinematic, if
    /// missing). Never empty.
    /// </summary>
    public List<Rigidbody> GetRids()
    {
        if (listRids == null)
        {
            listRids = new List<Rigidbody>();
            foreach (Rigidbody rid in GetComponentsInChildren<Rigidbody>())
            {
                if (rid.transform != transform)
                {
                    listRids.Add(rid);
                }
            }

            if (listRids.Count == 0)
            {
                Rigidbody ownRid = GetComponent<Rigidbody>();
                if (ownRid == null)
                {
                    ownRid = gameObject.AddComponent<Rigidbody>();
                    ownRid.isKinematic = true;
                }
                listRids.Add(ownRid);
            }
        }

        return listRids;
    }

    /// <summary>
    /// Switches to ragdoll and pushes part; part may be null, then nothing is pushed.
    /// </summary>
    public void ApplyForce(Vector3 force, Rigidbody part)
    {
        Animator animator = GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.enabled = false;
        }

        foreach (Rigidbody rid in GetRids())
        {
            rid.isKinematic = false;
        }

        if (part != null)
        {
            part.AddForce(force);
        }
    }
}
