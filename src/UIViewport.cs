/*
 * Each LateUpdate, projects the topLeft and bottomRight markers through sourceCamera into a
 * normalized viewport rect for this camera, and disables the camera while topLeft is inactive in
 * the hierarchy.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 p0 = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 p1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Screen y grows upward, so height is p0.y - p1.y; markers at y 800 and 300 on a
				// 1000-pixel screen give a height of 0.5 and an orthographicSize of fullSize times
				// 0.5.
				Rect rect = new Rect(p0.x / Screen.width, p1.y / Screen.height,
					(p1.x - p0.x) / Screen.width, (p0.y - p1.y) / Screen.height);

				float size = fullSize * rect.height;

				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
