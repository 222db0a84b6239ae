/*
 * Shows a blocking window that resets the time scale to normal and holds the global window and
 * input locks while it is open. The control callback runs on both open and close, and the isOpened
 * flag turns repeated calls into no-ops.
 */
using UnityEngine;


public class CorruptedWindow : MonoBehaviour
{
	public delegate void ControlFunction();
	private ControlFunction controlFunction;

	private bool isOpened = false;
	private GameObject windowObject;

	private void Start ()
	{
		if (MainVars.started)
			windowObject = transform.Find ("Window").gameObject;
	}

	public void SetControl(ControlFunction ctrFunction)
	{
		controlFunction = ctrFunction;
	}
	
	public void WindowOpen()
	{
		if (!isOpened)
		{
			isOpened = true;
			Time.timeScale = 1f;
			MainVars.WindowLocked = true;
			MainVars.InputLocked = true;
			
			if (windowObject != null)
				windowObject.SetActive(true);
			if (controlFunction != null)
				controlFunction();
			
		}
	}
	
	public void  WindowClose()
	{
		if (isOpened)
		{
			isOpened = false;
			Time.timeScale = 1f;
			MainVars.WindowLocked = false;
			MainVars.InputLocked = false;
			
			if (windowObject != null)
				windowObject.SetActive(false);
			if (controlFunction != null)
				controlFunction();
		}
	}
}
