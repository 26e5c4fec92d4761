/*
 * Bundles three transforms, a trigger and two processors, into one object so they can be passed
 * together.
 */
using UnityEngine;

public class TriggerData
{
    public Transform trigger;
    public Transform processor;
    public Transform otherProcessor;

    public TriggerData(Transform trigger, Transform processor, Transform otherProcessor) {
        this.trigger = trigger;
        this.processor = processor;
        this.otherProcessor = otherProcessor;
    }
}
