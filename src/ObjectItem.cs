/*
 * Stores an item ID and a read-only price, both set by the constructor.
 */
using UnityEngine;

public class ObjectItem {
    protected string itemID = string.Empty;
    protected readonly float itemPrice;
    public ObjectItem(string tID, float tPrice) {
        itemID = tID;
        itemPrice = tPrice;
    }
}
