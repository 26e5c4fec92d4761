/*
 * Lets callers register any number of actions to run when a pointer presses or releases this UI
 * object; each list runs in the order added, and ClearAllAction empties both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class HoldDownableButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private List<System.Action> listActionHoldDown = new List<System.Action>();
    private List<System.Action> listActionRelease = new List<System.Action>();

    public HoldDownableButton()
    {
    }

    public void AddHoldDownAction(System.Action action)
    {
        // The same action can be added twice, and then it runs twice per press.
        listActionHoldDown.Add(action);
    }

    public void AddReleaseAction(System.Action action)
    {
        listActionRelease.Add(action);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        foreach (System.Action action in listActionHoldDown)
        {
            action();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        foreach (System.Action action in listActionRelease)
        {
            action();
        }
    }

    public void ClearAllAction()
    {
        listActionHoldDown.Clear();
        listActionRelease.Clear();
    }
}
