/*
 * Wraps an Animator that plays fade transitions and relays the end of each fade to one of two
 * callbacks. SetControl must run before any fade, since it is what fetches the Animator. FadeIn
 * and FadeOut both lock input, but only EndFadeIn unlocks it, so input stays locked after a
 * fade-out.
 */
using UnityEngine;

public class FadeControl : MonoBehaviour
{
	public delegate void InFunction();
	public delegate void OutFunction();

	private InFunction inFunction;
	private OutFunction outFunction;

	private Animator fadeControl;

	public void SetControl(InFunction inFunc, OutFunction outFunc)
	{
		fadeControl = gameObject.GetComponent<Animator> ();
		inFunction = inFunc;
		outFunction = outFunc;
	}
	
	public void FadeIn()
	{
		MainVars.InputLocked = true;
		fadeControl.SetTrigger("FadeIn");
	}
	
	public void FadeOut()
	{
		MainVars.InputLocked = true;
		fadeControl.SetTrigger("FadeOut");
	}
	
	public void FadeMid()
	{
		fadeControl.SetTrigger("FadeMid");
	}
	
	public void FadeFull()
	{
		fadeControl.SetTrigger("FadeFull");
	}
	
	public void EndFadeIn()
	{
		MainVars.InputLocked = false;
		if (inFunction != null)
			inFunction();
	}
	
	public void EndFadeOut()
	{
		if (outFunction != null)
			outFunction();
	}
}
