// The scenes and prefabs that the scripts name, built in code with only the objects, names, tags
// and field values that the scripts look up. Art and sound are blank placeholders.
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// One clip object, made once, that every button built by Button plays through its PlaySound.
	/// </summary>
	static readonly AudioClip Click = new AudioClip("Click", 0.2f);

	/// <summary>
	/// Maps each resource path and scene name that the scripts ask for onto the builder below that
	/// makes it.
	/// </summary>
	public static void Register()
	{
		Engine.AddPrefab("Prefabs/General/SoundsBank", SoundsBankPrefab);
		Engine.AddPrefab("Prefabs/General/ParticlesBank", ParticlesBankPrefab);
		Engine.AddScene("LoadScene", LoadScene);
		Engine.AddScene("MenuScene", MenuScene);
		Engine.AddScene("SelectLevelScene", SelectLevelScene);
		Engine.AddPrefab("Prefabs/SelectLevel/UserAvatar", UserAvatarPrefab);
		Engine.AddPrefab("Prefabs/Level/Clock", ClockPrefab);
		// RemoveEmptyEntries drops blank lines, so a file of three level lines, with or without a
		// trailing newline, registers Level_1, Level_2 and Level_3, each built by the same
		// LevelScene.
		string[] levels = ((TextAsset)Resources.Load("Levels/Level")).text.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		for (int n = 1; n <= levels.Length; n++)
			Engine.AddScene("Level_" + n, LevelScene);
	}

	/// <summary>
	/// The parent is set before the position, so x and y end up as the local position inside that
	/// parent; with no parent they are world coordinates, and z is always 0.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// The MainCamera tag is what lets scripts that look the camera up by tag find it; each scene
	/// builder below begins with this call.
	/// </summary>
	static GameObject Camera()
	{
		GameObject camera = Make("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	/// <summary>
	/// text is not a string but the IDTraduction number given to the LanguageAsset on the same
	/// object.
	/// </summary>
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
		// trigger defaults to OnClick; the Facebook button passes OnPress and the gift button
		// OnMouseOver.
		sound.trigger = trigger;
		// A negative text, -1 throughout this file, skips the label; otherwise the label is a
		// child named after the button plus "Label".
		if (text >= 0)
			Label(name + "Label", go, text);
		// target and functionName pick which object gets which message; many buttons target their
		// own panel, some another object, such as the store button on the HUD.
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = method;
		return go;
	}

	/// <summary>
	/// Reflection fills each public AudioClip field of SoundsBank with a clip named after the
	/// field, so a field added there gets a clip here without edits; fields of other types are
	/// skipped.
	/// </summary>
	static GameObject SoundsBankPrefab()
	{
		GameObject go = new GameObject("SoundsBank");
		SoundsBank bank = go.AddComponent<SoundsBank>();
		foreach (FieldInfo f in typeof(SoundsBank).GetFields())
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(bank, new AudioClip(f.Name, 1f));
		return go;
	}

	/// <summary>
	/// Every particle gets a ParticleSystem, a Renderer and a SortingLayerRender on the Particles
	/// layer at order 10.
	/// </summary>
	static GameObject Particle(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<Renderer>();
		SortingLayerRender sorting = go.AddComponent<SortingLayerRender>();
		sorting.SortingLayer = "Particles";
		sorting.SortingOrder = 10;
		// This test matches the ParticlesBank field name, so only the EnemyShoot entry gets the
		// scaler, its script, a sphere of radius 5 and a Rigidbody; renaming that field would drop
		// them.
		if (name == "EnemyShoot")
		{
			go.AddComponent<ParticleScaler>();
			go.AddComponent<EnemyShootParticle>();
			go.AddComponent<SphereCollider>().radius = 5;
			go.AddComponent<Rigidbody>();
		}
		return go;
	}

	/// <summary>
	/// Same reflection pattern as the sounds bank: each public GameObject field gets a Particle
	/// object named after the field.
	/// </summary>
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

	/// <summary>
	/// The loading scene holds only a camera and the LoadManager.
	/// </summary>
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
		// MainMenuManager sits on MainPanel, and the play, Facebook, reset and gift buttons all
		// send to that panel, so their methods are looked up there.
		MainMenuManager menu = panel.AddComponent<MainMenuManager>();
		menu.Root = root.AddComponent<UIRoot>();
		menu.Background = Make("Background", panel).AddComponent<UITexture>();
		menu.Tittle = Make("Tittle", panel).AddComponent<UISprite>();
		menu.ButtonPlay = Button("ButtonPlay", panel, 0, panel, "GoPlay");
		menu.ButtonFacebook = Button("ButtonFacebook", panel, 1, panel, "OnLoginFacebook", PlaySound.Trigger.OnPress);
		// ButtonReset is the one menu button not stored on MainMenuManager; only its OnReset
		// message links it.
		Button("ButtonReset", panel, 3, panel, "OnReset");
		// The gift button has no label, and its UISprite is kept separately as SpriteGift.
		menu.ButtonGift = Button("ButtonGift", panel, -1, panel, "OnGift", PlaySound.Trigger.OnMouseOver);
		menu.SpriteGift = menu.ButtonGift.GetComponent<UISprite>();
		GameObject connecting = Make("ConnectingFacebookPanel", root);
		// The connecting panel is made transparent and inactive before the director receives it.
		connecting.AddComponent<UIPanel>().alpha = 0;
		Label("LabelConnecting", connecting, 2);
		connecting.SetActive(false);
		director.MainPanel = menu;
		director.ConnectingFacebookPanel = connecting;
	}

	/// <summary>
	/// Components are added first and SetActive last, so a panel that starts hidden already carries
	/// its UIPanel and script; PanelLevelManager.ShowPanel, for one, reads that UIPanel to reset
	/// alpha before fading in.
	/// </summary>
	static T Panel<T>(string name, GameObject parent, bool active) where T : Component
	{
		GameObject go = Make(name, parent);
		go.AddComponent<UIPanel>();
		T script = go.AddComponent<T>();
		go.SetActive(active);
		return script;
	}

	/// <summary>
	/// A label without LanguageAsset, for text the scripts write themselves, as SelectLevelPanel
	/// does with the battery count.
	/// </summary>
	static UILabel Text(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<UILabel>();
	}

	/// <summary>
	/// UsersFB gets this as UserFBPrefab on the level map; the UserProfile holds the avatar texture
	/// and frame sprite children.
	/// </summary>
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
		// Buttons run left to right 300 apart from x -600 and alternate height by parity: Level1
		// at (-600, -150), Level2 at (-300, 150), Level5 at (600, -150).
		GameObject go = Make("Level" + n, map, -600 + 300 * (n - 1), n % 2 == 0 ? 150 : -150);
		LevelMenu level = go.AddComponent<LevelMenu>();
		level.Background = Make("Background", go).AddComponent<UISprite>();
		// The three stars sit side by side at x -20, 0 and 20, 30 below the button's centre.
		level.Star1 = Make("Star1", go, -20, -30).AddComponent<UISprite>();
		level.Star2 = Make("Star2", go, 0, -30).AddComponent<UISprite>();
		level.Star3 = Make("Star3", go, 20, -30).AddComponent<UISprite>();
		level.LabelLevel = Text("LabelLevel", go);
		// LabelStarsUnlock is a child of Unlock, so the two show and hide together.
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
		// The button count comes from GameManager.Instance.listLevels, not from the text file, so
		// GameManager must exist and hold its levels before this scene is built.
		for (int n = 1; n <= GameManager.Instance.listLevels.Count; n++)
			LevelButton(n, map);
		director.UsersFB = Make("UsersFB").AddComponent<UsersFB>();
		// Engine.Prefab reads the UserAvatar prefab that Register added, typed as its UserProfile.
		director.UsersFB.UserFBPrefab = Engine.Prefab<UserProfile>("Prefabs/SelectLevel/UserAvatar");

		// Only SelectLevelPanel starts active; the level, store and request panels start hidden.
		director.SelectLevelPanel = Panel<SelectLevelPanel>("SelectLevelPanel", root, true);
		GameObject hud = director.SelectLevelPanel.gameObject;
		director.SelectLevelPanel.LabelBatteries = Text("LabelBatteries", hud);
		// The same label also carries a LabelBatteries script besides being SelectLevelPanel's
		// LabelBatteries field.
		director.SelectLevelPanel.LabelBatteries.gameObject.AddComponent<LabelBatteries>();
		GameObject lantern = Make("LightSlider", hud);
		lantern.AddComponent<UISlider>();
		lantern.AddComponent<LightSlider>().LabelBateries = Text("LabelLightBatteries", lantern);
		// The battery button targets the lantern object, so OnUseBatery goes to its LightSlider;
		// LevelHud builds the same pair.
		Button("ButtonUseBattery", hud, -1, lantern, "OnUseBatery");

		// One panel, held both by the director and by the local level.
		LevelSelectPanel level = director.LevelPanel = Panel<LevelSelectPanel>("LevelPanel", root, false);
		Label("LabelBest", level.gameObject, 5);
		// A plain Text label, unlike LabelBest beside it; PanelLevelManager.ShowPanel writes the
		// level's numBestPoints into the LabelScore field.
		level.LabelScore = Text("LabelScore", level.gameObject);
		level.YourScore = Make("YourScore", level.gameObject);
		level.ButtonPlay = Button("ButtonPlayLevel", level.gameObject, 6, level.gameObject, "OnPlay");
		Button("ButtonCloseLevel", level.gameObject, -1, level.gameObject, "ClosePanel");
		PanelScoresFacebook scores = level.PanelScoresFacebook = Make("PanelScoresFacebook", level.gameObject).AddComponent<PanelScoresFacebook>();
		scores.TableScores = scores.gameObject.AddComponent<UITable>();
		ScoreFB[] slots = new ScoreFB[5];
		for (int i = 0; i < 5; i++)
		{
			// Slots stack downward 50 apart, at y 0, -50, -100, -150 and -200, and go to ScoreFB1
			// to ScoreFB5 in that order.
			slots[i] = Make("ScoreFB" + (i + 1), scores.gameObject, 0, -50 * i).AddComponent<ScoreFB>();
			slots[i].TextureAvatar = Make("TextureAvatar", slots[i].gameObject).AddComponent<UITexture>();
			slots[i].LabelUser = Text("LabelUser", slots[i].gameObject);
			slots[i].LabelTime = Text("LabelTime", slots[i].gameObject);
		}
		scores.ScoreFB1 = slots[0]; scores.ScoreFB2 = slots[1]; scores.ScoreFB3 = slots[2]; scores.ScoreFB4 = slots[3]; scores.ScoreFB5 = slots[4];

		PanelStore store = director.PanelStore = Panel<PanelStore>("PanelStore", root, false);
		GameObject shop = store.gameObject;
		// The store button lives on the HUD but sends ShowPanel to the hidden store object.
		Button("ButtonStore", hud, 7, shop, "ShowPanel");
		Button("ButtonCloseStore", shop, -1, shop, "ClosePanel");
		Text("LabelBatteriesStore", shop).gameObject.AddComponent<LabelBatteries>();
		store.NextBattery = Make("NextBattery", shop);
		Label("LabelNextBatteryTitle", store.NextBattery, 10);
		store.LabelNextBattery = Text("LabelNextBattery", store.NextBattery);
		// Only the UISprite of these two tab buttons is kept, not the button object.
		store.ButtonBatteries = Button("ButtonBatteries", shop, 8, shop, "OnButtonBatteries").GetComponent<UISprite>();
		store.ButtonPlactons = Button("ButtonPlactons", shop, 9, shop, "OnButtonPlactons").GetComponent<UISprite>();
		store.PanelBatteries = Make("PanelBatteries", shop).AddComponent<UIPanel>();
		store.PanelPlactons = Make("PanelPlactons", shop).AddComponent<UIPanel>();
		for (int i = 1; i <= 4; i++)
		{
			// Message names are built from i, giving BuyBat1 to BuyBat4 in PanelBatteries and
			// BuyItem1 to BuyItem4 in PanelPlactons, all sent to the store object.
			Button("ButtonBat" + i, store.PanelBatteries.gameObject, -1, shop, "BuyBat" + i);
			Button("ButtonItem" + i, store.PanelPlactons.gameObject, -1, shop, "BuyItem" + i);
		}
		Button("ButtonInvite", store.PanelBatteries.gameObject, 11, shop, "SendInvitations");
		store.ButtonVideoAd = Button("ButtonVideoAd", store.PanelBatteries.gameObject, 12, shop, "SeeAdVideo");

		// PanelRequest is a bare object with no UIPanel, hidden once its label is added.
		director.PanelRequest = Make("PanelRequest", root);
		Label("LabelRequest", director.PanelRequest, 13);
		director.PanelRequest.SetActive(false);
	}

	/// <summary>
	/// PlayerManager.ClockPrefab receives this through Engine.Prefab in LevelScene, typed as the
	/// Clock whose timeText is the child's text mesh.
	/// </summary>
	static GameObject ClockPrefab()
	{
		GameObject go = new GameObject("Clock");
		go.AddComponent<Clock>().timeText = Make("Time", go).AddComponent<tk2dTextMesh>();
		return go;
	}

	/// <summary>A thing of the level with a sphere collider; a tag and layer when the scripts look for them.</summary>
	static GameObject Thing(string name, float x, float y, float radius, bool trigger, string tag = "Untagged", int layer = 0)
	{
		GameObject go = Make(name, null, x, y);
		// Untagged and layer 0 are the defaults for things that no script looks up by tag or
		// layer.
		go.tag = tag;
		go.layer = layer;
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		// trigger decides whether the sphere is a trigger area, as for pickups, or a solid body,
		// as for the player.
		sphere.isTrigger = trigger;
		return go;
	}

	/// <summary>
	/// With a null child the component goes on go itself, else on a new child of that name; it is
	/// used for Light and GUITexture as well as sprites.
	/// </summary>
	static T Sprite<T>(GameObject go, string child) where T : Component
	{
		return (child == null ? go : Make(child, go)).AddComponent<T>();
	}

	/// <summary>
	/// pathName is the string movers refer to; MovementBomb and PezGlobo name BombPath and
	/// GloboPath below.
	/// </summary>
	static void Path(string name, params Vector3[] nodes)
	{
		iTweenPath path = Make(name).AddComponent<iTweenPath>();
		path.pathName = name;
		path.nodes.AddRange(nodes);
	}

	static Door Door(string name, float x, float y, bool timed)
	{
		// The door is a trigger of radius 30 tagged DoorBlack on layer 12; its Wall child, with
		// the same tag, carries the sprite and a non-trigger sphere of the same radius.
		Door door = Thing(name, x, y, 30, true, "DoorBlack", 12).AddComponent<Door>();
		// timed is true for the door behind the Toggle and false for the one near the end;
		// TimeToClose is 5 either way.
		door.WithTime = timed;
		door.TimeToClose = 5;
		GameObject wall = Make("Wall", door.gameObject);
		wall.tag = "DoorBlack";
		door.Wall = wall.AddComponent<tk2dSprite>();
		wall.AddComponent<SphereCollider>().radius = 30;
		return door;
	}

	/// <summary>
	/// One layout for every level: from the start on the left to the end on the right, the
	/// tutorial, plankton, toxic waste, a star, a companion fish, the conch, a switch with its
	/// timed door, a current, and the hazards and enemies, with the HUD and its panels.
	/// </summary>
	static void LevelScene()
	{
		// The camera's follow bounds span x 0 to 1300 and y -100 to 100.
		CameraFollow follow = Camera().AddComponent<CameraFollow>();
		follow.LeftBound = 0;
		follow.RightBound = 1300;
		follow.BottomBound = -100;
		follow.TopBound = 100;
		Make("Background").AddComponent<Renderer>().gameObject.AddComponent<ParallaxScroll>().ScrollSpeed = 0.1f;
		Make("GameplayDirector").AddComponent<GameplayDirector>();
		HiResScreenShots shots = Make("ScreenShots").AddComponent<HiResScreenShots>();
		shots.directory = System.IO.Path.Combine(Application.persistentDataPath, "Screenshots");
		shots.SuperSize = 1;
		Make("Decoration", null, 600, 250).AddComponent<RotateSprite>();

		// StartPosition and the player both begin at (-400, 0).
		Make("StartPosition", null, -400, 0).tag = "StartPosition";
		// Tag Player on layer 11, with a solid sphere of radius 10.
		GameObject player = Thing("Player", -400, 0, 10, false, "Player", 11);
		player.AddComponent<Rigidbody>().drag = 5;
		PlayerManager fish = player.AddComponent<PlayerManager>();
		fish.sprite = Sprite<tk2dSprite>(player, "PlayerSprite");
		fish.spriteAnimator = fish.sprite.gameObject.AddComponent<tk2dSpriteAnimator>();
		// The pulse scales the sprite to 1.2 and back over 0.5 each way, but starts disabled.
		TweenScale pulse = fish.sprite.gameObject.AddComponent<TweenScale>();
		pulse.to = new Vector3(1.2f, 1.2f, 1);
		pulse.duration = 0.5f;
		pulse.style = UITweener.Style.PingPong;
		pulse.enabled = false;
		fish.Lintern1 = Sprite<Light>(player, "Lantern");
		fish.LightOn = true;
		// Needs the Clock prefab that Register added.
		fish.ClockPrefab = Engine.Prefab<Clock>("Prefabs/Level/Clock");

		Thing("Tutorial", -350, 0, 30, true).AddComponent<Tutorial1>().TimeToClose = 3;
		for (int i = 1; i <= 3; i++)
			Thing("Placton" + i, -270 + 30 * i, 0, 8, true).AddComponent<ItemPlacton>();
		Thing("Toxic", -150, 60, 8, true).AddComponent<ItemToxic>();
		Torch torch = Make("Torch", null, -50, 120).AddComponent<Torch>();
		torch.ParticleFire = Make("Fire", torch.gameObject);
		torch.TorchLight = Sprite<Light>(torch.ParticleFire, "TorchLight");
		// The star and the little fish both list the torch object in their ExternalEvents.
		Thing("Star", -50, 0, 8, true).AddComponent<Star>().ExternalEvents.Add(torch.gameObject);
		// A solid companion tagged LittleFish, with a Rigidbody of drag 10.
		GameObject little = Thing("LittleFish", 50, 0, 8, false, "LittleFish");
		little.AddComponent<Rigidbody>().drag = 10;
		LittleFish companion = little.AddComponent<LittleFish>();
		companion.spriteFish = little.AddComponent<tk2dSprite>();
		companion.animatorFish = little.AddComponent<tk2dSpriteAnimator>();
		companion.spriteBubble = Sprite<tk2dSprite>(little, "Bubble");
		companion.ExternalEvents.Add(torch.gameObject);
		Conch conch = Thing("Conch", 150, -60, 20, true).AddComponent<Conch>();
		conch.gameObject.AddComponent<tk2dSprite>();
		conch.spriteProtection = Sprite<tk2dSprite>(conch.gameObject, "Protection");

		Watercourse current = Thing("Watercourse", 500, 0, 60, true).AddComponent<Watercourse>();
		current.Direction = new Vector2(30, 0);
		current.Particle = Make("Bubbles", current.gameObject);
		current.IsActive = true;
		// The rock at (500, 40) is 40 from the current's centre, inside its radius of 60, and is
		// tagged CourseAffect.
		Thing("Rock", 500, 40, 5, false, "CourseAffect").AddComponent<Rigidbody>().drag = 1;
		Toggle toggle = Thing("Toggle", 250, 60, 20, true).AddComponent<Toggle>();
		toggle.Door = Door("Door", 350, 0, true);
		// Switch is a child of the toggle at local (3.13, 3.46).
		toggle.Switch = Make("Switch", toggle.gameObject, 3.13f, 3.46f);
		// The toggle lists the current in its ExternalEvents and is the only entry of
		// ToggleManager's listToggle.
		toggle.ExternalEvents.Add(current.gameObject);
		ToggleManager toggles = Make("ToggleManager").AddComponent<ToggleManager>();
		toggles.listToggle.Add(toggle);

		Thing("Lanza", 650, 60, 10, false).AddComponent<Lanza>();
		Thing("Spike", 650, -60, 10, false).AddComponent<Spike>();
		// BombPath runs straight down from (750, 100) to (750, -100), and the bomb starts on its
		// first node.
		Path("BombPath", new Vector3(750, 100, 0), new Vector3(750, -100, 0));
		MovementBomb bomb = Thing("MovementBomb", 750, 100, 10, false).AddComponent<MovementBomb>();
		bomb.gameObject.AddComponent<tk2dSprite>();
		bomb.PathName = "BombPath";
		bomb.TimeToComplete = 4;
		// Built with Make, not Thing, so the proximity bomb has no collider; Range 60 and
		// TimeExploit 3.
		ProximityBomb fuse = Make("ProximityBomb", null, 900, 80).AddComponent<ProximityBomb>();
		fuse.gameObject.AddComponent<tk2dSprite>();
		fuse.Range = 60;
		fuse.TimeExploit = 3;
		ProximityMine mine = Thing("ProximityMine", 900, -80, 8, false).AddComponent<ProximityMine>();
		mine.Range = 40;
		// GloboPath has three nodes with the last equal to the first, so it closes back at (1050,
		// 100), where the globe fish starts.
		Path("GloboPath", new Vector3(1050, 100, 0), new Vector3(1050, -100, 0), new Vector3(1050, 100, 0));
		PezGlobo globe = Thing("PezGlobo", 1050, 100, 15, true).AddComponent<PezGlobo>();
		globe.spriteFish = globe.gameObject.AddComponent<tk2dSprite>();
		globe.animatorFish = globe.gameObject.AddComponent<tk2dSpriteAnimator>();
		globe.PathName = "GloboPath";
		globe.TimeToComplete = 6;
		Ostra ostra = Thing("Ostra", 1150, -60, 20, true).AddComponent<Ostra>();
		ostra.animator = ostra.gameObject.AddComponent<tk2dSpriteAnimator>();
		ostra.TimeToClose = 2;
		GameObject turret = Thing("Turret", 1250, 150, 15, false);
		turret.AddComponent<tk2dSprite>();
		turret.AddComponent<tk2dSpriteAnimator>();
		EnemyShoot shoot = turret.AddComponent<EnemyShoot>();
		shoot.ActivateByRango = true;
		shoot.Range = 150;
		// ShootPos sits 30 to the turret's right, at world (1280, 150).
		shoot.ShootPos = Make("ShootPos", turret, 30, 0);
		Door("DoorBlack", 1450, -60, false);
		GameObject ugly = Make("UglyFish", null, 1450, -160);
		ugly.tag = "UglyEnemy";
		// A capsule of radius 12 instead of Thing's sphere, tagged UglyEnemy.
		ugly.AddComponent<CapsuleCollider>().radius = 12;
		ugly.AddComponent<Rigidbody>().drag = 2;
		ugly.AddComponent<tk2dSprite>();
		ugly.AddComponent<tk2dSpriteAnimator>();
		UglyFish enemy = ugly.AddComponent<UglyFish>();
		enemy.ActivateByRango = true;
		enemy.Range = 150;
		// End and EndPosition share (1600, 0); CenterDoor is 20 to the right of End.
		End end = Thing("End", 1600, 0, 20, true).AddComponent<End>();
		end.gameObject.AddComponent<tk2dSpriteAnimator>();
		end.CenterDoor = Make("CenterDoor", end.gameObject, 20, 0);
		Make("EndPosition", null, 1600, 0).tag = "EndPosition";

		// LevelHud gets the ToggleManager object so that ButtonToggle can send ToggleClick to it.
		LevelHud(toggles.gameObject);
	}

	static void LevelHud(GameObject toggles)
	{
		GameObject root = Make("UI Root");
		root.AddComponent<UIRoot>();
		GameObject hud = Make("HUD", root);
		// Tagged UI; the GameplayHUDDirector on it receives OnPlayerAction from ButtonAction.
		hud.tag = "UI";
		GameplayHUDDirector director = hud.AddComponent<GameplayHUDDirector>();

		GameObject input = Make("InputCollider", hud);
		// Program's finger and tap commands find this object by the InputCollider tag and send it
		// OnTap, OnFingerDown, OnDrag and OnFingerUp.
		input.tag = "InputCollider";
		JoystickCircle joystick = input.AddComponent<JoystickCircle>();
		joystick.guiThumbArea = Sprite<GUITexture>(input, "ThumbArea");
		// The thumb area is 100 by 100 pixels and the finger 40 by 40.
		joystick.guiThumbArea.pixelInset = new Rect(0, 0, 100, 100);
		joystick.guiThumbFinger = Sprite<GUITexture>(input, "ThumbFinger");
		joystick.guiThumbFinger.pixelInset = new Rect(0, 0, 40, 40);
		input.AddComponent<InputManager>();

		// MainPlayPanel is made with Make, not Panel, so it has no UIPanel and starts active.
		MainPlayPanel play = Make("MainPlayPanel", hud).AddComponent<MainPlayPanel>();
		play.LabelStars = Text("LabelStars", play.gameObject);
		play.LabelPlacton = Text("LabelPlacton", play.gameObject);
		// The pause button is kept as ButtonOpen and sends OnPause to the play panel itself.
		play.ButtonOpen = Button("ButtonPause", play.gameObject, -1, play.gameObject, "OnPause");
		Button("ButtonAction", play.gameObject, -1, hud, "OnPlayerAction");
		Button("ButtonToggle", play.gameObject, -1, toggles, "ToggleClick");
		GameObject lantern = Make("LightSlider", play.gameObject);
		lantern.AddComponent<UISlider>();
		lantern.AddComponent<LightSlider>().LabelBateries = Text("LabelLightBatteries", lantern);
		Button("ButtonUseBattery", play.gameObject, -1, lantern, "OnUseBatery");

		PausePanel pause = Panel<PausePanel>("PausePanel", hud, false);
		// The director keeps the pause panel's GameObject, not the PausePanel script; the game
		// over and tutorial panels are kept the same way.
		director.PausePanel = pause.gameObject;
		Label("LabelPaused", pause.gameObject, 14);
		Button("ButtonContinue", pause.gameObject, 15, pause.gameObject, "OnContinue");
		Button("ButtonRetry", pause.gameObject, 16, pause.gameObject, "OnRetry");
		Button("ButtonExit", pause.gameObject, 17, pause.gameObject, "OnExit");
		pause.SpriteMusic = Button("ButtonMusic", pause.gameObject, -1, pause.gameObject, "OnChangeMusic").GetComponent<UISprite>();
		pause.SpriteSound = Button("ButtonSound", pause.gameObject, -1, pause.gameObject, "OnChangeSound").GetComponent<UISprite>();

		director.GameOverPanel = Panel<GameOverPanel>("GameOverPanel", hud, false).gameObject;
		Label("LabelGameOver", director.GameOverPanel, 18);
		// Text IDs 16 and 17 are shared with the pause panel's retry and exit buttons.
		Button("ButtonRetryGameOver", director.GameOverPanel, 16, director.GameOverPanel, "OnRetry");
		Button("ButtonExitGameOver", director.GameOverPanel, 17, director.GameOverPanel, "OnExit");

		LevelEndPanel end = director.EndedPanel = Panel<LevelEndPanel>("LevelEndPanel", hud, false);
		Label("LabelCompleted", end.gameObject, 19);
		end.LabelPlacton = Text("LabelPlactonEnd", end.gameObject);
		end.LabelFishes = Text("LabelFishesEnd", end.gameObject);
		end.YourScore = Make("YourScore", end.gameObject);
		// LabelScore is a child of YourScore, so hiding YourScore hides the score too.
		end.LabelScore = Text("LabelScoreEnd", end.YourScore);
		Button("ButtonNext", end.gameObject, 23, end.gameObject, "OnContinue");
		end.ButtonRepeat = Button("ButtonRepeat", end.gameObject, 24, end.gameObject, "OnRepeat");
		// ButtonRepeat and ButtonMenu are kept on the panel, ButtonNext only by its OnContinue
		// message.
		end.ButtonMenu = Button("ButtonMenu", end.gameObject, 25, end.gameObject, "OnMenu");

		director.TutorialPanel = Panel<PanelTutorial>("TutorialPanel", hud, false).gameObject;
		// The tutorial panel carries both PanelTutorial and PanelTutorialGame.
		director.TutorialPanel.AddComponent<PanelTutorialGame>();
		Label("LabelTutorial", director.TutorialPanel, 26);
		Button("ButtonCloseTutorial", director.TutorialPanel, -1, director.TutorialPanel, "ClosePanel");
	}
}
