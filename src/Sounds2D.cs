/*
 * Passes aircraft state to each soundList entry and plays one-shot sounds on changes remembered
 * between calls: touch sounds when flight ends (unless acCollapsed is 3) and flap sounds when
 * flapPos changes, each for entries covering all aircraft or matching acType.
 */
using UnityEngine;

public class Sounds2D : MonoBehaviour
{
    public Engine2DList[] soundList;
    bool onFlight = false;
    int flapPosition = 0;
    bool isMuted = false;

    public void SetParams(int acType, int acStatus, int flapPos,int acPos,float acSpeed, float acPitch, bool acOnFlight, int acCollapsed, float engFactor, bool resetFlight)
    {
        // resetFlight clears the stored flight state and adopts flapPos, so neither sound fires on
        // this call.
        onFlight=onFlight & !resetFlight;
        if (resetFlight)
            flapPosition = flapPos;
        for (int n=0;n<soundList.Length;n++)
        {
            soundList[n].SetParams(acType,acStatus,acPos,acSpeed,acPitch, engFactor);
            if ((onFlight) & (!acOnFlight) & (acCollapsed!=3) & (soundList[n].isOnTouch))
            {
                if ((soundList[n].allAircraft)|(soundList[n].aircraftType==acType))
                    soundList[n].SetPlay();
            }
            if ((flapPosition!=flapPos) & (soundList[n].isFlap))
            {
                if ((soundList[n].allAircraft) | (soundList[n].aircraftType == acType))
                    soundList[n].SetPlay();
            }
        }
        flapPosition=flapPos;
        onFlight=acOnFlight;
        isMuted = false;
    }
    public void SetMute()
    {
        // isMuted makes SetMute stop the sounds only once until SetParams clears it.
        if (!isMuted)
        {
            isMuted = true;
            for (int n= 0; n < soundList.Length; n++)
            {
                soundList[n].SetStop();
            }
        }
    }
}
