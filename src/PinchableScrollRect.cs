using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll view that two fingers zoom: the pinch sets currentZoom, kept between minZoom and
/// maxZoom, and the content scale eases toward it at zoomLerpSpeed. Others may set currentZoom
/// too (the radar starts it at its minimum).
/// </summary>
public class PinchableScrollRect : ScrollRect {

	public float minZoom = 0.4f;
	public float maxZoom = 2f;
	public float zoomLerpSpeed = 5f;
	public float currentZoom = 1f;

	private bool isPinching;
	private float startPinchDist;
	private float startPinchZoom;

	void Update() {
		if(Input.touchCount >= 2) {
			float dist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
			if(!isPinching) {
				isPinching = true;
				startPinchDist = dist;
				startPinchZoom = currentZoom;
			} else if(startPinchDist > 0f) {
				currentZoom = startPinchZoom * (dist / startPinchDist);
			}
		} else {
			isPinching = false;
		}

		currentZoom = Mathf.Clamp(currentZoom, minZoom, maxZoom);

		if(content != null) {
			float scale = Mathf.Lerp(content.localScale.x, currentZoom, zoomLerpSpeed * Time.unscaledDeltaTime);
			content.localScale = new Vector3(scale, scale, scale);
		}
	}
}
