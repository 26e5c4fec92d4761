using UnityEngine;

/// <summary>
/// Base of the movement controllers (FootMotor); Stop halts the movement for good.
/// </summary>
public class MovCrler : MonoBehaviour
{
    public virtual void Stop()
    {
    }
}
