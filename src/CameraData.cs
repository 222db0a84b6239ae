/*
 * Holds one camera position that AirportCameras collects from a CameraPlot, with its title text
 * and view flags.
 */
using UnityEngine;

// **************************************************************
// 
// **************************************************************
[System.Serializable]
public class CameraData
{
	// items
	public string camText;
	public Vector3 camPosition;
	public bool isTerminalView;
	public bool isExternal;
	public GameObject cameraObjects;
	public DroneCamControl camPathControl;
	public bool isAutoSelectable = true;

	/// <summary>
	/// An empty camText gives an empty title; any other value is passed through
	/// LangData.GetStringText.
	/// </summary>
	public string GetTitle()
	{
		if (this.camText == string.Empty)
		{
			return string.Empty;
		}
		else
		{
			return LangData.GetStringText(this.camText);
		}
	}
}
// **************************************************************
//
// **************************************************************
