/*
 * Coin purchase dialog. WindowOpen shows an optional "needed" amount, sets the window and input
 * locks and runs the control callback; WindowClose reverses this. CoinPurchase grants coins
 * through StoreManager but does not close at once: it starts a 0.5 s wait, after which Update
 * closes the window and runs the purchase callback. From ExitLock until CoinFail or a purchase,
 * exitLocked stops CoinCancel from closing the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseWindow : MonoBehaviour
{
    public delegate void ControlFunction();
    public delegate void PurchaseFunction();
    public delegate void CancelFunction();

    public Text neededText;

    bool isOpened;
    bool exitLocked;

    GameObject windowObject = null;

    ControlFunction controlFunction;
    PurchaseFunction purchaseFunction;
    CancelFunction cancelFunction;

    bool purchaseClosed;
    float timeWait;

    void Start()
    {
        if (!MainVars.started) return;
        windowObject = transform.Find("Window").gameObject;
    }

    private void Update()
    {
        if (purchaseClosed)
        {
            // Unscaled time keeps the delay counting even when Time.timeScale is 0.
            timeWait -= Time.unscaledDeltaTime;
            if (timeWait <= 0)
            {
                timeWait = 0;
                purchaseClosed = false;
                // purchaseClosed must be cleared first, because WindowClose returns early while it
                // is set.
                WindowClose();
                if (purchaseFunction != null) purchaseFunction();
            }
        }
    }

    public void SetControl(ControlFunction ctrFunction, PurchaseFunction purchaseFunc, CancelFunction cancelFunc)
    {
        controlFunction = ctrFunction;
        purchaseFunction = purchaseFunc;
        cancelFunction = cancelFunc;
    }

    public bool IsOpen()
    {
        return isOpened;
    }

    public void WindowOpen(float needed)
    {
        if (isOpened) return;
        isOpened = true;

        // A zero or negative amount leaves the label empty. For example, 250.4 shows the localized
        // prefix followed by "250".
        if (needed > 0)
        {
            neededText.text = LangData.GetStringText("menu_needed") + needed.ToString("0");
        }
        else
        {
            neededText.text = string.Empty;
        }

        MainVars.WindowLocked = true;
        MainVars.InputLocked = true;
        if (windowObject != null) windowObject.SetActive(true);
        if (controlFunction != null) controlFunction();

        purchaseClosed = false;
    }

    public void WindowClose()
    {
        if (!isOpened || purchaseClosed) return;
        isOpened = false;

        MainVars.WindowLocked = false;
        MainVars.InputLocked = false;
        if (windowObject != null) windowObject.SetActive(false);
        if (controlFunction != null) controlFunction();
    }

    public void CoinPurchase(int coinIndex)
    {
        // Indexes 0 to 7 map to fixed coin amounts. Any other index grants nothing but still
        // starts the delayed close.
        switch (coinIndex)
        {
            case 0:
                StoreManager.GiveItem("currency_coins", 1000);
                break;
            case 1:
                StoreManager.GiveItem("currency_coins", 2000);
                break;
            case 2:
                StoreManager.GiveItem("currency_coins", 5000);
                break;
            case 3:
                StoreManager.GiveItem("currency_coins", 10000);
                break;
            case 4:
                StoreManager.GiveItem("currency_coins", 15000);
                break;
            case 5:
                StoreManager.GiveItem("currency_coins", 25000);
                break;
            case 6:
                StoreManager.GiveItem("currency_coins", 50000);
                break;
            case 7:
                StoreManager.GiveItem("currency_coins", 100000);
                break;
        }

        exitLocked = false;
        purchaseClosed = true;
        timeWait = 0.5f;
    }

    public void ExitLock()
    {
        exitLocked = true;
    }

    public void CoinFail()
    {
        exitLocked = false;
    }

    public void CoinCancel()
    {
        // Cancel is ignored while exitLocked is set or a delayed close is pending.
        if (!exitLocked && !purchaseClosed)
        {
            WindowClose();
            if (cancelFunction != null) cancelFunction();
        }
    }
}
