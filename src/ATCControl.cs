/*
 * Once the game has started, shows or hides this object by MainVars.densityPAX and sets the
 * material's main texture offset.
 */
using UnityEngine;

public class ATCControl : MonoBehaviour 
{
    public Material mainMaterial;

    private bool isInit;

    void Start ()
    {
        if (MainVars.started)
        {
            this.gameObject.SetActive(MainVars.densityPAX);
            mainMaterial.SetTextureOffset("_MainTex", ResourceData.GetPeopleCloth());
        }
    }
}
