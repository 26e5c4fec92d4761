/*
 * Turns UI drag deltas into an accumulated horizontal and vertical angle pair and broadcasts it as
 * the Input_Drag event. Pixels are scaled so that dragging across a full screen width or height at
 * sensitivity 1 adds 180 degrees. Each axis is wrapped into ±360, then clamped to limitAngle
 * unless that limit is -1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class FPSAimInput : MonoBehaviour, IDragHandler
{
    public static FPSAimInput Ins;

    public float sensitive = 1.0f;
    public Vector2 limitAngle = new Vector2(90, 80);

    private Vector2 sensitiveConst = Vector2.one;
    private Vector2 absoluteAngle = Vector2.zero;
    private Action<Vector2> onDrag;
    private bool dragEnable = true;

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (!dragEnable)
        {
            return;
        }

        Vector2 px_delta = new Vector2(eventData.delta.x, eventData.delta.y);
        px_delta.Scale(sensitiveConst);
        absoluteAngle += px_delta;

        //make circle
        while (absoluteAngle.x > 360)
        {
            absoluteAngle.x -= 360;
        }

        while (absoluteAngle.x < -360)
        {
            absoluteAngle.x += 360;
        }

        while (absoluteAngle.y > 360)
        {
            absoluteAngle.y -= 360;
        }

        while (absoluteAngle.y < -360)
        {
            absoluteAngle.y += 360;
        }

        if (limitAngle.x != -1)
        {
            absoluteAngle.x = Mathf.Clamp(absoluteAngle.x, -limitAngle.x, limitAngle.x);
        }

        if (limitAngle.y != -1)
        {
            absoluteAngle.y = Mathf.Clamp(absoluteAngle.y, -limitAngle.y, limitAngle.y);
        }

        EventManager.fire(CydaFen.GameEvent.Input_Drag.ToString(), absoluteAngle);
    }

    void Start()
    {
        Ins = GetComponent<FPSAimInput>();
        // Example: on a 1920-pixel-wide screen at sensitivity 1, each pixel of horizontal drag
        // adds 0.09375 degrees.
        sensitiveConst = new Vector2(sensitive * 180.0f / Screen.width, sensitive * 180.0f / Screen.height);
    }

    public void SetSensitive(float sensitive)
    {
        // The stored sensitivity is double the argument, so SetSensitive(1) turns twice as far per
        // pixel as a sensitivity of 1 set before Start.
        this.sensitive = sensitive * 2.0f;
        sensitiveConst = new Vector2(this.sensitive * 180.0f / Screen.width, this.sensitive * 180.0f / Screen.height);
    }

    public void Enable(bool enable)
    {
        dragEnable = enable;
    }
}
