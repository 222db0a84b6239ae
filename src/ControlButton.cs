/*
 * Wraps a child Button with sprite swapping, optional blinking while selected, enable,
 * interactable and active handling, and a click callback with a press sound. Callers set public
 * flags such as buttonSelected or buttonInteractable. ButtonSet then compares each flag with its
 * private copy and applies only what changed to the child objects. Start resolves the child named
 * Button, its EventTrigger and the AudioSource, optionally loads language-specific sprites, and
 * calls ButtonSet. Update reruns ButtonSet on each blink tick, and ButtonClick forwards to the
 * delegate given by SetControl.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ControlButton : MonoBehaviour
{
    public delegate void ClickFunction();
    public Sprite buttonNormal;
    public Sprite buttonSelect;
    public string buttonName = string.Empty;
    public bool buttonEnabled = true;
    public bool buttonActive = true;
    public bool buttonInteractable = true;
    public Text buttonText = null;
    public bool buttonSelected = false;
    public bool blinked = false;

    /// <summary>
    /// Private copies of the last applied public flags. ButtonSet diffs against them.
    /// </summary>
    private bool isStarted = false;
    private bool isEnabled = true;
    private bool isInteractable = true;
    private bool isActive = true;
    private bool isSelected = false;
    private GameObject buttonObject = null;
    private Button buttonControl = null;
    private EventTrigger buttonEvent = null;
    private bool blinking = false;
    private bool lastBlinking = false;
    private float blinkTimer;
    private float blinkTime = 0.2f;
    private ClickFunction clickFunction = null;
    private AudioSource clickSnd = null;
    private bool clickEnabled = true;

    void Start()
    {
        if (MainVars.started)
        {
            buttonObject = transform.Find("Button").gameObject;
            buttonControl = buttonObject.GetComponent<Button>();
            buttonEvent = buttonObject.GetComponent<EventTrigger>();
            clickSnd = transform.GetComponent<AudioSource>();

            // An empty buttonName keeps the sprites assigned in the inspector.
            if (buttonName != string.Empty)
            {
                // Texture names join buttonName, the language code with no decimals, and 1 for
                // normal or 2 for selected. For example, buttonName Play with lngCode 2 loads
                // Menus/GameMenu/Play21 and Play22.
                Texture2D bTex1 = ResourceData.Texture2DLoad("Menus/GameMenu/" + buttonName + MainVars.lngCode.ToString("0") + "1");
                Texture2D bTex2 = ResourceData.Texture2DLoad("Menus/GameMenu/" + buttonName + MainVars.lngCode.ToString("0") + "2");
                buttonNormal = Sprite.Create(bTex1, new Rect(0, 0, bTex1.width, bTex1.height), new Vector2(0.5f, 0.5f), 100.0f);
                buttonSelect = Sprite.Create(bTex2, new Rect(0, 0, bTex2.width, bTex2.height), new Vector2(0.5f, 0.5f), 100.0f);
                buttonObject.GetComponent<Image>().sprite = buttonNormal;
            }
            ButtonSet();
        }
    }

    /// <summary>
    /// Blinking runs only while both blinked and buttonSelected are set. Each blinkTime tick (0.2 s
    /// of unscaled time) flips the phase, and ButtonSet swaps the sprite to match.
    /// </summary>
    void Update()
    {
        if (blinked)
        {
            if (buttonSelected)
            {
                blinkTimer -= Time.unscaledDeltaTime;
                if (blinkTimer <= 0.0f)
                {
                    blinkTimer = blinkTime;
                    blinking = !blinking;
                    ButtonSet();
                }
            }
        }
    }

    public void SetControl(ClickFunction tFunc)
    {
        clickFunction = tFunc;
    }

    /// <summary>
    /// Must be called after changing any public flag for the change to reach the child Button, its
    /// image or its EventTrigger.
    /// </summary>
    public void ButtonSet()
    {
        if (!isStarted)
        {
            //Evitando o efeito perdido logo no inicio
            isStarted = true;
            // Seeding each private copy with the inverse of its public flag makes every comparison
            // below differ on the first call, so the initial state is applied in full.
            isActive = !buttonActive;
            isSelected = !buttonSelected;
            isEnabled = !buttonEnabled;
            isInteractable = !buttonInteractable;
        }
        // Without a resolved Button nothing is applied, and the copies keep their seeded values,
        // so a later call still applies every flag.
        if (buttonControl != null)
        {
            if (blinked)
            {
                // In blink mode, selection only starts or stops the blinking. The visible sprite
                // follows the blinking phase in the next block.
                if (buttonSelected != isSelected)
                {
                    if (buttonSelected)
                    {
                        // Blinking starts in the select phase and holds it for one blinkTime
                        // before the first flip.
                        blinking = true;
                        blinkTimer = blinkTime;
                    }
                    else
                    {
                        blinking = false;
                    }
                }
                // The sprite is swapped only when the phase changed since the last call, and only
                // if both sprites are set.
                if (lastBlinking != blinking)
                {
                    if ((buttonSelect != null) && (buttonNormal != null))
                    {
                        if (blinking)
                        {
                            buttonObject.GetComponent<Image>().sprite = buttonSelect;
                        }
                        else
                        {
                            buttonObject.GetComponent<Image>().sprite = buttonNormal;
                        }
                    }
                }
            }
            else
            {
                if (buttonSelected != isSelected)
                {
                    if ((buttonSelect != null) && (buttonNormal != null))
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
            }
            // buttonEnabled shows or hides the whole child object.
            if (buttonEnabled != isEnabled)
            {
                buttonObject.SetActive(buttonEnabled);
            }
            // The EventTrigger is live only when the button is both interactable and active. When
            // not interactable, the Button component stays enabled; when interactable, its enabled
            // flag follows buttonActive.
            if (buttonInteractable != isInteractable)
            {
                buttonControl.interactable = buttonInteractable;

                if (buttonEvent != null)
                {
                    buttonEvent.enabled = (buttonInteractable && buttonActive);
                }
                if (buttonInteractable)
                {
                    buttonControl.enabled = buttonActive;
                }
                else
                {
                    buttonControl.enabled = true;
                }
            }
            // The same rules are reapplied when only buttonActive changed.
            if (buttonActive != isActive)
            {
                if (buttonEvent != null)
                {
                    buttonEvent.enabled = (buttonInteractable && buttonActive);
                }
                if (buttonInteractable)
                {
                    buttonControl.enabled = buttonActive;
                }
                else
                {
                    buttonControl.enabled = true;
                }
            }
            // Recording the applied values here is what limits the next call to differences.
            lastBlinking = blinking;

            isActive = buttonActive;
            isSelected = buttonSelected;
            isEnabled = buttonEnabled;
            isInteractable = buttonInteractable;
        }
    }

    public void SetText(string sText)
    {
        if (buttonText != null)
        {
            buttonText.text = sText;
        }
    }
    /// <summary>
    /// clickEnabled blocks a re-entrant click while the callback runs. With no callback set, the
    /// click is ignored.
    /// </summary>
    public void ButtonClick()
    {
        if (clickEnabled)
        {
            if (clickFunction != null)
            {
                clickEnabled = false;
                clickFunction();
                clickEnabled = true;
            }
        }
    }
    /// <summary>
    /// The press sound plays only if the last applied state was interactable, active and enabled.
    /// It reads the private copies, so flags changed without calling ButtonSet are not seen.
    /// </summary>
    public void ButtonDown()
    {
        if (clickSnd != null)
        {
            if ((isInteractable) && (isActive) && (isEnabled))
            {
                clickSnd.Play();
            }
        }
    }
}
