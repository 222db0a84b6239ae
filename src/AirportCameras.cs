/*
 * Collects the camera positions placed under this object into camData when the scene starts. Each
 * transform in the hierarchy that carries a CameraPlot becomes one CameraData entry, copying its
 * position, name and flags. Test-only plots are taken only while TestVersion.isActive is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirportCameras : MonoBehaviour
{
	// PUBLIC
	public List<CameraData> camData = new List<CameraData>();

	// **************************************************************
	// 
	// **************************************************************
	private void Start()
	{
		// Only when MainVars.started is set; otherwise camData keeps whatever it already held.
		if (MainVars.started == true)
		{
			// clear camera positions
			this.camData.Clear();

			// set camera positions
			Transform[] camArray = this.GetComponentsInChildren<Transform>();
			// GetComponentsInChildren includes this object itself and, by default, skips inactive
			// children, so hidden plots are not collected.
			for (int i = 0; i < camArray.Length; i++)
			{
				// get object
				CameraPlot tCamPlot = camArray[i].GetComponent<CameraPlot>();
				if (tCamPlot != null)
				{
					// check test
					if (tCamPlot.isForTest == false ||
						(tCamPlot.isForTest == true && TestVersion.isActive == true))
					{
						// ------------------------------------------------
						// set data
						CameraData newCamData = new CameraData();

						// set title
						if (camArray[i].name == "null")
						{
							// A plot named "null" gets an empty title, which CameraData.GetTitle
							// returns as empty instead of passing it to LangData.
							newCamData.camText = string.Empty;
						}
						else
						{
							newCamData.camText = camArray[i].name;
						}

						// set position
						newCamData.camPosition = camArray[i].transform.position;
						newCamData.isAutoSelectable = tCamPlot.isAutoSelectable;
						newCamData.isExternal = tCamPlot.isExternal;
						newCamData.isTerminalView = tCamPlot.isTerminalView;
						newCamData.cameraObjects = tCamPlot.cameraObjects;
						newCamData.camPathControl = tCamPlot.camPathControl;

						// add
						this.camData.Add(newCamData);
					}
				}
			}
		}
	}
	// **************************************************************
	//
	// **************************************************************
}
