/*
 * Tilts this object toward the mouse pointer, relative to the local rotation captured in Start.
 */
using UnityEngine;

public class TiltWindow : MonoBehaviour 
{
	Transform mTrans;
	Quaternion mStart;
	public Vector2 range = new Vector2(5f, 3f);
	Vector2 mRot = Vector2.zero;

	void Start() 
	{
		mTrans = transform;
		mStart = mTrans.localRotation;
	}

	void Update() 
	{
		Vector3 pos = Input.mousePosition;

		float halfWidth	 = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;

		float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth, -1f, 1f);
		float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight, -1f, 1f);
		// Eases toward the target by a deltaTime*5 fraction each frame instead of snapping to it.
		mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

		// With the default range, a pointer at the right edge drives yaw toward 5 degrees, and one
		// at the top drives pitch toward -3.
		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
	}
}
