/*
 * Shows a localized message image that fades in through the Animator's FadeIn trigger. When given
 * a positive duration, it fades out on its own after that many seconds of scaled time. MsgStart
 * loads the texture named by the message plus the language code into the Window child. MsgEnd ends
 * the message early, and isOn records whether a FadeOut is still due.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeText : MonoBehaviour
{
    Animator thisAnimation = null;
    Image thisImage = null;
    bool timeCount = false;
    float timeData = 0;

    bool isOn = false;

    void Start()
    {
        if (MainVars.started)
        {
            thisAnimation = transform.GetComponent<Animator>();
            thisImage = transform.Find("Window").gameObject.GetComponent<Image>();
        }
    }
    void Update()
    {
        if (timeCount)
        {
            // Scaled time stops this countdown while timeScale is zero. MsgStart and both fades
            // set timeScale to 1.
            timeData -= Time.deltaTime;

            if (timeData < 0)
            {
                FadeOut();
                timeData = 0;
                timeCount = false;
            }
        }
    }
    public void MsgStart(string msgName, float msgTime)
    {
        Texture2D thisTexture = ResourceData.Texture2DLoad("Menus/GameMenu/" + msgName + MainVars.lngCode.ToString("0"));
        thisImage.sprite = Sprite.Create(thisTexture, new Rect(0, 0, thisTexture.width, thisTexture.height), new Vector2(0.5f, 0.5f), 100.0f);

        Time.timeScale = 1;
        // A time of zero or less leaves the message up until MsgEnd. For example, 3 fades it out
        // after about three seconds.
        timeCount = (msgTime > 0);
        timeData = msgTime;
        FadeIn();
    }

    public void MsgEnd()
    {
        // Ending the message stops its countdown too. FadeOut is only triggered when the message
        // is showing, so a repeated MsgEnd does not replay the animation.
        timeCount = false;
        if (isOn)
        {
            FadeOut();
        }
    }

    private void FadeIn()
    {
        Time.timeScale = 1;

        if (thisAnimation != null)
        {
            thisAnimation.SetTrigger("FadeIn");
        }
        isOn = true;
    }

    private void FadeOut()
    {
        Time.timeScale = 1;

        if (thisAnimation != null)
        {
            thisAnimation.SetTrigger("FadeOut");
        }

        isOn = false;
    }
}
