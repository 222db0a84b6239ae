/*
 * Connects the KKSpeech recognizer to a push-to-talk button and hands recognized phrases to the
 * button's aptModule. Start does the wiring only when MainVars.started is set and a recognizer
 * exists on the device: it hides the button, registers callbacks, asks for the supported
 * languages, gives the button StartRecord and StopRecord, and requests access. The button becomes
 * visible again only through the authorization and availability callbacks, and only if
 * MainVars.useVoice is set. Text is trimmed, upper-cased and passed through MainVars.NoAccent
 * before use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using KKSpeech;

public class SpeechControl : MonoBehaviour
{

    public GameObject voiceButton;
    public SpeechRecognizerListener listener;
    public TalkButton buttonScript;
    protected List<string> speechResults = new List<string>();
    
    void Start()
    {
        if (MainVars.started)
        {
            voiceButton.SetActive(false);
            if (SpeechRecognizer.ExistsOnDevice())
            {
                listener.onAuthorizationStatusFetched.AddListener(OnAuthorizationStatusFetched);
                listener.onAvailabilityChanged.AddListener(OnAvailabilityChange);
                listener.onErrorDuringRecording.AddListener(OnError);
                listener.onErrorOnStartRecording.AddListener(OnError);
                listener.onFinalResults.AddListener(OnFinalResult);
                listener.onPartialResults.AddListener(OnPartialResult);
                listener.onSupportedLanguagesFetched.AddListener(OnSupportedLanguagesFetched);
                SpeechRecognizer.GetSupportedLanguages();
                buttonScript = voiceButton.GetComponent<TalkButton>();
                buttonScript.SetTalkFunction(StartRecord,StopRecord);
                SpeechRecognizer.RequestAccess();
            }
        }
    }

    public void StartRecord()
    {
        // Partial results from one recording accumulate in speechResults, so the list is emptied
        // at each start.
        speechResults.Clear();
        SpeechRecognizer.StartRecording(false);
    }

    public void StopRecord()
    {
        SpeechRecognizer.StopIfRecording();
    }

    public void OnFinalResult(string result)
    {
        if (result.Trim().Length > 0)
        {
            string res = MainVars.NoAccent(result.Trim().ToUpper());
            // A final result replaces any partial ones, so SpeechCheck receives a single-entry
            // list.
            speechResults.Clear();
            speechResults.Add(res);
            buttonScript.aptModule.SpeechCheck(speechResults);
            if (TestVersion.isActive)
                Debug.LogError("UATC SPEECH: RESULT> "+res);
        }
    }

    private void OnPartialResult(string result)
    {
        if (result.Trim().Length > 0)
            speechResults.Add(MainVars.NoAccent(result.Trim().ToUpper()));
    }

    public void OnAvailabilityChange(bool available)
    {
        voiceButton.SetActive(available && MainVars.useVoice);
    }

    public void OnAuthorizationStatusFetched(AuthorizationStatus status)
    {
        switch (status)
        {
            case AuthorizationStatus.Authorized:
                voiceButton.SetActive(MainVars.useVoice);
                break;
            default:
                voiceButton.SetActive(false);
                break;
        }       
    }

    public void OnError(string error)
    {
        if (TestVersion.isActive)
            Debug.LogError("UATC SPEECH: ERROR> "+error);
    }
    public void OnSupportedLanguagesFetched(List<LanguageOption> options)
    {
        // The detection language comes from the localized speech strings whatever the options list
        // holds; an empty list hides the voice button.
        SpeechRecognizer.SetDetectionLanguage(LangData.GetStringSpeech("code_full"));
        if (TestVersion.isActive)
        {
            for(int n=0;n<options.Count;n++)
            {
                Debug.Log(options[n].id);
            }
            if (options.Count==0)
                Debug.Log("UATC: NOT LNG DETECTED");
        }
        if (options.Count==0)
        {
            voiceButton.SetActive(false);
        }
    }
}
