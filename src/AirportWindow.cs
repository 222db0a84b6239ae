/*
 * Runs the airport selection window. It steps MainVars.CurrentAirport between 0 and lastAirport,
 * loads that airport's model, title and level shield, and shows ownership, price and level
 * progress. SetAirport rebuilds all of this on open, on each step and after a purchase. Purchases
 * go through StoreManager under the product id 'airport_' plus the index, and a shortfall closes
 * the window and passes the missing amount to the purchase callback. Closing releases the global
 * locks, raises killMe and runs one cloud save if something was bought.
 */
using UnityEngine;
using UnityEngine.UI;


public class AirportWindow : MonoBehaviour
{
	public delegate void ControlFunction();
	public delegate void PlayFunction();
	public delegate void PurchaseFunction(float amount);
	public delegate void AircraftFunction();

	private ControlFunction controlFunction;
	private PlayFunction playFunction;
	private PurchaseFunction purchaseFunction;
	private AircraftFunction aircraftFunction;

	public GameObject airportImage;
	public AirportFeatures features;
	public Image titleImage;
	public GameObject emergencyLabel;
	public GameObject priceLabel;
	public ControlButton[] buttonList;

	public Image levelShield;
	public Text levelText;

	public RectTransform levelBar;
	public Text takeoffText;
	public Text missedText;

	private bool isOpened = false;
	private bool isLocked = false;
	/// <summary>
	/// Raised by WindowClose while the model is still loaded; UnloadAirport lowers it and destroys
	/// the model.
	/// </summary>
	public bool killMe = false;
	private GameObject airportObject;
	private GameObject windowObject;
	/// <summary>
	/// The highest airport index that AirportNext can reach.
	/// </summary>
	public int lastAirport = 6;
	private AudioSource purchaseSound;
	private bool cloudSync = false;

	public bool cashChange = false;

	// Use this for initialization
	private void Start ()
	{
		if (MainVars.started)
		{
			windowObject = transform.Find ("Window").gameObject;
			purchaseSound = GetComponent<AudioSource> ();
		}
	}

	public void SetControl(ControlFunction ctrFunction, AircraftFunction aircraftFunc, PlayFunction playFunc, PurchaseFunction purchaseFunc)
	{
		controlFunction = ctrFunction;
		aircraftFunction = aircraftFunc;
		playFunction = playFunc;
		purchaseFunction = purchaseFunc;
	}

	public bool IsOpen()
	{
		return isOpened;
	}
	
	public void WindowOpen()
	{
		if (!isOpened)
		{
			isOpened = true;
			isLocked = false;
			MainVars.WindowLocked = true;
			MainVars.InputLocked = true;
			
			if (windowObject != null)
				windowObject.SetActive(true);
			if (controlFunction != null)
				controlFunction();
			airportImage.SetActive(true);
			
			SetAirport();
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
			airportImage.SetActive(false);

			killMe = true;

			// The cloud save runs only after a successful purchase, and at most once per opening
			// of the window.
			if (cloudSync)
			{
				cloudSync = false;
				GPGSManager.CloudSave();
			}
		}
	}

	/// <summary>
	/// The window closes first so that the locks are released before the aircraft callback runs.
	/// </summary>
	public void AircraftOpen()
	{
		WindowClose ();
		if (aircraftFunction != null)
			aircraftFunction ();
	}

	public void AirportPurchase()
	{
		if (!isLocked)
		{
			isLocked = true;
			float cVal = StoreManager.GetCash();
			// Product ids use the plain index ('airport_3'), while resource paths use two digits
			// ('Airport03').
			float cPrice = StoreManager.GetItemPrice("airport_" + MainVars.CurrentAirport.ToString("0"));

			if (cVal < cPrice)
			{
				WindowClose();
				if (purchaseFunction != null)
					purchaseFunction(cPrice - cVal);
			}
			else
			{
				if (StoreManager.BuyProduct ("airport_" + MainVars.CurrentAirport.ToString ("0")))
				{
					cashChange = true;
					if (purchaseSound != null)
						purchaseSound.Play();
					// The refresh shows the owned state: the price is hidden and the button pair
					// is swapped.
					SetAirport();
					cloudSync = true;
				}
			}
			isLocked = false;
		}
	}

	public void PlayGame()
	{
		// Without a play callback, the call does nothing and the window stays open.
		if (playFunction != null)
		{
			WindowClose();
			if (playFunction != null)
				playFunction();
		}
	}

