using UnityEngine;

/// <summary>
/// Attaching this script to a camera allows you to specify a custom viewport rectangle.
/// You can then use this camera to display a 2D HUD that scales along with the rest of the UI.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Hides the camera whenever the top-left marker is inactive, but the bottom-right
			// marker's state is never checked.
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 a = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 b = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Converts the two marker pixels to a normalized viewport rect. On a 1000x500
				// screen with a at (100,400) and b at (600,150), the rect is (0.1, 0.3, 0.5, 0.5).
				Rect rect = new Rect(a.x / Screen.width, b.y / Screen.height,
					(b.x - a.x) / Screen.width, (a.y - b.y) / Screen.height);

				float size = fullSize * rect.height;

				// Assigns only on change to avoid redundant camera updates every frame.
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
