/*
 * Drives a row of ControlButtons and matching storm overlay objects from a per-button state code.
 * SetMenu turns each button's enabled and alert flags into a code: 0 for disabled, 1 for normal, 2
 * for alert. It pushes that code into the button's public flags and calls ButtonSet only when the
 * code or the menu's active state changed. SetClick forwards a button index to the delegate set by
 * SetControl.
 */
using UnityEngine;

public class ControlMenu : MonoBehaviour
{
    public delegate void ControlFunction(int clickIndex);
    public ControlButton[] buttons;
    public GameObject[] btnStorm;

    private int[] buttonData;
    private ControlFunction controlFunction = null;
    private bool buttonsActive = true;
    private bool isClicked = false;

    void Start()
    {
        if (MainVars.started)
        {
            buttonData = new int[buttons.Length];
            // -1 matches no state code, so the first SetMenu configures every button.
            for (int i = 0; i < buttonData.Length; i++)
            {
                buttonData[i] = -1;
            }
        }
    }
    public void SetControl(ControlFunction ctrFunction)
    {
        controlFunction = ctrFunction;
    }
    /// <summary>
    /// btEnabled, btAlert and btnStorm are indexed by button position and must be at least as long
    /// as buttons. Start must have run so that buttonData exists.
    /// </summary>
    public void SetMenu(int acfStatus, bool[] btEnabled, bool[] btAlert, bool isStorm, bool isLocked, bool isActive)
    {
        for (int btPos = 0; btPos < buttons.Length; btPos++)
        {
            bool isStormBtn = (isStorm || isLocked);
            int newBtnData = 1;
            if (btAlert[btPos])
            {
                newBtnData = 2;
            }
            // Disabled overrides alert: btEnabled false gives code 0 even when btAlert is set.
            if (!btEnabled[btPos])
            {
                newBtnData = 0;
            }
            // The storm overlay shows only on enabled buttons during a storm or lock, and never on
            // button 5 while acfStatus is above 10. For example, acfStatus 12 with isStorm true
            // hides the overlay at position 5 but shows it on the other enabled buttons.
            isStormBtn = (isStormBtn && newBtnData != 0);
            isStormBtn = (isStormBtn && !((btPos == 5) && (acfStatus > 10)));
            // A change in isActive reapplies every button even if its code is unchanged, so the
            // active flag reaches all of them.
            if ((buttonData[btPos] != newBtnData) || (buttonsActive != isActive))
            {
                switch (newBtnData)
                {
                    case 0:
                        buttons[btPos].buttonInteractable = false;
                        buttons[btPos].buttonSelected = false;
                        break;
                    case 1:
                        buttons[btPos].buttonInteractable = true;
                        buttons[btPos].buttonSelected = false;
                        break;
                    case 2:
                        buttons[btPos].buttonInteractable = true;
                        buttons[btPos].buttonSelected = true;
                        break;
                }
                buttons[btPos].buttonActive = isActive;
                buttons[btPos].ButtonSet();
            }
            // Null entries in btnStorm mean that button has no overlay.
            if (btnStorm[btPos] != null)
            {
                if (btnStorm[btPos].activeSelf != isStormBtn)
                {
                    btnStorm[btPos].SetActive(isStormBtn);
                }
            }
            buttonData[btPos] = newBtnData;
        }
        buttonsActive = isActive;
    }
    public void SetClick(int clickIndex)
    {
        // isClicked ignores a nested click issued while the callback is still running.
        if (!isClicked)
        {
            isClicked = true;
            if (controlFunction != null)
            {
                controlFunction(clickIndex);
            }
            isClicked = false;
        }
    }
}
