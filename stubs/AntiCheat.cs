// Stand-in for the Anti-Cheat Toolkit's injection detector (CodeStage.AntiCheat.Detectors): not the
// toolkit. StartDetection keeps the callback; nothing is ever injected here, so it is never called.
using System;

namespace CodeStage.AntiCheat.Detectors
{
	public static class InjectionDetector
	{
		/// <summary>The callback given to StartDetection while detection runs, else null.</summary>
		public static Action<string> detectionCallback { get; private set; }

		public static void StartDetection(Action<string> callback) { detectionCallback = callback; }

		public static void StopDetection() { detectionCallback = null; }
	}
}