	public void AirportBack()
	{
		if (MainVars.CurrentAirport > 0)
		{
			// Changes the global airport index, so the next WindowOpen starts on this airport.
			MainVars.CurrentAirport--;
			SetAirport();
		}
	}

	public void AirportNext()
	{
		if (MainVars.CurrentAirport < lastAirport)
		{
			MainVars.CurrentAirport++;
			SetAirport();
		}
	}

	public void UnloadAirport()
	{
		killMe = false;
		if (airportObject != null)
		{
			Destroy (airportObject);
			airportObject = null;	
		}
	}

	private void SetAirport()
	{
		Texture2D aiTexture = ResourceData.Texture2DLoad ("Airports/Prefab/Titles/Airport" + MainVars.CurrentAirport.ToString ("00"));
		LevelData tLevel = MainVars.AirportData [MainVars.CurrentAirport];

		float sbVal = 0f;

		float sVal = tLevel.CurrentLevel;
		// The shield index is the level divided by 10, capped at 9 and rounded by the '0' format:
		// level 34 gives 3.4 and Level3, level 37 gives Level4, and level 120 gives Level9.
		float sShield = sVal / 10f;

		if (sShield > 9f)
			sShield = 9f;
		Texture2D shTexture = ResourceData.Texture2DLoad ("Menus/Shields/Level" + sShield.ToString ("0"));

		// The previous model is destroyed before the new one is loaded under the Airport child.
		UnloadAirport();
		airportObject = ResourceData.ObjectLoad("Airports/Prefab/Airport" + MainVars.CurrentAirport.ToString("00"), airportImage.transform.Find("Airport").gameObject.transform);

		if (airportObject != null)
		{
			airportObject.SetActive(true);
		}

		if (features != null)
			features.SetAirport ();


		// Button 2 is enabled only for an airport not yet owned, and button 3 only for an owned
		// one; buttons 0 and 1 follow the index bounds.
		if (StoreManager.IsOwn ("airport_" + MainVars.CurrentAirport.ToString ("0")))
		{
			priceLabel.SetActive (false);
			
			buttonList [2].buttonEnabled = false;
			buttonList [3].buttonEnabled = true;
		}
		else
		{
			priceLabel.transform.Find ("Price Text").GetComponent<Text> ().text = "$" + StoreManager.GetItemPrice ("airport_" + MainVars.CurrentAirport.ToString ("0")).ToString ("0");
			priceLabel.SetActive (true);

			buttonList [2].buttonEnabled = true;
			buttonList [3].buttonEnabled = false;
		}
		
		buttonList [0].buttonEnabled = (MainVars.CurrentAirport > 0);
		buttonList [1].buttonEnabled = (MainVars.CurrentAirport < lastAirport);
		
		buttonList [0].ButtonSet ();
		buttonList [1].ButtonSet ();
		buttonList [2].ButtonSet ();
		buttonList [3].ButtonSet ();

		if (aiTexture != null)
			titleImage.sprite = Sprite.Create(aiTexture, new Rect(0,0, aiTexture.width, aiTexture.height), new Vector2(0.5f, 0.5f), 100);
		
		// The bar fill is LevelAircraft / MaxAircraft, e.g. 3 of 12 gives 0.25; a zero maximum
		// leaves the bar empty instead of dividing by zero.
		if (tLevel.MaxAircraft > 0)
		{
			float fVal = tLevel.LevelAircraft;
			float fMax = tLevel.MaxAircraft;
			sbVal = fVal / fMax;
		}

		takeoffText.text = tLevel.TotalAircraft.ToString ("0");
		// Missed counts are shown only above level 1.
		if (tLevel.CurrentLevel > 1)
			missedText.text = tLevel.CurrentMissed.ToString ("0") + "/" + tLevel.MaxMissed.ToString ("0");
		else
			missedText.text = "--/--";

		levelText.text = tLevel.CurrentLevel.ToString ("0");
		levelShield.sprite = Sprite.Create (shTexture, new Rect (0,0, shTexture.width, shTexture.height), new Vector2(0.5f, 0.5f), 100);
		levelBar.localScale = new Vector3 (sbVal, 1f, 1f);

		if (emergencyLabel != null)
			emergencyLabel.SetActive (tLevel.haveEmergencies);
	}
}
