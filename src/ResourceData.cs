/*
 * Static helpers around Unity's Resources.Load. Each loader returns null for an empty path. The
 * GameObject loaders instantiate the loaded prefab, optionally under a parent, and log the path
 * when nothing is found. The class also picks clothing texture offsets for crowd characters and
 * builds livery prefab paths under Aircraft/AircraftList.
 */
using UnityEngine;

public class ResourceData : MonoBehaviour {

    public static Sprite SpriteLoad(string texturePath) {
        Texture2D loadTexture = Texture2DLoad(texturePath);
        if (loadTexture != null) {
            // The sprite covers the whole texture, pivots at its centre and uses 100 pixels per
            // world unit, so a 200x100 texture becomes a 2x1 unit sprite.
            return Sprite.Create(loadTexture, new Rect(0f, 0f, loadTexture.width, loadTexture.height), new Vector2(0.5f, 0.5f), 100f);
        }

        return null;
    }

    public static Texture2D Texture2DLoad(string texturePath) {
        if (texturePath != string.Empty) {
            // The as cast yields null when the asset is missing or is not a Texture2D.
            return Resources.Load(texturePath) as Texture2D;
        }

        return null;
    }

    public static Texture TextureLoad(string texturePath) {
        if (texturePath != string.Empty) {
            return Resources.Load(texturePath) as Texture;
        }

        return null;
    }

    public static AudioClip AudioLoad(string audioPath) {
        if (audioPath != string.Empty) {
            return Resources.Load(audioPath) as AudioClip;
        }

        return null;
    }

    public static GameObject ObjectLoad(string objPath) {
        GameObject objRet = null;
        if (objPath != string.Empty) {
            // Unlike the texture loaders, this is a direct cast, so an asset of another type at
            // the path throws instead of returning null.
            GameObject loadObj = (GameObject)Resources.Load(objPath);
            if (loadObj != null) {
                objRet = Instantiate(loadObj);
            } else {
                Debug.Log("RESOURCE EMPTY: " + objPath);
            }
        }
        return objRet;
    }

    public static GameObject ObjectLoad(string objPath, Transform objParent) {
        GameObject objRet = null;
        if (objPath != string.Empty) {
            GameObject loadObj = (GameObject)Resources.Load(objPath);
            // Same as the one-argument overload, except the instance is created as a child of
            // objParent.
            if (loadObj != null)
                objRet = Instantiate(loadObj, objParent);
            else
                Debug.Log("RESOURCE EMPTY: " + objPath);
        }
        return objRet;
    }

    public static Vector2 GetPeopleCloth() {
        // Random.Range with int arguments excludes the upper bound, so indices 0 to 9 come out
        // evenly and all ten cases are reachable.
        return GetPeopleCloth(UnityEngine.Random.Range(0, 10));
    }

    /// <summary>
    /// The index picks a cell on a 4x4 grid of quarter steps: x is (index % 4) * 0.25 and y is 0.75
    /// - (index / 4) * 0.25, so index 5 gives (0.25, 0.5); any index outside 0–9 falls back to (0,
    /// 0.75).
    /// </summary>
    public static Vector2 GetPeopleCloth(int tIndex) {
        Vector2 retCloth = new Vector2(0.0f, 0.75f);
        switch(tIndex) {
            case 0:
                retCloth = new Vector2(0.0f, 0.75f); break;
            case 1:
                retCloth = new Vector2(0.25f, 0.75f); break;
            case 2:
                retCloth = new Vector2(0.5f, 0.75f); break;
            case 3:
                retCloth = new Vector2(0.75f, 0.75f); break;
            case 4:
                retCloth = new Vector2(0.0f, 0.5f); break;
            case 5:
                retCloth = new Vector2(0.25f, 0.5f); break;
            case 6:
                retCloth = new Vector2(0.5f, 0.5f); break;
            case 7:
                retCloth = new Vector2(0.75f, 0.5f); break;
            case 8:
                retCloth = new Vector2(0.0f, 0.25f); break;
            case 9:
                retCloth = new Vector2(0.25f, 0.25f); break;
        }

        return retCloth;
    }

    //AIRCRAFT LIVERIES
    public static GameObject GetLiveryList(string pathName, string fileName) {

        // The prefab is instantiated, so each call creates a new object in the scene.
        return ObjectLoad("Aircraft/AircraftList/" + pathName + "/" + fileName);
    }

}
