// Stand-in for the Facebook SDK for Unity (Facebook.Unity): not the SDK, only the calls the game
// makes. Init finishes at once and succeeds; ActivateApp (app-activation analytics) and LogOut do
// nothing.

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() { }

		public static void LogOut() { }
	}
}
