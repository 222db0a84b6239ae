using UnityEngine;

/// <summary>
/// One pointer for the 3D view: the first finger when touches are read and one is down, otherwise
/// the mouse with its left button. The position is the last one seen, in screen pixels.
/// </summary>
public class InputData {
	private bool useMouse;
	private bool useTouch;
	private Vector3 lastPosition;

	public InputData(bool mouseEnabled, bool touchEnabled) {
		useMouse = mouseEnabled;
		useTouch = touchEnabled;
	}

	public Vector3 GetPosition() {
		if(useTouch && Input.touchCount > 0) {
			Touch tch = Input.GetTouch(0);
			lastPosition = new Vector3(tch.position.x, tch.position.y, 0f);
		} else if(useMouse) {
			lastPosition = Input.mousePosition;
		}
		return lastPosition;
	}

	public bool GetButtonDown() {
		if(useTouch && Input.touchCount > 0) {
			return Input.GetTouch(0).phase == TouchPhase.Began;
		}
		return useMouse && Input.GetMouseButtonDown(0);
	}

	public bool GetButtonUp() {
		if(useTouch && Input.touchCount > 0) {
			TouchPhase phase = Input.GetTouch(0).phase;
			return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
		}
		return useMouse && Input.GetMouseButtonUp(0);
	}
}
