/*
 * Runs a loading screen. Open resets time scale and ambient light, hides the day-control object
 * and shows the spinner and percentage text. Each frame, Update turns the circle, and SetValue
 * writes the progress. Refresh runs whatever callback SetControl last stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    public delegate void LoadingFunction();

    public GameObject dayControl;

    public GameObject loadingCircle;

    public Text loadingText;

    Animator ldgControl;
    LoadingFunction ldgFunction;

    float ldgRotation;
    float ldgSpeed = 180;

    private void Update()
    {
        if (loadingCircle != null)
        {
            // The angle falls by ldgSpeed degrees per second and wraps into 0 to 360. For example,
            // starting at 10, a 0.1 s frame gives -8, which is stored as 352.
            ldgRotation -= Time.deltaTime * ldgSpeed;
            if (ldgRotation < 0) ldgRotation += 360;
            loadingCircle.transform.localEulerAngles = new Vector3(0, 0, ldgRotation);
        }
    }

    public void SetControl(LoadingFunction newFunction)
    {
        ldgFunction = newFunction;
    }

    public void Open()
    {
        Time.timeScale = 1;
        if (dayControl != null) dayControl.SetActive(false);
        if (loadingCircle != null) loadingCircle.SetActive(true);
        if (loadingText != null) loadingText.gameObject.SetActive(true);
        RenderSettings.ambientLight = new Color(1, 1, 1, 1);
    }

    public void SetValue(float newVal)
    {
        // The input is a fraction. For example, 0.456 becomes 45.6 and prints as "46%".
        float mathVal = newVal * 100;
        if (loadingText != null) loadingText.text = mathVal.ToString("0") + "%";
    }

    public void Refresh()
    {
        if (ldgFunction != null) ldgFunction();
    }


}
