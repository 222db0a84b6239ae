/*
 * Alternates the emission map of each listed material between two textures on its own timer. Every
 * blinkTime seconds an entry's blinkStatus flips, and the material gets lights1 or lights2 at that
 * entry's mapIndex, so both arrays must cover every mapIndex used. Timers run only while the game
 * is started and not paused.
 */
using System;
using UnityEngine;

public class BlinkMaterial : MonoBehaviour
{
    // Если задано значение, переключать эмиссионные карты (по индексу)
    public Texture[] lights1;
    public Texture[] lights2;
    [Serializable]
    public class BlinkLights
    {
        public Material material;
        public int mapIndex;
        public float blinkTimer;
        public bool blinkStatus;
        public float blinkTime = 0.3f;
    }
    public BlinkLights[] lightData;

    void Update()
    {
        if (MainVars.started && (lightData != null) && (!MainVars.GamePaused))
        {
            for (int i = 0; i < lightData.Length; i++)
            {
                lightData[i].blinkTimer -= Time.deltaTime;
                if (lightData[i].blinkTimer <= 0.0f)
                {
                    // Resetting to blinkTime instead of adding it drops any overshoot, so a long
                    // frame delays the next flip rather than shortening it.
                    lightData[i].blinkTimer = lightData[i].blinkTime;
                    lightData[i].blinkStatus = !lightData[i].blinkStatus;
                    if (lightData[i].blinkStatus)
                    {
                        lightData[i].material.SetTexture("_EmissionMap", lights1[lightData[i].mapIndex]);
                    }
                    else
                    {
                        lightData[i].material.SetTexture("_EmissionMap", lights2[lightData[i].mapIndex]);
                    }
                }
            }
        }
    }
}
