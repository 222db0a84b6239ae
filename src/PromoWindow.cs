/*
 * Offer dialog that shows either a banner sprite or a gate image, together with offer text and an
 * old and a new price. Whether SetControl received a control callback decides how it behaves. With
 * a callback, opening sets the window, input and pause flags, closing clears window and input, and
 * the callback runs on both. Without one, the exit button stays hidden and the lock flags are left
 * alone. UnlockPressed runs the unlock callback and then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoWindow : MonoBehaviour
{
    public delegate void ControlFunction();
    public delegate void UnlockFunction();

    public GameObject exitButton;

    public GameObject bannerImageData;
    public GameObject gateImageData;

    public Image bannerImage;
    public Text bannerText;
    public Text oldPriceText;
    public Text newPriceText;

    bool isOpened;

    GameObject windowObject = null;

    ControlFunction controlFunction;
    UnlockFunction unlockFunction;

    void Start()
    {
        if (!MainVars.started) return;
        windowObject = transform.Find("Window").gameObject;
    }

    public void SetControl(ControlFunction ctrFunction, UnlockFunction unlFunction)
    {
        controlFunction = ctrFunction;
        unlockFunction = unlFunction;
        exitButton.SetActive(controlFunction != null);
    }

    public void WindowOpen(Sprite bnImage, string offerText, string oldPrice, string newPrice)
    {
        if (isOpened) return;
        isOpened = true;
        Time.timeScale = 1;

        // A null sprite switches the view to the gate image instead of the banner.
        bannerImageData.SetActive(bnImage != null);
        gateImageData.SetActive(bnImage == null);
        bannerImage.sprite = bnImage;
        bannerText.text = offerText;
        oldPriceText.text = oldPrice;
        newPriceText.text = newPrice;

        if (controlFunction != null)
        {
            MainVars.WindowLocked = true;
            MainVars.InputLocked = true;
            MainVars.GamePaused = true;
        }

        if (windowObject != null) windowObject.SetActive(true);
        if (controlFunction != null) controlFunction();
    }

    public void WindowClose()
    {
        if (!isOpened) return;
        isOpened = false;
        Time.timeScale = 1;

        // GamePaused is not cleared on this path. WindowExit clears it before closing, and
        // UnlockPressed clears it only when there is no control callback.
        if (controlFunction != null)
        {
            MainVars.WindowLocked = false;
            MainVars.InputLocked = false;
        }

        if (windowObject != null) windowObject.SetActive(false);
        if (controlFunction != null) controlFunction();
    }

    public void WindowExit()
    {
        MainVars.GamePaused = false;
        WindowClose();
    }

    public void UnlockPressed()
    {
        if (!isOpened) return;
        if (controlFunction == null) MainVars.GamePaused = false;
        if (unlockFunction != null) unlockFunction();
        WindowClose();
    }
}
