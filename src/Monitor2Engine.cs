using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tower weather monitor: wind heading and speed with an arrow, the runway direction in use and
/// the precipitation level (0 none, 1 rain or snow, 2 storm).
/// </summary>
public class Monitor2Engine : MonoBehaviour {

	public Text windText;
	// Turned clockwise by the wind heading on the screen plane.
	public Transform windArrow;
	// One marker per runway direction; only the one in use is shown.
	public GameObject[] runwayObjects;
	// One object per precipitation level.
	public GameObject[] precipitationObjects;

	private int shownHeading = -1;
	private int shownSpeed = -1;
	private int shownRunway = -1;

	void Start() {
		Precipitation(0);
	}

	/// <summary>
	/// Called every frame while the heading eases toward a new wind; the text is rebuilt only when
	/// the whole degrees or knots change.
	/// </summary>
	public void SetWind(float heading, float speed, int runway) {
		int hdg = Mathf.RoundToInt(heading) % 360;
		int spd = Mathf.RoundToInt(speed);

		if(windArrow != null) {
			windArrow.localEulerAngles = new Vector3(0f, 0f, -heading);
		}

		if(hdg != shownHeading || spd != shownSpeed) {
			shownHeading = hdg;
			shownSpeed = spd;
			if(windText != null) {
				windText.text = hdg.ToString("000") + "° " + spd.ToString("0") + "KT";
			}
		}

		if(runway != shownRunway) {
			shownRunway = runway;
			if(runwayObjects != null) {
				for(int i = 0; i < runwayObjects.Length; i++) {
					if(runwayObjects[i] != null) {
						runwayObjects[i].SetActive(i == runway);
					}
				}
			}
		}
	}

	public void Precipitation(int level) {
		if(precipitationObjects != null) {
			for(int i = 0; i < precipitationObjects.Length; i++) {
				if(precipitationObjects[i] != null) {
					precipitationObjects[i].SetActive(i == level);
				}
			}
		}
	}
}
