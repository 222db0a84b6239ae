/*
 * Sets volume and pitch for engine-related sounds from aircraft speed. SetParams picks the
 * soundData entry for the window position and blends volume linearly between the min and max speed
 * points. Engine sounds then scale volume by engFactor and take either pitch 1 or the given pitch.
 * Flap sounds use minimum volume at pitch 1, and other sounds blend pitch the same way as volume.
 * A zero volume or pitch stops the source.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Engine2DData {
	public Engine2DVars volumeData;
	public Engine2DVars pitchData;
}

[System.Serializable]
public class Engine2DList 
{
	public AudioSource audioSource;
	public bool isEngine;
	public bool isFixedPitch;
	public bool isOnTouch;
	public bool inTakeoff;
	public bool isFlap;
	public bool allAircraft = true;
	public int aircraftType;
	public Engine2DData[] soundData;
	
	public void SetParams(int acType, int acStatus, int wndPos, float acSpeed, float acPitch, float engFactor) 
	{
		float vol = 0;
		float pit = 0;

		// When the type neither matches nor allAircraft is set, vol and pit stay 0 and the source
		// is stopped below.
		if(allAircraft || aircraftType == acType) {
			int wPos = wndPos;
			// Window positions past the table reuse its last entry.
			if(wPos >= soundData.Length) {
				wPos = soundData.Length - 1;
			}
			
			if(acSpeed <= soundData[wPos].volumeData.minSpeed) {
				vol = soundData[wPos].volumeData.minValue;
			}
			else if(acSpeed >= soundData[wPos].volumeData.maxSpeed) {
				vol = soundData[wPos].volumeData.maxValue;
			}
			else if((soundData[wPos].volumeData.maxSpeed - soundData[wPos].volumeData.minSpeed) <= 0.0f || 
			        (soundData[wPos].volumeData.maxSpeed - soundData[wPos].volumeData.minSpeed) > 0.0f) {
				// From minSpeed 50 to maxSpeed 150 mapping 0.2 to 1.0, a speed of 100 gives 0.6.
				vol = soundData[wPos].volumeData.minValue + (acSpeed - soundData[wPos].volumeData.minSpeed) 
					* (soundData[wPos].volumeData.maxValue - soundData[wPos].volumeData.minValue) 
					/ (soundData[wPos].volumeData.maxSpeed - soundData[wPos].volumeData.minSpeed);
			}
			
			if(isEngine) {
				vol *= engFactor;
				if(isFixedPitch) {
					pit = 1.0f;
				}
				else {
					pit = acPitch;
				}
				
				// Takeoff-only engine sounds are silenced unless acStatus is 1, 13 or 14.
				if(acStatus != 1 && acStatus != 13 && acStatus != 14 && inTakeoff) {
					vol = 0.0f;
				}
			}
			else if(isFlap) {
				vol = soundData[wPos].volumeData.minValue;
				pit = 1.0f;
			}
			else {
				if(acSpeed <= soundData[wPos].pitchData.minSpeed) {
					pit = soundData[wPos].pitchData.minValue;
				}
				else if(acSpeed >= soundData[wPos].pitchData.maxSpeed) {
					pit = soundData[wPos].pitchData.maxValue;
				}
				else if((soundData[wPos].pitchData.maxSpeed - soundData[wPos].pitchData.minSpeed) <= 0.0f || 
				        (soundData[wPos].pitchData.maxSpeed - soundData[wPos].pitchData.minSpeed) > 0.0f) {
					pit = soundData[wPos].pitchData.minValue + (acSpeed - soundData[wPos].pitchData.minSpeed) 
							* (soundData[wPos].pitchData.maxValue - soundData[wPos].pitchData.minValue) 
							/ (soundData[wPos].pitchData.maxSpeed - soundData[wPos].pitchData.minSpeed);
				}
			}
			
			if(vol > 1.0f) {
				vol = 1.0f;
			}
			if(vol < 0.0f) {
				vol = 0.0f;
			}
			if(pit < 0.0f) {
				pit = 0.0f;
			}
		}

		if(pit <= 0.0f || vol <= 0.0f) {
			SetStop();
		}
		else {
			audioSource.volume = vol;
			audioSource.pitch = pit;
			// Touch and flap sounds get volume and pitch here but are not started by this method.
			if(!audioSource.isPlaying && !isOnTouch && !isFlap) {
				audioSource.Play();
			}
		}
	}
	
	public void SetPlay() 
	{
		audioSource.Play();
	}
	
	public void SetStop() 
	{
		if(audioSource.isPlaying) {
			audioSource.Stop();
		}
	}
}
