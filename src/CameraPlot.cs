/*
 * Marks a camera position in the scene; AirportCameras copies these fields, along with the
 * object's position and name, into a CameraData.
 */
using UnityEngine;

// **************************************************************
// 
// **************************************************************
public class CameraPlot : MonoBehaviour
{
	// PUBLIC
	public GameObject cameraObjects;
	/// <summary>
	/// Plots with this set are collected only while TestVersion.isActive is set.
	/// </summary>
	public bool isForTest;
	public bool isTerminalView;
	public bool isExternal;
	public DroneCamControl camPathControl;
	public bool isAutoSelectable = true;

	/// <summary>
	/// Draws a translucent blue half-unit cube so the plot can be seen in the editor.
	/// </summary>
	void OnDrawGizmos()
	{
		// show box
		Gizmos.color = new Color(0f, 0f, 1f, 0.3f);
		Gizmos.DrawCube(this.transform.position, new Vector3(0.5f, 0.5f, 0.5f));
	}
}
// **************************************************************
//
// **************************************************************
