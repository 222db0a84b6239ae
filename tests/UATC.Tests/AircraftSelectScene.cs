// The AircraftSelect scene, built as the engine would load it: AircraftSelectControl with the
// objects and public fields its code reaches, the row templates and the coin-pack window; and the
// livery list prefabs Aircraft/AircraftList/{Normal,Detailed}/List1Menu with the preview models.
using UnityEngine;
using UnityEngine.UI;

public static class AircraftSelectScene
{
	public const string ModelPath = "Aircraft/Models/";

	public static AircraftSelectControl Build()
	{
		Host.NewScene();
		RegisterLists();
		AircraftSelectControl ctl = Host.Add<AircraftSelectControl>("AircraftSelect");
		ctl.buttonList = new ControlButton[0];
		ctl.titleText = Host.Add<Text>("Title");
		ctl.mainPanel = Host.Add<ScrollRect>("MainPanel");
		ctl.liveryPanel = Host.Add<ScrollRect>("LiveryPanel");
		ctl.wndPurchase = AirportSelectScene.CoinWindow();
		ctl.purchaseObjects = Host.Obj("Purchase");
		ctl.priceText = Host.Add<Text>("Price", ctl.purchaseObjects.transform);
		ctl.simpleAircraftItems = Host.Obj("SimpleAircraft");
		ctl.simpleAircraftButton = AirportSelectScene.Button("Simple");
		ctl.detailedAircraftButton = AirportSelectScene.Button("Detailed");
		ctl.mainPanelForm = Host.Obj("Content", ctl.mainPanel.transform).transform;
		ctl.liveryPanelForm = Host.Obj("Content", ctl.liveryPanel.transform).transform;
		ctl.aircraftPosition = Host.Obj("AircraftPosition").transform;

		// Aircraft rows: [0] for a model without comments, [1] with a second line.
		ctl.aircraftListField = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject row = Host.Obj("AircraftItem" + i);
			row.AddComponent<AircraftSelectItemControl>();
			row.AddComponent<Button>();
			Host.Add<Text>("Title", row.transform);
			if (i == 1) Host.Add<Text>("Line1", row.transform);
			Host.Obj("Selected", row.transform);
			ctl.aircraftListField[i] = row;
		}

		// The livery row: logo, description, selected mark, lock and the on/off option button.
		GameObject livery = Host.Obj("LiveryItem");
		AircraftLiveryItemControl item = livery.AddComponent<AircraftLiveryItemControl>();
		item.selectedImage = Sprite.Create(new Texture2D(1, 1) { name = "on" }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
		item.unselectedImage = Sprite.Create(new Texture2D(1, 1) { name = "off" }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
		livery.AddComponent<Button>();
		Host.Add<Image>("Image", livery.transform);
		Host.Add<Text>("DescriptionText", Host.Obj("Description", livery.transform).transform);
		Host.Obj("Selected", livery.transform);
		Host.Obj("Locker", livery.transform);
		Host.Add<Image>("OptionField", livery.transform).gameObject.AddComponent<Button>();
		ctl.liveryListField = livery;

		ctl.fadeControl = Host.Fade();
		ctl.loadingBar = Host.Loading();
		return ctl;
	}

	/// <summary>
	/// The menu lists of List1 (airports 0 and 3): Normal holds the ATR 72 and the B737, Detailed the
	/// A320, each model with its liveries (product ids of the store's list) and its preview model.
	/// </summary>
	static void RegisterLists()
	{
		Resources.Register("Aircraft/AircraftList/Normal/List1Menu", List(
			Model("ATR 72", "ATR72", Livery("atr72_0", "AAL"), Livery("atr72_1", "AAA")),
			Model("B737", "B737", Livery("b737_0", "AAL"), Livery("b737_1", "AAA"), Livery("b737_2", "HHH"))));
		Resources.Register("Aircraft/AircraftList/Detailed/List1Menu", List(
			Model("A320", "A320", Livery("a320_0", "AAL"), Livery("a320_1", "AAA"))));
	}

	static GameObject List(params ModelListData[] models)
	{
		GameObject list = Host.Obj("List");
		GameObject liveries = Host.Obj("Liveries", list.transform);
		liveries.AddComponent<SceneData>();
		foreach (ModelListData m in models) m.transform.SetParent(liveries.transform, false);
		return list;
	}

	static ModelListData Model(string model, string prefix, params AircraftLiveries[] liveries)
	{
		ModelListData data = Host.Add<ModelListData>(model);
		data.aircraftModel = model;
		data.comments = string.Empty;
		data.meshPath = ModelPath;
		foreach (AircraftLiveries l in liveries)
		{
			l.objectPrefix = prefix;
			l.transform.SetParent(data.transform, false);
		}
		GameObject mesh = Host.Obj(prefix);
		Resources.Register(ModelPath + prefix, mesh);
		return data;
	}

	static AircraftLiveries Livery(string productID, string icao)
	{
		AircraftLiveries l = Host.Add<AircraftLiveries>(productID);
		l.productID = productID;
		l.ICAO = icao;
		l.comments = string.Empty;
		l.Textures = new AircraftLiveries.Livery[0];
		return l;
	}
}
