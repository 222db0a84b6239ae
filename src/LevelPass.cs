/*
 * Plays a level-up animation and sound, with time scale reset to normal, and shows the shield for
 * the new level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPass : MonoBehaviour
{
	private Animator thisAnimation;
	public AudioSource soundEffect;
	public Image levelImage;

	// Use this for initialization
	private void Start ()
	{
		if (MainVars.started)
			thisAnimation = transform.GetComponent<Animator>();
	}

	public void StartAnimation(int cLevel)
	{
		Time.timeScale = 1f;
		SetShield (cLevel);

		if (thisAnimation != null)
			thisAnimation.SetTrigger ("Start");
		if (soundEffect != null)
			soundEffect.Play ();
	}

	private void SetShield(int tIndex)
	{
		float sShield;

		// Level 23 gives 2.3 and shows Level2; the index is capped at 9, so levels from 95 up all
		// show Level9.
		sShield = tIndex / 10f;

		if (sShield > 9f)
			sShield = 9f;

		Texture2D shTexture = ResourceData.Texture2DLoad ("Menus/Shields/Level" + sShield.ToString ("0"));
		levelImage.sprite = Sprite.Create (shTexture, new Rect (0,0, shTexture.width, shTexture.height), new Vector2(0.5f, 0.5f), 100);
	}

}
