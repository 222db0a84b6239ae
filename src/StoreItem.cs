using UnityEngine;

/// <summary>
/// On first sight of an item, stores its default ownership: free items are owned and priced ones
/// are locked.
/// </summary>
public class StoreItem {
    public float itemPrice;
    public string itemID = string.Empty;
    public StoreItem(string tID, float tPrice) {
        itemID = tID;
        itemPrice = tPrice;

        if (!ZPlayerPrefs.HasKey("UATC.store." + itemID)) {
            //SHOW IT AS BOUGHT OR LOCKED
            if (itemID != "currency_coins") { //NOT COINS CATEGORY
                ZPlayerPrefs.SetBool("UATC.store." + itemID, (itemPrice <= 0f));
            } else {
                // The coin entry is a float balance rather than an owned flag, and it starts at
                // zero.
                ZPlayerPrefs.SetFloat("UATC.store." + itemID, 0f);  //SET COINS TO ZERO
            }
        }

        //FORCE LIVERY TO BE UNLOCKED ON FULL VERSION
        if (itemID!= "currency_coins") {
            // Free items are re-marked as owned on every construction, even if a stored value says
            // otherwise.
            if (tPrice <= 0f) {
                ZPlayerPrefs.SetBool("UATC.store." + itemID, true);
            }
        }
    }

}
