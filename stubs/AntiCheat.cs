// Stand-in for the Anti-Cheat Toolkit's injection detector (CodeStage.AntiCheat.Detectors): not the
// toolkit. Nothing is ever injected here, so the callback given to StartDetection is never called.
using System;

namespace CodeStage.AntiCheat.Detectors
{
	public static class InjectionDetector
	{
		public static void StartDetection(Action<string> callback) { }

		public static void StopDetection() { }
	}
}
