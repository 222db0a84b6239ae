/*
 * Maps a world X/Z position onto a 2D plane: the offset from this object's position at Start,
 * scaled and inverted, plus a center.
 */
using UnityEngine;

public class MapPositionCalc : MonoBehaviour {

	public float centerX;
	public float centerY;
	float mapX;
	float mapY;
	public float mapScale=0.01f;
    
	// Use this for initialization
	void Start () {
	
        mapX = transform.position.x;
        mapY = transform.position.y;

	}
	
	public Vector3 CalcPos(float posX, float posZ) {
		// Example: mapX 100, posX 500, default scale and centerX 0 give 100 - 5 = 95.
		float newPosX = mapX - (posX*mapScale)+centerX;
		float newPosY = mapY - (posZ*mapScale)+centerY;
		return new Vector3(newPosX, newPosY, 0);
	}
}
