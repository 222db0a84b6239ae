/*
 * Drives one row of the livery list: ItemSet fills in the logo, the description, the selection
 * marker, the lock icon and the option checkbox, and it stores the row index and two callbacks.
 * ItemClick reports the row index through the click callback. OptionClick reports it through the
 * toggle callback, but only while the row is unlocked. A locked row always shows the unselected
 * checkbox sprite, whatever its marked state, and ItemSelect is the only way to clear the lock
 * after setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class AircraftLiveryItemControl : MonoBehaviour
{
    public delegate void ClickFunction(int ItemIndex);
    public delegate void ToggleFunction(int ItemIndex);
    ClickFunction clickFunction;
    ToggleFunction toggleFunction;

    public Sprite selectedImage;
    public Sprite unselectedImage;

    bool isLocked = false;
    int itemIndex = 0;

    public void ItemSet(int lineIndex, bool isSelectable, bool isSelected, bool btnMarked, bool btnLocked, Sprite liveryImage, string liveryDescription, ToggleFunction tgFunction, ClickFunction clFunction)
    {
        transform.Find("Image").GetComponent<Image>().sprite = liveryImage;
        // The description panel is hidden when the text is empty, but the text is still assigned
        // below, so the panel stays in sync if it is shown again later.
        transform.Find("Description").gameObject.SetActive(liveryDescription != string.Empty);
        transform.Find("Description").transform.Find("DescriptionText").GetComponent<Text>().text = liveryDescription;
        transform.Find("Selected").gameObject.SetActive(isSelected);
        transform.Find("Locker").gameObject.SetActive(btnLocked);
        transform.Find("OptionField").gameObject.SetActive(isSelectable);
        // A locked row never shows a ticked checkbox, even when btnMarked is true.
        if (btnMarked && !btnLocked)
            transform.Find("OptionField").GetComponent<Image>().sprite = selectedImage;
        else
            transform.Find("OptionField").GetComponent<Image>().sprite = unselectedImage;

        itemIndex = lineIndex;
        isLocked = btnLocked;
        clickFunction = clFunction;
        toggleFunction = tgFunction;
    }
    
    /// <summary>
    /// This overload only moves the highlight and leaves the index, the lock and the callbacks
    /// untouched.
    /// </summary>
    public void ItemSet(bool isSelected)
    {
        transform.Find("Selected").gameObject.SetActive(isSelected);
    }

    public void ItemSelect(bool btnMarked, bool forceUnlock)
    {
        // Clears the lock only when forceUnlock is true and never sets it again. For example,
        // isLocked true with forceUnlock false stays locked, and with forceUnlock true it becomes
        // unlocked.
        isLocked &= !forceUnlock;
        if (btnMarked && !isLocked)
            transform.Find("OptionField").GetComponent<Image>().sprite = selectedImage;
        else
            transform.Find("OptionField").GetComponent<Image>().sprite = unselectedImage;
        transform.Find("Locker").gameObject.SetActive(isLocked);
    }

    public void ItemClick()
    {
        if (clickFunction != null)
            clickFunction(itemIndex);
    }

    public void OptionClick()
    {
        // Toggling is ignored on a locked row, so unowned liveries cannot be switched on from
        // here.
        if (toggleFunction != null && !isLocked)
            toggleFunction(itemIndex);
    }
}
