// The AirportSelect scene, built as the engine would load it: AirportSelectControl with the
// objects and public fields its code reaches, the airport row template and the coin-pack window.
using UnityEngine;
using UnityEngine.UI;

public static class AirportSelectScene
{
	public static AirportSelectControl Build()
	{
		Host.NewScene();
		AirportSelectControl ctl = Host.Add<AirportSelectControl>("AirportSelect");
		ctl.imageUnchecked = Mark("unchecked");
		ctl.imageChecked = Mark("checked");
		// Only the leaderboard button (11) is wired by code; the other slots are empty here.
		ctl.buttonList = new ControlButton[12];
		ctl.buttonList[11] = Button("Leaderboard");
		ctl.mainPanel = Host.Add<ScrollRect>("MainPanel");
		ctl.wndPurchase = CoinWindow();
		ctl.gameAirportButton = Button("GameAirports");
		ctl.realAirportButton = Button("RealAirports");
		ctl.lockedObjects = Host.Obj("Locked");
		ctl.unlockedObjects = Host.Obj("Unlocked");
		ctl.simpleAircraftItems = Host.Obj("SimpleAircraft");
		ctl.ItemCheck = new Image[4];
		for (int i = 0; i < 4; i++) ctl.ItemCheck[i] = Host.Add<Image>("Check" + i);
		ctl.mainPanelForm = Host.Obj("Content", ctl.mainPanel.transform).transform;

		// The row template: image, name, selected and locked marks, pressed as a Button.
		GameObject row = Host.Obj("AirportItem");
		row.AddComponent<AirportSelectItemControl>();
		row.AddComponent<Button>();
		Host.Add<Image>("Image", row.transform);
		Host.Add<Text>("Text", row.transform);
		Host.Obj("Selected", row.transform);
		Host.Obj("Locked", row.transform);
		ctl.airportListField = row;

		ctl.airportImage = Host.Add<Image>("AirportImage", ctl.lockedObjects.transform);
		ctl.priceLabel = Host.Add<Text>("Price", ctl.lockedObjects.transform);
		ctl.levelShield = Host.Add<Image>("Shield", ctl.unlockedObjects.transform);
		ctl.levelText = Host.Add<Text>("Level", ctl.unlockedObjects.transform);
		ctl.levelBar = (RectTransform)Host.Obj("LevelBar", ctl.unlockedObjects.transform).transform;
		ctl.takeoffText = Host.Add<Text>("TakeOffs", ctl.unlockedObjects.transform);
		ctl.missedText = Host.Add<Text>("Missed", ctl.unlockedObjects.transform);
		ctl.fadeControl = Host.Fade();
		ctl.loadingBar = Host.Loading();
		ctl.coinSnd = Host.Add<AudioSource>("CoinSound");
		return ctl;
	}

	/// <summary>A menu button: the ControlButton over its "Button" child.</summary>
	public static ControlButton Button(string name)
	{
		ControlButton btn = Host.Add<ControlButton>(name);
		Host.Add<Button>("Button", btn.transform);
		return btn;
	}

	/// <summary>The coin-pack window with its "needed" text.</summary>
	public static PurchaseWindow CoinWindow()
	{
		PurchaseWindow wnd = Host.Window<PurchaseWindow>("PurchaseWindow");
		wnd.neededText = Host.Add<Text>("Needed", wnd.transform);
		return wnd;
	}

	static Sprite Mark(string name)
	{
		return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
	}
}
