/*
 * Starts the Facebook SDK when needed and logs the result, or reports app activation if it is
 * already running; LogOut acts only after initialization.
 */
using UnityEngine;
using Facebook.Unity;

public static class FBManager
{
	public static void FBStart()
	{
		if(!FB.IsInitialized) {
			FB.Init(FBInitCallback);
		}
		else {
			FB.ActivateApp();
		}
	}
	
	public static void LogOut()
	{
		if(FB.IsInitialized) {
			FB.LogOut();
		}
	}
	
	private static void FBInitCallback()
	{
		if(FB.IsInitialized) {
			FB.ActivateApp();
			Debug.Log("UATC: Facebook SDK Initialized");
		}
		else {
			Debug.Log("UATC: Failed to Initialize the Facebook SDK");
		}
	}

}
