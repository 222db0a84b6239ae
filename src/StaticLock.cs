using UnityEngine;

/// <summary>
/// Shows or hides this object according to MainVars.densityStatic when it starts.
/// </summary>
public class StaticLock : MonoBehaviour {

    // Use this for initialization
    void Start () {
        gameObject.SetActive(MainVars.densityStatic);
	}
}
