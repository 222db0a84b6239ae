/*
 * Fills every Text in the array with a localized string on start, turning <lf> and {lf} markers
 * into line breaks. When timeWhenChanged is positive, SetText restarts a countdown on each new
 * text, and Update shows the texts only while that countdown runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLabel : MonoBehaviour 
{
    public Text[] textObject;

    public string labelTextIndex = string.Empty;

    public float timeWhenChanged;
    public bool noStart;

    private string bufferText = string.Empty;

    bool showText = true;
    float textTime;

    void Start ()
    {
        if (MainVars.started && !noStart)
        {
            string buffText = string.Empty;

            // Without a key the label gets an empty string.
            if (labelTextIndex != string.Empty)
                buffText = LangData.GetStringText(labelTextIndex);

            string replText = buffText.Replace("<lf>","\n");
            replText = replText.Replace("{lf}", "\n");

            for (int b = 0; b < textObject.Length; b++)
            {
                textObject[b].text = replText;
            }
        }
    }

    void Update()
    {
        // With timeWhenChanged at 2, new text shows for two seconds and then hides until the next
        // change; before any change textTime is zero, so the texts start hidden.
        if (timeWhenChanged > 0.0f)
        {
            textTime -= Time.deltaTime;
            if (textTime < 0.0f) textTime = 0.0f;

            if (textTime > 0.0f && !showText)
            {
                showText = true;
            } else if (textTime <= 0.0f && showText)
            {
                showText = false;
            }

            for (int b = 0; b < textObject.Length; b++)
            {
                textObject[b].gameObject.SetActive(showText);
            }
        }
    }

    public void SetText(string sText)
    {
        for (int b = 0; b < textObject.Length; b++)
        {
            textObject[b].text = sText;
        }

        if (sText != bufferText && timeWhenChanged > 0.0f)
        {
            textTime = timeWhenChanged;
            bufferText = sText;
        }
    }

    public void SetColor(Color tColor)
    {
        // Only the last Text is recolored.
        textObject[textObject.Length - 1].color = tColor;
    }
}
