/*
 * Shows a confirmation window for buying a gate, titled with a localized label plus the gate name
 * and priced from StoreManager. Confirming closes the window and then calls the window callback,
 * which leaves any purchase to that callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GateBuyWindow : MonoBehaviour
{
	public delegate void ControlFunction();
	public delegate void WindowFunction();

	private ControlFunction controlFunction;
	private WindowFunction wndFunction;

	public Text titleText;
	public Text priceText;

	private bool isOpened = false;
	private GameObject windowObject;

	private void Start ()
	{
		if (MainVars.started)
		{
			windowObject = transform.Find ("Window").gameObject;
		}
	}

	public void SetControl(ControlFunction ctrFunction, WindowFunction newFunc)
	{
		controlFunction = ctrFunction;
		wndFunction = newFunc;
	}
	
	public void WindowOpen(string gateID, string gateName)
	{
		if (!isOpened)
		{
			isOpened = true;
			Time.timeScale = 1f;
			MainVars.WindowLocked = true;
			MainVars.InputLocked = true;
			
			titleText.text = LangData.GetStringText("window_gate_purchase") + " " + gateName;
			// The price is rounded to whole dollars, e.g. 149.6 shows as $150.
			priceText.text = "$" + StoreManager.GetItemPrice(gateID).ToString("0");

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

	public void WindowPurchase()
	{
		// Ignored while closed, so one opening can fire the callback only once.
		if (isOpened)
		{
			WindowClose();
			if (wndFunction != null)
				wndFunction();
		}
	}
}
