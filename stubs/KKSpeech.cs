// Stand-in for the KKSpeech speech-recognition plugin (namespace KKSpeech): not the plugin. The
// device has a recognizer and the user grants access. The host speaks for the user with
// SpeechRecognizer.Hear(phrase): while recording, the phrase goes to the listeners in the scene as
// the final result, which ends the recording. Results go, as the device's messages would, to
// every active SpeechRecognizerListener in the scene; they arrive at once.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace KKSpeech
{
	public enum AuthorizationStatus { Authorized }

	public class LanguageOption
	{
		public readonly string id;
		public LanguageOption(string id) { this.id = id; }
	}

	public class SpeechRecognizerListener : MonoBehaviour
	{
		public UnityEvent<AuthorizationStatus> onAuthorizationStatusFetched = new UnityEvent<AuthorizationStatus>();
		public UnityEvent<bool> onAvailabilityChanged = new UnityEvent<bool>();
		public UnityEvent<string> onErrorDuringRecording = new UnityEvent<string>();
		public UnityEvent<string> onErrorOnStartRecording = new UnityEvent<string>();
		public UnityEvent<string> onFinalResults = new UnityEvent<string>();
		public UnityEvent<string> onPartialResults = new UnityEvent<string>();
		public UnityEvent<List<LanguageOption>> onSupportedLanguagesFetched = new UnityEvent<List<LanguageOption>>();
	}

	public static class SpeechRecognizer
	{
		static bool recording;
		static bool partialResults;

		/// <summary>The languages the device recognizes (locale ids); the host may change them.</summary>
		public static readonly List<string> supportedLanguages = new List<string> { "en-US", "en-GB", "es-ES", "pt-BR", "pt-PT" };
		/// <summary>The last language set with SetDetectionLanguage.</summary>
		public static string detectionLanguage { get; private set; }

		public static bool ExistsOnDevice() { return true; }

		public static bool IsRecording() { return recording; }

		public static void RequestAccess()
		{
			foreach (SpeechRecognizerListener l in Listeners()) l.onAuthorizationStatusFetched.Invoke(AuthorizationStatus.Authorized);
			foreach (SpeechRecognizerListener l in Listeners()) l.onAvailabilityChanged.Invoke(true);
		}

		public static void GetSupportedLanguages()
		{
			foreach (SpeechRecognizerListener l in Listeners())
			{
				var options = new List<LanguageOption>();
				foreach (string id in supportedLanguages) options.Add(new LanguageOption(id));
				l.onSupportedLanguagesFetched.Invoke(options);
			}
		}

		public static void SetDetectionLanguage(string languageID) { detectionLanguage = languageID; }

		public static void StartRecording(bool shouldCollectPartialResults)
		{
			if (recording)
			{
				foreach (SpeechRecognizerListener l in Listeners()) l.onErrorOnStartRecording.Invoke("Already recording");
				return;
			}
			recording = true;
			partialResults = shouldCollectPartialResults;
		}

		public static void StopIfRecording() { recording = false; }

		/// <summary>The user says phrase. While recording, the listeners get it as a partial result
		/// (if asked for) and then as the final result, which ends the recording. Returns whether
		/// it was heard.</summary>
		public static bool Hear(string phrase)
		{
			if (!recording) return false;
			recording = false;
			List<SpeechRecognizerListener> listeners = Listeners();
			if (partialResults)
				foreach (SpeechRecognizerListener l in listeners) l.onPartialResults.Invoke(phrase);
			foreach (SpeechRecognizerListener l in listeners) l.onFinalResults.Invoke(phrase);
			return true;
		}

		static List<SpeechRecognizerListener> Listeners()
		{
			var r = new List<SpeechRecognizerListener>();
			foreach (GameObject root in Engine.RootObjects) r.AddRange(root.GetComponentsInChildren<SpeechRecognizerListener>());
			return r;
		}
	}
}
