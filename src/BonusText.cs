/*
 * Shows a bonus message by loading a texture, by name, from the game menu resources into the
 * Window child's image and firing the Animator's Bonus trigger. Start caches both components only
 * when the game has started.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusText : MonoBehaviour
{
    Animator thisAnimation = null;
    Image thisImage = null;

    void Start()
    {
        if (MainVars.started)
        {
            thisAnimation = transform.GetComponent<Animator>();
            thisImage = transform.Find("Window").gameObject.GetComponent<Image>();
        }
    }

    public void MsgStart(string msgName)
    {
        Texture2D thisTexture = ResourceData.Texture2DLoad("Menus/GameMenu/" + msgName);
        thisImage.sprite = Sprite.Create(thisTexture, new Rect(0, 0, thisTexture.width, thisTexture.height), new Vector2(0.5f, 0.5f), 100.0f);

        // Resets timeScale to 1, which resumes scaled time if it was stopped.
        Time.timeScale = 1;

        if (thisAnimation != null)
        {
            thisAnimation.SetTrigger("Bonus");
        }
    }
}
