// The scenes and prefabs that the scripts name, built in code with only the objects, names, tags
// and field values that the scripts look up. Art and sound are blank placeholders.
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	static readonly AudioClip Click = new AudioClip("Click", 0.2f);

	public static void Register()
	{
		Engine.AddPrefab("Prefabs/General/SoundsBank", SoundsBankPrefab);
		Engine.AddPrefab("Prefabs/General/ParticlesBank", ParticlesBankPrefab);
		Engine.AddScene("LoadScene", LoadScene);
		Engine.AddScene("MenuScene", MenuScene);
		Engine.AddScene("SelectLevelScene", SelectLevelScene);
		Engine.AddPrefab("Prefabs/SelectLevel/UserAvatar", UserAvatarPrefab);
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static void Camera()
	{
		GameObject camera = Make("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}

	static UILabel Label(string name, GameObject parent, int text)
	{
		GameObject go = Make(name, parent);
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<LanguageAsset>().IDTraduction = text;
		return label;
	}

	/// <summary>A button with its sound and, when it has them, its text and the method it names.</summary>
	static GameObject Button(string name, GameObject parent, int text, GameObject target, string method, PlaySound.Trigger trigger = PlaySound.Trigger.OnClick)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<UISprite>();
		PlaySound sound = go.AddComponent<PlaySound>();
		sound.audioClip = Click;
		sound.trigger = trigger;
		if (text >= 0)
			Label(name + "Label", go, text);
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = method;
		return go;
	}

	static GameObject SoundsBankPrefab()
	{
		GameObject go = new GameObject("SoundsBank");
		SoundsBank bank = go.AddComponent<SoundsBank>();
		foreach (FieldInfo f in typeof(SoundsBank).GetFields())
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(bank, new AudioClip(f.Name, 1f));
		return go;
	}

	static GameObject Particle(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<Renderer>();
		return go;
	}

	static GameObject ParticlesBankPrefab()
	{
		GameObject go = new GameObject("ParticlesBank");
		go.AddComponent<DontDestroyOnLoad>();
		ParticlesBank bank = go.AddComponent<ParticlesBank>();
		foreach (FieldInfo f in typeof(ParticlesBank).GetFields())
			if (f.FieldType == typeof(GameObject))
				f.SetValue(bank, Particle(f.Name));
		return go;
	}

	static void LoadScene()
	{
		Camera();
		Make("LoadManager").AddComponent<LoadManager>();
	}

	static void MenuScene()
	{
		Camera();
		GameObject root = Make("UI Root");
		MainMenuDirector director = Make("MainMenuDirector").AddComponent<MainMenuDirector>();
		GameObject panel = Make("MainPanel", root);
		MainMenuManager menu = panel.AddComponent<MainMenuManager>();
		menu.Root = root.AddComponent<UIRoot>();
		menu.Background = Make("Background", panel).AddComponent<UITexture>();
		menu.Tittle = Make("Tittle", panel).AddComponent<UISprite>();
		menu.ButtonPlay = Button("ButtonPlay", panel, 0, panel, "GoPlay");
		menu.ButtonFacebook = Button("ButtonFacebook", panel, 1, panel, "OnLoginFacebook", PlaySound.Trigger.OnPress);
		Button("ButtonReset", panel, 3, panel, "OnReset");
		menu.ButtonGift = Button("ButtonGift", panel, -1, panel, "OnGift", PlaySound.Trigger.OnMouseOver);
		menu.SpriteGift = menu.ButtonGift.GetComponent<UISprite>();
		GameObject connecting = Make("ConnectingFacebookPanel", root);
		connecting.AddComponent<UIPanel>().alpha = 0;
		Label("LabelConnecting", connecting, 2);
		connecting.SetActive(false);
		director.MainPanel = menu;
		director.ConnectingFacebookPanel = connecting;
	}

	static T Panel<T>(string name, GameObject parent, bool active) where T : Component
	{
		GameObject go = Make(name, parent);
		go.AddComponent<UIPanel>();
		T script = go.AddComponent<T>();
		go.SetActive(active);
		return script;
	}

	static UILabel Text(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<UILabel>();
	}

	static GameObject UserAvatarPrefab()
	{
		GameObject go = new GameObject("UserAvatar");
		go.AddComponent<UIPanel>();
		UserProfile user = go.AddComponent<UserProfile>();
		user.TextureAvatar = Make("TextureAvatar", go).AddComponent<UITexture>();
		user.SpriteFrame = Make("SpriteFrame", go).AddComponent<UISprite>();
		return go;
	}

	/// <summary>A Level&lt;n&gt; button on the map for each level of Levels/Level.txt.</summary>
	static void LevelButton(int n, GameObject map)
	{
		GameObject go = Make("Level" + n, map, -600 + 300 * (n - 1), n % 2 == 0 ? 150 : -150);
		LevelMenu level = go.AddComponent<LevelMenu>();
		level.Background = Make("Background", go).AddComponent<UISprite>();
		level.Star1 = Make("Star1", go, -20, -30).AddComponent<UISprite>();
		level.Star2 = Make("Star2", go, 0, -30).AddComponent<UISprite>();
		level.Star3 = Make("Star3", go, 20, -30).AddComponent<UISprite>();
		level.LabelLevel = Text("LabelLevel", go);
		level.Unlock = Make("Unlock", go);
		level.LabelStarsUnlock = Text("LabelStarsUnlock", level.Unlock);
	}

	static void SelectLevelScene()
	{
		Camera();
		GameObject root = Make("UI Root");
		root.AddComponent<UIRoot>();
		SelectLevelDirector director = Make("SelectLevelDirector").AddComponent<SelectLevelDirector>();

		director.PanelMap = Make("PanelMap", root).AddComponent<PanelMap>();
		GameObject map = Make("Map", director.PanelMap.gameObject);
		map.AddComponent<SphereCollider>().radius = 1280;
		director.PanelMap.mapSelectLevel = map.AddComponent<MapSelectLevel>();
		director.PanelMap.mapSelectLevel.Drag = 10;
		for (int n = 1; n <= GameManager.Instance.listLevels.Count; n++)
			LevelButton(n, map);
		director.UsersFB = Make("UsersFB").AddComponent<UsersFB>();
		director.UsersFB.UserFBPrefab = Engine.Prefab<UserProfile>("Prefabs/SelectLevel/UserAvatar");

		director.SelectLevelPanel = Panel<SelectLevelPanel>("SelectLevelPanel", root, true);
		GameObject hud = director.SelectLevelPanel.gameObject;
		director.SelectLevelPanel.LabelBatteries = Text("LabelBatteries", hud);
		GameObject lantern = Make("LightSlider", hud);
		lantern.AddComponent<UISlider>();
		lantern.AddComponent<LightSlider>().LabelBateries = Text("LabelLightBatteries", lantern);
		Button("ButtonUseBattery", hud, -1, lantern, "OnUseBatery");

		LevelSelectPanel level = director.LevelPanel = Panel<LevelSelectPanel>("LevelPanel", root, false);
		Label("LabelBest", level.gameObject, 5);
		level.LabelScore = Text("LabelScore", level.gameObject);
		level.YourScore = Make("YourScore", level.gameObject);
		level.ButtonPlay = Button("ButtonPlayLevel", level.gameObject, 6, level.gameObject, "OnPlay");
		Button("ButtonCloseLevel", level.gameObject, -1, level.gameObject, "ClosePanel");
		PanelScoresFacebook scores = level.PanelScoresFacebook = Make("PanelScoresFacebook", level.gameObject).AddComponent<PanelScoresFacebook>();
		scores.TableScores = scores.gameObject.AddComponent<UITable>();
		ScoreFB[] slots = new ScoreFB[5];
		for (int i = 0; i < 5; i++)
		{
			slots[i] = Make("ScoreFB" + (i + 1), scores.gameObject, 0, -50 * i).AddComponent<ScoreFB>();
			slots[i].TextureAvatar = Make("TextureAvatar", slots[i].gameObject).AddComponent<UITexture>();
			slots[i].LabelUser = Text("LabelUser", slots[i].gameObject);
			slots[i].LabelTime = Text("LabelTime", slots[i].gameObject);
		}
		scores.ScoreFB1 = slots[0]; scores.ScoreFB2 = slots[1]; scores.ScoreFB3 = slots[2]; scores.ScoreFB4 = slots[3]; scores.ScoreFB5 = slots[4];

		PanelStore store = director.PanelStore = Panel<PanelStore>("PanelStore", root, false);
		GameObject shop = store.gameObject;
		Button("ButtonStore", hud, 7, shop, "ShowPanel");
		Button("ButtonCloseStore", shop, -1, shop, "ClosePanel");
		Text("LabelBatteriesStore", shop).gameObject.AddComponent<LabelBatteries>();
		store.NextBattery = Make("NextBattery", shop);
		Label("LabelNextBatteryTitle", store.NextBattery, 10);
		store.LabelNextBattery = Text("LabelNextBattery", store.NextBattery);
		store.ButtonBatteries = Button("ButtonBatteries", shop, 8, shop, "OnButtonBatteries").GetComponent<UISprite>();
		store.ButtonPlactons = Button("ButtonPlactons", shop, 9, shop, "OnButtonPlactons").GetComponent<UISprite>();
		store.PanelBatteries = Make("PanelBatteries", shop).AddComponent<UIPanel>();
		store.PanelPlactons = Make("PanelPlactons", shop).AddComponent<UIPanel>();
		for (int i = 1; i <= 4; i++)
		{
			Button("ButtonBat" + i, store.PanelBatteries.gameObject, -1, shop, "BuyBat" + i);
			Button("ButtonItem" + i, store.PanelPlactons.gameObject, -1, shop, "BuyItem" + i);
		}
		Button("ButtonInvite", store.PanelBatteries.gameObject, 11, shop, "SendInvitations");
		store.ButtonVideoAd = Button("ButtonVideoAd", store.PanelBatteries.gameObject, 12, shop, "SeeAdVideo");

		director.PanelRequest = Make("PanelRequest", root);
		Label("LabelRequest", director.PanelRequest, 13);
		director.PanelRequest.SetActive(false);
	}
}
