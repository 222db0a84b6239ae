/*
 * Plays crew announcements and cabin sounds. Each voice method works only when MainVars.crewVoices
 * is set: it stops this object's AudioSource, loads the named clip under Voices/Crew/ through
 * ResourceData.AudioLoad and plays it, cutting off any line in progress. Spark and belly sounds
 * ignore that setting and use the AudioSource on a child named Ambient, doing nothing if either is
 * absent.
 */
using UnityEngine;

public class FlightAttendant : MonoBehaviour {
	
	public void PlayDoors() {
		if(MainVars.crewVoices) {
			PlayVoice("doors");
		}
	}
	
	public void PlayInGate() {
		if(MainVars.crewVoices) {
			PlayVoice("stop");
		}
	}
	
	public void PlayOutGate() {
		if(MainVars.crewVoices) {
			PlayVoice("pushback");
		}
	}
	
	public void PlayDepart() {
		if(MainVars.crewVoices) {
			PlayVoice("Depart");
		}
	}
	
	public void PlayArrive(bool isAborted) {
		if(MainVars.crewVoices) {
			if(isAborted) {
				PlayVoice("abort");
			}
			else {
				PlayVoice("arrive");
			}
		}
	}
	
	public void PlayFail() {
		if(MainVars.crewVoices) {
			PlayVoice("fail");
		}
	}
	
	public void PlaySparks() {
		PlayAmbient("internal spark");
	}
	
	public void PlayBelly() {
		PlayAmbient("belly");
	}
	
	void PlayVoice(string voiceName) {
		AudioSource audioS = GetComponent<AudioSource>();
		if(audioS != null) {
			audioS.Stop();
			
			audioS.clip = ResourceData.AudioLoad("Voices/Crew/" + voiceName);
			audioS.Play();
		}
	}
	
	void PlayAmbient(string ambientName) {
		Transform trAmbient = transform.Find("Ambient");
		if(trAmbient != null) {
			AudioSource audioS = trAmbient.gameObject.GetComponent<AudioSource>();
			if(audioS != null) {
				audioS.Stop();
				
				audioS.clip = ResourceData.AudioLoad("Voices/Crew/" + ambientName);
				audioS.Play();
			}
		}
	}
}
