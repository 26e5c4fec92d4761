using System;
using UnityEngine;

public class TriggerListener : MonoBehaviour
{
    public Transform processor;

    public bool IsStatic = true;


    void OnTriggerEnter(Collider other)
    {
        // Reports only colliders whose GameObject name contains "trigger" in any case and that carry
        // a TriggerListener; each side fires its own event for the same contact.
        if (IsContainTriggerLis(other))
        {
            TriggerListener tlis = other.GetComponent<TriggerListener>();
            TriggerData data = new TriggerData(transform, processor, tlis.processor);
            EventManager.fire(CydaFen.GameEvent.OnTriggerEnter.ToString(), data, false);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (IsContainTriggerLis(other))
        {
            TriggerListener tlis = other.GetComponent<TriggerListener>();
            TriggerData data = new TriggerData(transform, processor, tlis.processor);
            EventManager.fire(CydaFen.GameEvent.OnTriggerExit.ToString(), data, false);
        }
    }

    void Update()
    {
        if (IsStatic)
        {
            // Resets the world rotation every frame so the trigger volume stays unrotated whatever
            // its parent does.
            transform.rotation = Quaternion.identity;
        }
    }

    private bool IsContainTriggerLis(Collider col)
    {
        return col.name.ToLower().Contains("trigger") && col.GetComponent<TriggerListener>() != null;
    }
}
