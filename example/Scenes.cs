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

	/// <summary>A button with its click sound and, when it has one, its text.</summary>
	static GameObject Button(string name, GameObject parent, int text = -1)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<UISprite>();
		go.AddComponent<PlaySound>().audioClip = Click;
		if (text >= 0)
			Label(name + "Label", go, text);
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
		menu.ButtonPlay = Button("ButtonPlay", panel, 0);
		menu.ButtonFacebook = Button("ButtonFacebook", panel, 1);
		Button("ButtonReset", panel, 3);
		menu.ButtonGift = Button("ButtonGift", panel);
		menu.SpriteGift = menu.ButtonGift.GetComponent<UISprite>();
		GameObject connecting = Make("ConnectingFacebookPanel", root);
		connecting.AddComponent<UIPanel>().alpha = 0;
		Label("LabelConnecting", connecting, 2);
		connecting.SetActive(false);
		director.MainPanel = menu;
		director.ConnectingFacebookPanel = connecting;
	}
}
