using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Tower flight list monitor: a copy of the flight board rows, one line per aircraft in the
/// columns below. AirportControl clears it before each list fill and adds the rows in board order;
/// rows past the screen (the shortest column) are kept but not shown.
/// </summary>
public class Monitor3Engine : MonoBehaviour {

	private class MonitorRow {
		public string flightName;
		public string iconPath;
		public int status;
		public bool canLand;
		public string gateName;
		public bool isDelayed;
	}

	public Text flightColumn;
	public Text statusColumn;
	public Text gateColumn;
	public Text delayColumn;
	// Airline logo per line.
	public Image[] iconList;
	public int maxLines = 10;

	private List<MonitorRow> dataList = new List<MonitorRow>();

	void Start() {
		Refresh();
	}

	public void DataClear() {
		dataList.Clear();
		Refresh();
	}

	public void DataAdd(string flightName, string flightCode, string iconPath, int status, bool canLand, string gateName, bool isDelayed) {
		MonitorRow row = new MonitorRow();
		row.flightName = flightName;
		row.iconPath = iconPath;
		row.status = status;
		row.canLand = canLand;
		row.gateName = gateName;
		row.isDelayed = isDelayed;
		dataList.Add(row);

		if(dataList.Count <= maxLines) {
			Refresh();
		}
	}

	private void Refresh() {
		string flights = string.Empty;
		string states = string.Empty;
		string gates = string.Empty;
		string delays = string.Empty;
		int lines = Mathf.Min(dataList.Count, maxLines);

		for(int i = 0; i < lines; i++) {
			if(i > 0) {
				flights += "\n";
				states += "\n";
				gates += "\n";
				delays += "\n";
			}
			flights += ShowName(dataList[i].flightName);
			states += StatusText(dataList[i].status, dataList[i].canLand);
			gates += dataList[i].gateName;
			if(dataList[i].isDelayed) {
				delays += LangData.GetStringText("menu_timetable_status_delayed");
			} else {
				delays += LangData.GetStringText("menu_timetable_status_ontime");
			}
		}

		if(flightColumn != null) {
			flightColumn.text = flights;
		}
		if(statusColumn != null) {
			statusColumn.text = states;
		}
		if(gateColumn != null) {
			gateColumn.text = gates;
		}
		if(delayColumn != null) {
			delayColumn.text = delays;
		}

		if(iconList != null) {
			for(int i = 0; i < iconList.Length; i++) {
				if(iconList[i] != null) {
					if(i < lines) {
						iconList[i].sprite = ResourceData.SpriteLoad(dataList[i].iconPath);
						iconList[i].gameObject.SetActive(true);
					} else {
						iconList[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// "HHH" registrations are shown as "N...", as on the flight board.
	/// </summary>
	private string ShowName(string name) {
		if(name != null && name.Length > 3 && name.Substring(0, 3) == "HHH") {
			return "N" + name.Substring(3);
		}
		return name;
	}

	/// <summary>
	/// One-line status, with the flight board's texts for the aircraft status.
	/// </summary>
	private string StatusText(int status, bool canLand) {
		switch(status) {
			case 0:
				if(canLand) {
					return LangData.GetStringText("menu_landing");
				}
				return LangData.GetStringText("menu_app");
			case 1:
				return LangData.GetStringText("menu_missed");
			case 2:
				return LangData.GetStringText("menu_taxi");
			case 3:
				return LangData.GetStringText("menu_cross");
			case 4:
				return LangData.GetStringText("menu_waiting_gate");
			case 5:
			case 6:
				return LangData.GetStringText("menu_gate");
			case 7:
				return LangData.GetStringText("menu_pushback");
			case 8:
				return LangData.GetStringText("menu_waiting_taxi");
			case 9:
				return LangData.GetStringText("menu_taxi");
			case 10:
				return LangData.GetStringText("menu_waiting_takeoff");
			case 11:
				return LangData.GetStringText("menu_aligning");
			case 12:
				return LangData.GetStringText("menu_aligned");
			case 13:
				return LangData.GetStringText("menu_takeoff");
			case 14:
				return LangData.GetStringText("menu_departure");
			case 15:
			case 16:
			case 17:
			case 18:
				return LangData.GetStringText("menu_emergency");
		}
		return string.Empty;
	}
}
