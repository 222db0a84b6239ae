/*
 * Holds inspector data for one aircraft's liveries: identifying strings, main texture names and an
 * array of Livery entries, each naming a material slot, target object, texture path and night
 * option.
 */
using UnityEngine;

public class AircraftLiveries : MonoBehaviour
{
    [System.Serializable]
    public class Livery
    {
        public int materialIndex = 0;
        public bool useSecondTexture = false;
        public string aircraftObject = string.Empty;
        public bool nightTexture = true;
        public string texturePath = string.Empty;
    }

    public string comments;
    public string productID = string.Empty;
    public string objectPrefix = string.Empty;
    public string lightPrefix = string.Empty;
    public string ICAO = string.Empty;
    public string mainTexture = string.Empty;
    public string mainTexture2 = string.Empty;
    public bool Selected;

    /// <summary>
    /// Appends ICAO to a fixed folder, so an ICAO of "XYZ" gives "Aircraft/Logos/XYZ".
    /// </summary>
    public string IconPath()
    {
        return "Aircraft/Logos/" + ICAO;
    }

    public Livery[] Textures;
}
