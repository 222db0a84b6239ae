/*
 * Drives a push-to-talk button: ButtonDown starts a recording with a 15-second limit and calls the
 * start callback, and ButtonUp or Update ends it and calls the stop callback. Both callbacks are
 * set through SetTalkFunction and run only when aptModule is assigned. Start loads three sprites
 * per language, and Update swaps them by state: hidden when the button is closed, selected while
 * recording, normal otherwise. ButtonSet keeps the normal and selected sprites in step with
 * buttonSelected.
 */
using UnityEngine;

using UnityEngine.UI;

public class TalkButton : MonoBehaviour 
{
    public AirportControl aptModule;

    private GameObject buttonObject;
    private Button buttonControl;

    public string buttonName = string.Empty;

    public bool buttonClose;
    public bool buttonActive = true;

    private bool buttonSelected;
    private bool isStarted;
    private bool isSelected;

    private bool isRecording;
    private float talkingTime;
    public bool isTalking;

    private int buttonStatus = 1;

    private Sprite buttonHide;
    private Sprite buttonNormal;
    private Sprite buttonSelect;

    /// <summary>
    /// Maximum recording length in seconds, counted in unscaled time.
    /// </summary>
    private float speechLimit = 15.0f;

    private TalkStart talkStart;
    private TalkStop talkStop;

    public delegate void TalkStart();
    public delegate void TalkStop();

    void Start()
    {
        if (MainVars.started)
        {
            // Expects a child object named Button with Button and Image components.
            buttonObject = transform.Find("Button").gameObject;

            buttonControl = buttonObject.GetComponent<Button>();

            if (buttonName != string.Empty)
            {
                // Sprite names join buttonName, the language code as a whole number and a state
                // digit, so the name Talk with code 2 gives Talk20, Talk21 and Talk22 for hidden,
                // normal and selected.
                Texture2D hideTexture = ResourceData.Texture2DLoad("Menus/GameMenu/" + buttonName + MainVars.lngCode.ToString("0") + "0");
                Texture2D normTexture = ResourceData.Texture2DLoad("Menus/GameMenu/" + buttonName + MainVars.lngCode.ToString("0") + "1");
                Texture2D selectTexture = ResourceData.Texture2DLoad("Menus/GameMenu/" + buttonName + MainVars.lngCode.ToString("0") + "2");

                // Each sprite covers the whole texture with a centered pivot at 100 pixels per
                // unit.
                buttonHide = Sprite.Create(hideTexture, new Rect(0, 0, hideTexture.width, hideTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
                buttonNormal = Sprite.Create(normTexture, new Rect(0, 0, normTexture.width, normTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
                buttonSelect = Sprite.Create(selectTexture, new Rect(0, 0, selectTexture.width, selectTexture.height), new Vector2(0.5f, 0.5f), 100.0f);

                buttonObject.GetComponent<Image>().sprite = buttonNormal;
            }

            ButtonSet();
        }
    }

    void Update () 
    {
        if (MainVars.started)
        {
            int buffStatus = 1;

            if (isRecording)
            {
                // Unscaled time keeps the limit in real seconds whatever the time scale.
                talkingTime -= Time.unscaledDeltaTime;

                // Closing or deactivating the button cuts a recording short on the next frame.
                if (talkingTime <= 0.0f || buttonClose || !buttonActive)
                {
                    talkingTime = 0.0f;

                    isRecording = false;

                    buttonSelected = false;
                    ButtonSet();

                    if (aptModule != null)
                    {
                        if (talkStop != null)
                        {
                            talkStop();
                        }
                    }
                }
            }

            if (buttonClose)
            {
                buffStatus = 0;
            }

            // Recording outranks closed, though a closed button has already stopped recording
            // above.
            if (isRecording)
            {
                buffStatus = 2;
            }

            // buttonStatus starts at 1, so the normal sprite set in Start is not reassigned until
            // the state changes. Without a buttonName there are no sprites and the image is left
            // unchanged.
            if (buttonStatus != buffStatus && buttonName != string.Empty)
            {
                buttonStatus = buffStatus;

                switch (buttonStatus)
                {
                    case 0: buttonObject.GetComponent<Image>().sprite = buttonHide; break;
                    case 1: buttonObject.GetComponent<Image>().sprite = buttonNormal; break;
                    case 2: buttonObject.GetComponent<Image>().sprite = buttonSelect; break;
                }
            }
        }
	}

    public void ButtonDown()
    {
        // A press is ignored while a previous one is still held, even after its recording has
        // timed out.
        if (!isTalking && buttonActive && !buttonClose)
        {
            // Resets the game to normal speed when talking begins.
            Time.timeScale = 1.0f;

            talkingTime = speechLimit;
            isTalking = true;

            isRecording = true;
            buttonSelected = true;
            ButtonSet();

            if (aptModule != null)
            {
                if (talkStart != null)
                {
                    talkStart();
                }
            }
        }
    }

    public void ButtonUp()
    {
        // After a timeout the recording is already stopped, so release only clears isTalking,
        // which lets the next press start.
        if (isTalking)
        {
            if (isRecording)
            {
                isRecording = false;

                buttonSelected = false;
                ButtonSet();

                if (aptModule != null)
                {
                    if (talkStop != null)
                    {
                        talkStop();
                    }
                }
            }

            isTalking = false;
        }
    }

    void ButtonSet()
    {
        // On the first call isSelected is set opposite to buttonSelected, so the sprite is
        // assigned once whatever the state.
        if (!isStarted)
        {
            isStarted = true;
            isSelected = !buttonSelected;
        }

        // Without the child Button found in Start, nothing changes, not even isSelected.
        if (buttonControl != null)
        {
            if (buttonSelected != isSelected)
            {
                if (buttonSelect != null && buttonNormal != null)
                {
                    if (buttonSelected)
                    {
                        buttonObject.GetComponent<Image>().sprite = buttonSelect;
                    }
                    else
                    {
                        buttonObject.GetComponent<Image>().sprite = buttonNormal;
                    }
                }
            }

            isSelected = buttonSelected;
        }
    }

    public void SetTalkFunction(TalkStart tStart, TalkStop tStop)
    {
        talkStart = tStart;
        talkStop = tStop;
    }
}
