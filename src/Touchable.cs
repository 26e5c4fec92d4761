using UnityEngine;

/// <summary>
/// Base of the touch-driven UI behaviours (Dragable).
/// </summary>
public class Touchable : MonoBehaviour
{
}
