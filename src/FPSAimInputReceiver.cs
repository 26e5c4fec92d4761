/*
 * Points this transform along its starting forward direction, turned x degrees about world up and
 * then y degrees about the resulting right axis.
 */
using UnityEngine;

public class FPSAimInputReceiver : MonoBehaviour
{
    private Vector3 initFwd;

    public void OnInputDrag(object data)
    {
        Vector2 absoluteAngle = (Vector2)data;
        Vector3 newFwd = Quaternion.AngleAxis(absoluteAngle.x, Vector3.up) * initFwd;
        Vector3 right = Vector3.Cross(newFwd, Vector3.up);
        newFwd = Quaternion.AngleAxis(absoluteAngle.y, right) * newFwd;

        transform.LookAt(newFwd + transform.position);
    }

    void Start()
    {
        // The angles are absolute, so they are always applied to this captured start direction.
        initFwd = transform.forward;

        EventManager.registerIfNotRegister(CydaFen.GameEvent.Input_Drag.ToString(), OnInputDrag);
    }

    private void OnDestroy()
    {
        EventManager.removeListener(CydaFen.GameEvent.Input_Drag.ToString(), OnInputDrag);
    }
}
