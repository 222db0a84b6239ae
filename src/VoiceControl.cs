/*
 * Queues radio calls as spoken text with two subtitle lines and plays them one at a time, serving
 * the priority queue before the normal one. PlayMessage builds the text from language-table
 * phrases and appends it to a queue. While nothing is talking, Update takes the next unplayed
 * entry, folds later calls for the same flight into it and hands it to PlayVoice. isTalking then
 * stays set until speech ends and a short pause runs out, after which the subtitles clear.
 * hashSource sounds alongside any speech.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoiceControl : MonoBehaviour
{
    /// <summary>
    /// One queued call: flight key, voice index, text to speak and two subtitle lines; played marks
    /// entries already spoken or superseded.
    /// </summary>
    private class VoiceBuffer
    {
        public string flight = string.Empty;
        public bool played  = false;
        public int voice = 0;
        public string textSpeech;
        public string line1;
        public string line2;

        public VoiceBuffer(string tFlight, int tVoice, string tText, string tLine1, string tLine2) 
        { 
            flight = tFlight;
            voice = tVoice;
            textSpeech = tText;
            line1 = tLine1;
            line2 = tLine2;
        }
    }

    public MenuLabel[] labelBoxes;
    public AudioSource mainSource;
    public AudioSource hashSource;
    public TalkButton buttonTalk;
    /// <summary>
    /// Set by PlayVoice and cleared only when intervalTimer runs out; blocks dequeueing while set.
    /// </summary>
    public bool isTalking = false;
    /// <summary>
    /// Read positions into each queue; entries before them are done, and both reset to zero when
    /// the queues are emptied.
    /// </summary>
    private int voiceIndex = 0;
    private int priorityIndex = 0;
    /// <summary>
    /// Seconds still to wait after speech stops before the call counts as finished.
    /// </summary>
    private float intervalTimer = 0;
    /// <summary>
    /// Seconds since the last spoken call started, used to force the shared speech flag off after
    /// 10 seconds.
    /// </summary>
    private float totalTime = 0;

    private List<VoiceBuffer> voiceBuffer = new List<VoiceBuffer>();
    private List<VoiceBuffer> priorityBuffer = new List<VoiceBuffer>();

    /// <summary>
    /// Pause after spoken audio (1 s), versus subtitle-only display time (3 s) when no voice is
    /// used.
    /// </summary>
    private float intervalAmount = 1.0f;
    private float muteAmount = 3.0f;

    public void Start()
    {
        voiceBuffer.Clear();
        priorityBuffer.Clear();
    }
    public void Update()
    {
        // Dequeues only when neither this control nor the talk button is busy; at most one call
        // starts per frame.
        if (!isTalking && !buttonTalk.isTalking)
        {
            if (priorityIndex < priorityBuffer.Count)
            {
                if (priorityBuffer[priorityIndex].played == false)
                {
                    // Merges every later unplayed call for the same flight into this slot, so the
                    // newest content wins and the rest are skipped; three queued calls for one
                    // flight play once, with the third's text.
                    for (int i = priorityIndex + 1; i < priorityBuffer.Count; i++)
                    {
                        if (priorityBuffer[i].played == false && priorityBuffer[i].flight == priorityBuffer[priorityIndex].flight)
                        {
                            priorityBuffer[priorityIndex].flight = priorityBuffer[i].flight;
                            priorityBuffer[priorityIndex].voice = priorityBuffer[i].voice;
                            priorityBuffer[priorityIndex].textSpeech = priorityBuffer[i].textSpeech;
                            priorityBuffer[priorityIndex].line1 = priorityBuffer[i].line1;
                            priorityBuffer[priorityIndex].line2 = priorityBuffer[i].line2;
                            priorityBuffer[i].played = true;
                        }
                    }

                    // Normal-queue calls for this flight are marked played too, since the priority
                    // call replaces them.
                    for (int i = voiceIndex; i < voiceBuffer.Count; i++)
                    {
                        if (voiceBuffer[i].played == false && voiceBuffer[i].flight == priorityBuffer[priorityIndex].flight)
                        {
                            voiceBuffer[i].played = true;
                        }
                    }
                    PlayVoice(priorityBuffer[priorityIndex]);
                    buttonTalk.buttonClose = true;
                }
                // Advances past already-played entries as well, so superseded calls are skipped
                // without sounding.
                priorityIndex++;
            }
            else
            if (voiceIndex < voiceBuffer.Count)
            {
                if (voiceBuffer[voiceIndex].played == false)
                {
                    // Same merge as for the priority queue, limited to the normal queue.
                    for (int i = voiceIndex + 1; i < voiceBuffer.Count; i++)
                    {
                        if (voiceBuffer[i].played == false && voiceBuffer[i].flight == voiceBuffer[voiceIndex].flight)
                        {
                            voiceBuffer[voiceIndex].flight = voiceBuffer[i].flight;
                            voiceBuffer[voiceIndex].voice = voiceBuffer[i].voice;
                            voiceBuffer[voiceIndex].textSpeech = voiceBuffer[i].textSpeech;
                            voiceBuffer[voiceIndex].line1 = voiceBuffer[i].line1;
                            voiceBuffer[voiceIndex].line2 = voiceBuffer[i].line2;
                            voiceBuffer[i].played = true;
                        }
                    }
                    PlayVoice(voiceBuffer[voiceIndex]);
                    buttonTalk.buttonClose = true;
                }
                voiceIndex++;
            }
            else
            {
                // Both queues are exhausted, so they are cleared and both indexes reset, keeping
                // the lists from growing across calls.
                if (voiceBuffer.Count > 0 || priorityBuffer.Count > 0)
                {
                    voiceBuffer.Clear();
                    priorityBuffer.Clear();
                    voiceIndex = 0;
                    priorityIndex = 0;
                }
            }
        }

        if (isTalking)
        {
            if (intervalTimer > 0.0f)
            {
                // The pause counts down only after audio and speech have stopped, on unscaled time
                // so timeScale changes do not stretch it.
                if (mainSource.isPlaying == false && !TTSVoice.isTalking)
                {
                    intervalTimer -= Time.unscaledDeltaTime;
                }
                if (intervalTimer <= 0.0f)
                {
                    intervalTimer = 0.0f;
                    labelBoxes[0].SetText(string.Empty);
                    labelBoxes[1].SetText(string.Empty);
                    isTalking = false;
                    buttonTalk.buttonClose = false;
                }
            }
        }
        // hashSource runs exactly while the main source or the speech engine is sounding.
        if (mainSource.isPlaying || TTSVoice.isTalking)
        {
            if (!hashSource.isPlaying)
            {
                hashSource.Play();
            }
        }
        else
        {
            if (hashSource.isPlaying)
            {
                hashSource.Stop();
            }
        }
        // Once more than 10 s have passed since PlayVoice reset totalTime, the shared speech flag
        // is forced false.
        if (TTSVoice.isTalking)
        {
            totalTime += Time.unscaledDeltaTime;
            TTSVoice.isTalking &= (totalTime <= 10.0f);
        }
    }

    private void OnApplicationPause()
    {
        // Clears the shared speech flag so that after a pause the queue is not held waiting on it.
        TTSVoice.isTalking = false;
    }

    /// <summary>
    /// Builds one call and queues it; flight needs at least three characters, and a non-empty rwy
    /// at least two, or Substring throws.
    /// </summary>
    public void PlayMessage(int voice, string aptName, string agent, float timeOfDay, 
            string flight, bool isHeavy, string mainMessage, string rwy, string gate, 
            string via, string line1, string line2, bool invertCall, bool priority, bool sayDayTime)
    {
        string newAptName = string.Empty;
        if (aptName != string.Empty)
        {
            newAptName = LangData.GetStringSpeech(aptName);
        }

        string altAgent = newAptName + " " + agent;
        string altFlight = string.Empty;
        string altMessage = mainMessage;
        string finalText = string.Empty;

        // The language table can place the agent before the airport name.
        if (LangData.GetStringText("atc_inverted") == "yes")
        {
            altAgent = agent + " " + newAptName;
        }

        if (isHeavy)
        {
            finalText = string.Empty;
        }

        // Greeting by hour: above 0 through 12 is morning, above 12 through 19 evening, anything
        // else, including 0, night; 15 picks evening.
        if (sayDayTime)
        {
            string timeMessage = " " + LangData.GetStringSpeech("atc_night") + ",";
            if (timeOfDay > 0 && timeOfDay <= 12)
            {
                timeMessage = " " + LangData.GetStringSpeech("atc_morning") + ",";
            }
            if (timeOfDay > 12 && timeOfDay <= 19)
            {
                timeMessage = " " + LangData.GetStringSpeech("atc_evening") + ",";
            }
            altAgent += timeMessage;
        }
        else
        {
            // Without a greeting a comma follows the agent, except in inverted calls where the
            // message comes right after it.
            if (altAgent != string.Empty && !invertCall)
            {
                altAgent += ",";
            }
        }

        // The first three flight characters are an airline code spoken through the language table;
        // code HHH, or sayAirlines off, speaks only the characters after it.
        if (MainVars.sayAirlines)
        {
            if (flight.Substring(0, 3) == "HHH")
            {
                altFlight = " " + flight.Substring(3);
            }
            else
            {
                altFlight = " " + LangData.GetStringSpeech("atc_airline_" + flight.Substring(0, 3)) + " " + flight.Substring(3);
            }
        }
        else
        {
            altFlight = " " + flight.Substring(3);
        }

        // Runway is spoken from its first two characters plus a side word for an R, C or L third
        // character; "27L" gives 27 and the left phrase.
        if (rwy != string.Empty)
        {
            altMessage = mainMessage + " " + rwy.Substring(0, 2);
            if (rwy.Length > 2)
            {
                switch (rwy.Substring(2, 1))
                {
                    case "R":
                        altMessage += " " + LangData.GetStringSpeech("atc_right");
                        break;
                    case "C":
                        altMessage += " " + LangData.GetStringSpeech("atc_center");
                        break;
                    case "L":
                        altMessage += " " + LangData.GetStringSpeech("atc_left");
                        break;
                }
            }
        }

        if (gate != string.Empty)
        {
            // The gate's first character is looked up as its own atc_digit key and the rest
            // appended as is; digits in it are expanded later.
            altMessage = altMessage + " " + LangData.GetStringSpeech("atc_digit" + gate.Substring(0, 1)) + " " + gate.Substring(1);
        }

        if (via != string.Empty)
        {
            altMessage = altMessage + " " + LangData.GetStringSpeech("atc_via");
            // Each via character is looked up as atc_digit plus that character.
            for (int i = 0; i < via.Length; i++)
            {
                altMessage = altMessage + " " + LangData.GetStringSpeech("atc_digit" + via.Substring(i, 1));
            }
        }

        // Inverted calls put the flight last; otherwise it follows the agent.
        if (invertCall)
        {
            altMessage = altAgent + " " + altMessage + altFlight;
        }
        else
        {
            altMessage = altAgent + altFlight + " " + altMessage;
        }

        // Replaces each single digit with its spoken word padded by spaces, so numbers are read
        // digit by digit, "27" becoming the words for 2 and 7; other characters pass through.
        for (int i = 0; i < altMessage.Length; i++)
        {
            string textAux = altMessage.Substring(i, 1);
            for (int j = 0; j < 10; j++)
            {
                if (textAux == j.ToString("0"))
                {
                    textAux = " " + LangData.GetStringSpeech("atc_digit" + j.ToString("0")) + " ";
                    break;
                }
            }
            finalText += textAux;
        }

        if (priority)
        {
            // Text is trimmed and ends with a period; subtitles show HHH as N.
            priorityBuffer.Add(new VoiceBuffer(flight, voice, finalText.Trim() + ".", line1.Replace("HHH", "N"), 
                line2.Replace("HHH", "N")));
        }
        else
        {
            voiceBuffer.Add(new VoiceBuffer(flight, voice, finalText.Trim() + ".", line1.Replace("HHH", "N"),
                line2.Replace("HHH", "N")));
        }
    }

    private void PlayVoice(VoiceBuffer vBuffer)
    {
        isTalking = true;
        // With control3xCalls on, game speed returns to normal while a call plays.
        if (MainVars.control3xCalls)
        {
            Time.timeScale = 1;
        }
        // With speech available a 1 s pause follows the audio; without it the subtitles stay for
        // muteAmount seconds.
        if (TTSVoice.HaveVoices() && MainVars.pilotVoices)
        {
            intervalTimer = intervalAmount;
            totalTime = 0;
            TTSVoice.PlayVoice(vBuffer.textSpeech, vBuffer.voice, mainSource);
        }
        else
        {
            intervalTimer = muteAmount;
        }
        if (MainVars.pilotSubtitles)
        {
            labelBoxes[0].SetText(vBuffer.line1);
            labelBoxes[1].SetText(vBuffer.line2);
        }
    }
}
