// The Setup scene, built as the engine would load it: SetupControl with the objects its scripts
// look up and the public fields that the Inspector fills.
using UnityEngine;
using UnityEngine.UI;

public static class SetupScene
{
	/// <summary>The rows: 0 is the back button, row k+1 is ItemClick(k) for k = 0..35.</summary>
	public const int Rows = 37;

	/// <summary>
	/// SetupControl with its rows (each a "Button" child holding the Button and the check Image),
	/// the four test rows (ItemClick 27-30), the dialogs, the scroll panel, fade and loading bar.
	/// </summary>
	public static SetupControl Build()
	{
		Host.NewScene();
		SetupControl setup = Host.Add<SetupControl>("Setup");
		setup.imageChecked = new Sprite { name = "checked" };
		setup.imageUnchecked = new Sprite { name = "unchecked" };
		setup.fadeControl = Host.Fade();
		setup.loadingBar = Host.Loading();
		setup.buttonList = new GameObject[Rows];
		for (int i = 0; i < Rows; i++)
		{
			setup.buttonList[i] = Host.Obj("Row" + i);
			GameObject button = Host.Obj("Button", setup.buttonList[i].transform);
			button.AddComponent<Button>();
			if (i == 0) setup.buttonList[i].AddComponent<ControlButton>();
			else button.AddComponent<Image>();
		}
		setup.testItems = new[] { setup.buttonList[28], setup.buttonList[29], setup.buttonList[30], setup.buttonList[31] };
		setup.androidNotes = new[] { Host.Obj("AndroidNote") };
		setup.resetWnd = Host.Window<ResetWindow>("ResetWindow");
		setup.voicesWnd = Host.Window<VoicesWindow>("VoicesWindow");
		setup.voicesWnd.voicePanelForm = Host.Obj("Panel", setup.voicesWnd.transform.Find("Window")).transform;
		setup.voicesWnd.voiceListField = VoiceRow(setup.voicesWnd.voicePanelForm);
		setup.restoreWindow = Host.Window<RestoreDataWindow>("RestoreWindow");
		setup.norestoreWindow = Host.Window<RestoreDataWindow>("NoRestoreWindow");
		setup.mainPanel = Host.Add<ScrollRect>("MainPanel");
		return setup;
	}

	/// <summary>The voices window's row template (inactive): the voice name and its check image.</summary>
	static GameObject VoiceRow(Transform panel)
	{
		VoiceItemControl row = Host.Add<VoiceItemControl>("VoiceItem", panel);
		row.imageChecked = new Sprite { name = "voice checked" };
		row.imageUnchecked = new Sprite { name = "voice unchecked" };
		row.itemCheck = Host.Add<Image>("Check", row.transform);
		row.itemName = Host.Add<Text>("Name", row.transform);
		row.gameObject.SetActive(false);
		return row.gameObject;
	}
}
