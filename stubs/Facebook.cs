// Stand-in for the Facebook SDK for Unity (Facebook.Unity): not the SDK, only the calls the game
// makes. Init finishes at once and succeeds; ActivateApp (app-activation analytics) and LogOut are
// counted so that the host can see them.

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		/// <summary>How many times ActivateApp was called.</summary>
		public static int appActivations;
		/// <summary>How many times LogOut was called.</summary>
		public static int logOuts;

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() { appActivations++; }

		public static void LogOut() { logOuts++; }
	}
}
