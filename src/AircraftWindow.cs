/*
 * Drives the aircraft livery window. It shows one aircraft model at a time for the current
 * airport, lets the player step between aircraft and liveries, and buys liveries through
 * StoreManager. StartUp must run first to register the livery list callbacks and start each
 * SceneData, and SetControl supplies the callbacks used on open, close, return and cash shortfall.
 * WindowOpen reads ownership into the livery Selected flags, then SetAircraft loads the model and
 * fills the list. WindowClose destroys the model and its renderers and, if a purchase happened,
 * runs one cloud save.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class AircraftWindow : MonoBehaviour
{
	public delegate void ControlFunction();
	public delegate void ReturnFunction();
	public delegate void PurchaseFunction(float amount);

	private ControlFunction controlFunction;
	private ReturnFunction returnFunction;
	private PurchaseFunction purchaseFunction;

	public LiveryBoard liveryBoard;
	public GameObject aircraftImage;
	public Image airportIcon;
	public Image aircraftIcon;
	public GameObject flagObject;
	public Text priceText;
	public ControlButton leftButton;
	public ControlButton rightButton;
	public ControlButton purchaseButton;

	/// <summary>
	/// Indexed by MainVars.CurrentAirport; each entry's aircraftData is indexed by currentAircraft,
	/// and each aircraft's liveries by currentLivery.
	/// </summary>
	public SceneData[] aircraftList;

	private bool isOpened = false;
	private bool isLocked = false;
	private GameObject aircraftObject;
	private GameObject windowObject;
	private AudioSource purchaseSound;
	private int currentLivery = 0;
	private int currentAircraft = 0;
	private float liveryPrice = 0f;
	private Renderer flagRenderer;
	/// <summary>
	/// Renderers collected by SetAircraft, one per texture entry of the first livery; LiveryKill
	/// destroys them and empties the list.
	/// </summary>
	private List<Renderer> mainMaterials = new List<Renderer>();
	private string liveryItem = string.Empty;
	/// <summary>
	/// Set after a successful purchase so that WindowClose saves to the cloud once per opening
	/// rather than once per purchase.
	/// </summary>
	private bool cloudSync = false;

	/// <summary>
	/// Set true after a successful purchase and never cleared in this class.
	/// </summary>
	public bool cashChange = false;

	public void StartUp()
	{
		// When MainVars.started is false, setup is skipped and windowObject and purchaseSound stay
		// null, which is why the methods below null-check them.
		if (MainVars.started)
		{
			windowObject = transform.Find ("Window").gameObject;
			purchaseSound = GetComponent<AudioSource> ();
			liveryBoard.SetProcess(ListFill, ListCheck, ListClick);

			for (int n = 0; n < aircraftList.Length; n++)
				aircraftList [n].StartUp ();
		}
	}

	public void SetControl(ControlFunction ctrFunction, ReturnFunction returnFunc, PurchaseFunction purchaseFunc)
	{
		controlFunction = ctrFunction;
		returnFunction = returnFunc;
		purchaseFunction = purchaseFunc;
	}

	public bool IsOpen()
	{
		return isOpened;
	}
	
	public void WindowOpen(bool refreshList)
	{
		if (!isOpened)
		{
			isOpened = true;
			isLocked = false;
			// These global locks stay set until WindowClose clears them.
			MainVars.WindowLocked = true;
			MainVars.InputLocked = true;
			
			if (windowObject != null)
				windowObject.SetActive(true);
			// Called on both open and close, each time after isOpened has changed.
			if (controlFunction != null)
				controlFunction();
			aircraftImage.SetActive(true);

			// Without refreshList, the window reopens on the aircraft and livery last viewed.
			if (refreshList)
			{
				currentAircraft = 0;
				currentLivery = 0;
			}
			// The airport index is zero-padded to two digits, so airport 3 loads Airport03; if the
			// texture is missing, the previous sprite stays.
			Texture2D aiTexture = ResourceData.Texture2DLoad("Airports/Prefab/Titles/Airport" + MainVars.CurrentAirport.ToString ("00"));
			if (aiTexture != null)
				airportIcon.sprite = Sprite.Create(aiTexture, new Rect(0,0, aiTexture.width, aiTexture.height), new Vector2(0.5f, 0.5f), 100);

			// Ownership flags are read before SetAircraft so that the list it fills reflects them.
			ReadAircraftSelected ();
			SetAircraft();
			liveryPrice = 0f;
			purchaseFunction (0f);
		}
	}

	public void  WindowClose()
	{
		if (isOpened)
		{
			isOpened = false;
			MainVars.WindowLocked = false;
			MainVars.InputLocked = false;
			
			if (windowObject != null)
				windowObject.SetActive(false);
			if (controlFunction != null)
				controlFunction();
			aircraftImage.SetActive(false);
			AircraftClear();

			if (cloudSync)
			{
				cloudSync = false;
				GPGSManager.CloudSave();
			}
		}
	}

	public void AircraftPurchase()
	{
		if (!isLocked)
		{
			isLocked = true;
			float cVal = StoreManager.GetCash();

			// Shortfall path: with cash 30 and price 50, the window closes and the purchase
			// callback receives 20.
			if (cVal < liveryPrice)
			{
				WindowClose();
				if (purchaseFunction != null)
					purchaseFunction(liveryPrice - cVal);
			}
			else
			{
				// Cash is compared here, but the purchase itself is left to StoreManager; a false
				// result changes nothing.
				if (StoreManager.BuyProduct(liveryItem))
				{
					cashChange = true;
					if (purchaseSound != null)
						purchaseSound.Play();

					aircraftList [MainVars.CurrentAirport].aircraftData [currentAircraft].liveries [currentLivery].Selected = true;
					liveryBoard.ListFill (aircraftList [MainVars.CurrentAirport].aircraftData [currentAircraft].liveries.Count);
					SetLivery ();

					cloudSync = true;
				}
			}
			// The lock is released on every path, so a nested call made while the purchase runs is
			// ignored rather than repeated.
			isLocked = false;
		}
	}

	public void WindowExit()
	{
		// The window closes before the return callback so that the global locks are already
		// released when it runs.
		WindowClose();
		if (returnFunction != null)
			returnFunction();
	}

	public void ListFill(int tIndex)
	{

	}

	public void ListCheck(int tIndex)
	{
		
	}

	public void ListClick(int tIndex)
	{
		currentLivery = tIndex;
		SetLivery();
	}

	public void AircraftBack()
	{
		// Stops at the first aircraft; changing aircraft always restarts at livery 0.
		if (currentAircraft > 0)
		{
			currentAircraft--;
			currentLivery = 0;
			SetAircraft();
		}
	}
	
	public void AircraftNext()
	{
		// The upper bound is the last aircraft of the current airport.
		if (currentAircraft < (aircraftList [MainVars.CurrentAirport].aircraftData.Count - 1))
		{
			currentAircraft++;
			currentLivery = 0;
			SetAircraft();
		}
	}

	public void SelectAll()
	{
		if (!isLocked)
		{
			isLocked = true;

			liveryBoard.ListFill (aircraftList [MainVars.CurrentAirport].aircraftData [currentAircraft].liveries.Count);
			isLocked = false;
		}
	}

	private void AircraftClear()
	{
		// Renderers are destroyed first, while the model they belong to still exists.
		LiveryKill();
		if (aircraftObject != null)
			Destroy(aircraftObject);
		aircraftObject = null;
	}

	private void SetAircraft()
	{
		// The logo and the model are both looked up by the last segment of meshPath, as returned
		// by GetAircraftPath.
		Texture2D aiTexture = ResourceData.Texture2DLoad ("Aircraft/AircraftLogos/" + GetAircraftPath ());
		aircraftIcon.sprite = Sprite.Create (aiTexture, new Rect (0, 0, aiTexture.width, aiTexture.height), 
		                                       new Vector2 (0.5f, 0.5f), 100);
		// The old model and renderers are destroyed before new ones are collected, so
		// mainMaterials holds only this aircraft's renderers.
		AircraftClear();
		aircraftObject = ResourceData.ObjectLoad("Aircraft/Menu/" + GetAircraftPath(), aircraftImage.transform.Find("Aircraft").transform);
		// Sets the world position, not the local one, so the model sits at the origin whatever its
		// parent's placement.
		aircraftObject.transform.position = new Vector3(0f,0f,0f);
		aircraftObject.SetActive(true);
		// Requires at least one livery; only livery 0's texture entries decide which renderers are
		// collected.
		for (int n = 0; n < aircraftList [MainVars.CurrentAirport].aircraftData [currentAircraft].liveries [0].Textures.Length; n++)
		{
			// An empty aircraftObject name means the texture targets the Object child itself;
			// otherwise it is a ';'-separated path below Object.
			if (aircraftList [MainVars.CurrentAirport].aircraftData [currentAircraft].liveries [0].Textures [n].aircraftObject.Length == 0)
			{
				mainMaterials.Add (aircraftObject.transform.Find ("Object").gameObject.GetComponent<Renderer> ());
			}
			else
			{
				GameObject tempMat = GetObjectIn (aircraftObject.transform.Find ("Object").gameObject, 
				                                  aircraftList [MainVars.CurrentAirport].aircraftData [currentAircraft].liveries [0].Textures[n].aircraftObject);
				mainMaterials.Add(tempMat.GetComponent<Renderer>());
			}
		}

		if ((flagObject != null) && (flagRenderer == null))
			flagRenderer = flagObject.GetComponent<Renderer>();

		// The arrow buttons mirror the bounds checks in AircraftBack and AircraftNext; ButtonSet
		// applies the new state.
		leftButton.buttonEnabled = currentAircraft > 0;
		rightButton.buttonEnabled = (currentAircraft < (aircraftList [MainVars.CurrentAirport].aircraftData.Count - 1));

		leftButton.ButtonSet();
		rightButton.ButtonSet();

		liveryBoard.ListFill (aircraftList [MainVars.CurrentAirport].aircraftData [currentAircraft].liveries.Count);
		SetLivery();
	}

	/// <summary>
	/// Returns the text after the last '/', e.g. 'Planes/Jet/A1' gives 'A1'. With no '/' the whole
	/// path comes back, and a trailing '/' gives an empty string.
	/// </summary>
	private string GetAircraftPath()
	{
		string retAC = string.Empty;
		string tempAC = aircraftList [MainVars.CurrentAirport].aircraftData [currentAircraft].meshPath;

		for (int n = 0; n < tempAC.Length; n++)
		{
			if (tempAC.Substring (n, 1) == "/")
			{
				retAC = string.Empty;
			}
			else
			{
				retAC += tempAC.Substring (n, 1);
			}
		}
		return retAC;
	}

	private void LiveryKill()
	{
		// Destroys each renderer's materials and then the renderer component itself; null entries
		// are skipped.
		for (int n = 0; n < mainMaterials.Count; n++)
		{
			if (mainMaterials [n] != null)
			{
				for (int t = 0; t < mainMaterials [n].materials.Length; t++)
				{
					Destroy (mainMaterials [n].materials [t]);
				}
				Destroy(mainMaterials [n]);
			}
		}
		// The list is cleared even when entries were null, so SetAircraft always starts from an
		// empty list.
		mainMaterials.Clear ();
	}

	private void SetLivery()
	{
	}

	/// <summary>
	/// Rewrites the Selected flag of every livery of every aircraft at the current airport.
	/// </summary>
	private void ReadAircraftSelected()
	{
		bool sel = false;
		List <string> tltRead = new List<string> ();
		tltRead.Clear ();

		for (int n = 0; n < aircraftList [MainVars.CurrentAirport].aircraftData.Count; n++)
		{
			for (int t = 0; t < aircraftList [MainVars.CurrentAirport].aircraftData[n].liveries.Count; t++)
			{
				if (tltRead.Count > 0)
				{
					sel = StoreManager.IsOwn(aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].productID);
					aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].Selected = false;

					if (sel)
					{
						for (int r = 0; r < tltRead.Count; r++)
						{
							if (tltRead [r] != aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].productID)
							{
								aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].Selected = true;
								break;
							}
						}
					}

					if (aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].productID.Substring (
						aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].productID.Length - 2) != "_0")
					{
						aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].Selected = true;
					}
				}
				else if (aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].productID.Substring (
					aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].productID.Length - 2) != "_0")
				{
					// A productID not ending in '_0' is marked Selected; every productID needs at
					// least two characters, or Substring throws.
					aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].Selected = true;
				}
				else
				{
					sel = StoreManager.IsOwn(aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].productID);
					aircraftList [MainVars.CurrentAirport].aircraftData [n].liveries [t].Selected = false;
				}
			}
		}
		
		RecalcIncome();
	}

	private void RecalcIncome()
	{
	}

	/// <summary>
	/// Walks a ';'-separated chain of child names from mainObj, e.g. 'Body;Wing;Flap' finds
	/// mainObj/Body/Wing/Flap. A missing name makes Find return null, and the following .gameObject
	/// then throws.
	/// </summary>
	private GameObject GetObjectIn(GameObject mainObj, string objName)
	{
		GameObject retGO = null;
		string tStr = objName;
		string tPath = string.Empty;
		int nIndex = tStr.IndexOf (";", StringComparison.Ordinal);

		while (nIndex >= 0)
		{
			tPath = tStr.Substring (0,nIndex);
			tStr = tStr.Substring (nIndex+1);

			if (retGO == null)
			{
				retGO = mainObj.transform.Find (tPath).gameObject;
			}
			else
			{
				retGO = retGO.transform.Find (tPath).gameObject;
			}
			nIndex = tStr.IndexOf (";", StringComparison.Ordinal);
		}

		// With no ';', the loop is skipped and the whole name is looked up directly under mainObj.
		if (retGO == null)
		{
			retGO = mainObj.transform.Find (tStr).gameObject;
		}
		else
		{
			retGO = retGO.transform.Find (tStr).gameObject;
		}

		return retGO;
	}
}
