using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Interior view of the selected aircraft: keeps the main camera on one of the aircraft's cabin
/// points (AircraftControl.interiorView: the panel point first, then the window points) and shows
/// the cockpit overlay of its PanelType or the window frame of its WindowType.
/// </summary>
public class WindowView : MonoBehaviour {

	// Overlays indexed by the aircraft's PanelType and WindowType.
	public GameObject[] panelList;
	public GameObject[] windowList;

	// The view shown, an index into the point list; Sounds2D picks its sound set by it.
	public int wndIndex;

	private List<GameObject> viewList;
	private int panelType;
	private int windowType;

	void LateUpdate() {
		if(viewList != null && wndIndex < viewList.Count) {
			GameObject point = viewList[wndIndex];
			// The aircraft may have been removed while watched from inside.
			if(!point) {
				Clear();
				return;
			}
			Camera.main.transform.position = point.transform.position;
			Camera.main.transform.rotation = point.transform.rotation;
		}
	}

	/// <summary>
	/// Starts the interior view on the first point of views.
	/// </summary>
	public void SetWindow(int pType, int wType, List<GameObject> views) {
		panelType = pType;
		windowType = wType;
		viewList = views;
		wndIndex = 0;
		SetView();
	}

	/// <summary>
	/// Next point, back to the first after the last.
	/// </summary>
	public void AddIndex() {
		if(viewList != null && viewList.Count > 0) {
			wndIndex++;
			if(wndIndex >= viewList.Count) {
				wndIndex = 0;
			}
			SetView();
		}
	}

	/// <summary>
	/// Leaves the interior view; the caller places the camera.
	/// </summary>
	public void Clear() {
		viewList = null;
		wndIndex = 0;
		SetOverlays(false, false);
	}

	private void SetView() {
		if(viewList == null || viewList.Count == 0) {
			SetOverlays(false, false);
			return;
		}
		bool isPanel = viewList[wndIndex] && viewList[wndIndex].name == "PanelPoint";
		SetOverlays(isPanel, !isPanel);
		LateUpdate();
	}

	private void SetOverlays(bool showPanel, bool showWindow) {
		int panelIndex = -1;
		int windowIndex = -1;
		if(showPanel) {
			panelIndex = panelType;
		}
		if(showWindow) {
			windowIndex = windowType;
		}
		SetList(panelList, panelIndex);
		SetList(windowList, windowIndex);
	}

	private void SetList(GameObject[] list, int index) {
		if(list != null) {
			for(int i = 0; i < list.Length; i++) {
				if(list[i] != null) {
					list[i].SetActive(i == index);
				}
			}
		}
	}
}
