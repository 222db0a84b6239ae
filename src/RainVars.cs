/*
 * Drives rain and snow effects. Each frame while the game is started, it keeps the rain particle
 * object 10 units above the main camera. While rain audio plays, it applies rainVolume to the rain
 * and thunder sounds. The public methods start and stop the particle systems, the sounds, the
 * clouds through DayControl, and the MainVars.rainWater flag.
 */
using UnityEngine;

public class RainVars : MonoBehaviour {
    public DayControl weatherData;
    public GameObject rainParticles;
    public ParticleSystem rainShape;
    public ParticleSystem snowShape;
    public bool isRaining;
    public bool isDanger;
    public AudioSource audioRain;
    public AudioSource audioThunder;
    public float rainVolume;

    private void Update() {
        //WHILE RAIN IS HAPPENING, ALWAYS PART OF CAMERA, ON FIXED HEIGHT
        if (MainVars.started) {
            Vector3 newPos = Camera.main.transform.position;
            rainParticles.transform.position = new Vector3(newPos.x, newPos.y + 10f, newPos.z);

            //LOOP RAIN
            if (audioRain!=null) {
                if (audioRain.isPlaying) {
                    // When MainVars.isLoud is set the volume drops to a fifth, so 0.5 becomes 0.1;
                    // thunder gets the same value but is only updated while rain audio is playing.
                    float rainVolum = rainVolume;
                    if (MainVars.isLoud) {
                        rainVolum = rainVolum*0.2f;
                    }
                    audioRain.volume = rainVolum;
                    if (audioThunder != null) {
                        audioThunder.volume = rainVolum;
                    }
                }
            }
        }
    }

    //RAIN/WIND/SNOW INIT
    public void RainClouds() {
        weatherData.SetClouds();
    }

    public void RainPlay() {
        if (audioRain != null) {
            audioRain.Play();
        }
        if (rainShape != null) {
            rainShape.Play();
        }
    }

    public void GroundRain() {
        MainVars.rainWater = true;
    }

    public void SnowPlay() {
        if (snowShape != null) {
            snowShape.Play();
        }
    }

    //RAIN/WIND/SNOW END
    public void RainStop() {
        if (audioRain != null) {
            audioRain.Stop();
        }
        if (rainShape != null) {
            rainShape.Stop();
        }
        weatherData.ClearClouds();
        MainVars.rainWater = false;
    }

    /// <summary>
    /// Unlike RainStop, this leaves MainVars.rainWater unchanged.
    /// </summary>
    public void SnowStop() {
        if (snowShape != null) {
            snowShape.Stop();
        }
        weatherData.ClearClouds();
    }

    public void ThunderPlay() {
        if (audioThunder != null) {
            audioThunder.Play();
        }
    }

    /// <summary>
    /// Clear removes particles already emitted, so the effect vanishes at once instead of fading
    /// out; only systems that are still playing are cleared.
    /// </summary>
    public void ClearAll() {
        if (rainShape.isPlaying) {
            rainShape.Clear();
        }
        if (snowShape.isPlaying) {
            snowShape.Clear();
        }

    }
}
