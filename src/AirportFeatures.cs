/*
 * Writes the airport's feature list into the menu labels, one bulleted entry per label.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirportFeatures : MonoBehaviour
{
	// PUBLIC
	public MenuLabel[] menuLabels;

	// **************************************************************
	// 
	// **************************************************************
	public void SetAirport()
	{
		List<string> features = new List<string>();
		features.Clear();

		// ------------------------------------------------
		// set labels
		for (int i = 0; i < this.menuLabels.Length; i++)
		{
			// modify
			if (i < features.Count)
			{
				// A label whose index lies within the feature list shows "* " and that feature;
				// every other label is cleared.
				this.menuLabels[i].SetText("* " + features[i]);
			}
			else
			{
				this.menuLabels[i].SetText(string.Empty);
			}
		}

		// ------------------------------------------------
		features.Clear();
	}
	// **************************************************************
	//
	// **************************************************************
}
