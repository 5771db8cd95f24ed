// The start program: plays Unity's part for the game's scripts (registers the first scenes, runs frames,
// and reads typed commands from standard input). See README.md for the commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		string data = null, settings = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--settings") settings = args[++i];
		}
		Start(data, settings);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Command(line.Trim())) break;
		}
		Engine.Quit();
	}

	/// Registers the first scenes, loads scene 0 and runs the frames of the start.
	public static void Start(string data, string settings)
	{
		Engine.Reset(data);
		if (settings != null) Engine.LoadSettings(settings);
		Engine.RegisterScene("intro", 0, BuildIntro);
		Engine.RegisterScene("main", 1, BuildMain);
		Engine.RegisterScene("mainEmpty", 2, BuildMainEmpty);
		SceneManager.LoadScene(0);
		Engine.Run(5f);
	}

	static void BuildIntro()
	{
		// The intro scene's loading animation, which intro cycles while the next scene loads.
		GameObject loading = new GameObject("loading");
		loading.AddComponent<Image>();
		loading.AddComponent<UISpritesAnimation>().sprites = new[] { new Sprite() };
		new GameObject("intro").AddComponent<intro>();
	}

	static void BuildMain()
	{
		// Root lives across scene loads; intro.RestartGame destroys it by name.
		GameObject root = new GameObject("Root");
		root.AddComponent<MainContextView>();
		root.AddComponent<DonDestroyOnLoad>();
		BuildMainEmpty();
	}

	/// The scene a level returns to: what "main" holds but Root.
	static void BuildMainEmpty()
	{
		GameObject camera = new GameObject("UIMain Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("AdColony").AddComponent<AdColonyTest>();
	}

	/// Runs one typed command; false ends the program.
	public static bool Command(string line)
	{
		string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return true;
		string arg = parts.Length > 1 ? parts[1] : null;
		string rest = parts.Length > 2 ? parts[2] : "";
		switch (parts[0])
		{
			case "quit": return false;
			case "wait": Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return true;
			case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Engine.Frame(); return true;
			case "pause": Engine.SendToAll("OnApplicationPause", arg == "on"); Engine.Frame(); return true;
			case "focus": Engine.SendToAll("OnApplicationFocus", arg == "on"); Engine.Frame(); return true;
			case "tree": Tree(arg); return true;
		}
		GameObject go = arg == null ? null : GameObject.Find(arg);
		if (go == null) { Console.WriteLine("no active object at " + arg); return true; }
		switch (parts[0])
		{
			case "click": Use<Button>(go, b => { if (b.isActiveAndEnabled && b.interactable) b.onClick.Invoke(); else Console.WriteLine("button at " + arg + " is not active, enabled and interactable"); }); break;
			case "type": Use<InputField>(go, f => { f.text = rest; f.onEndEdit.Invoke(rest); }); break;
			case "toggle": Use<Toggle>(go, t => t.isOn = rest == "on"); break;
			case "slide": Use<Slider>(go, s => s.value = float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
			default: Console.WriteLine("unknown command: " + parts[0]); return true;
		}
		Engine.Frame();
		return true;
	}

	static void Use<T>(GameObject go, Action<T> use) where T : Component
	{
		T c = go.GetComponents<Component>().OfType<T>().FirstOrDefault();
		if (c == null) Console.WriteLine("no " + typeof(T).Name + " on " + go.name);
		else use(c);
	}

	static void Tree(string path)
	{
		if (path == null) { foreach (GameObject root in Engine.RootObjects) Print(root.transform, root.name); return; }
		GameObject go = GameObject.Find(path);
		if (go == null) Console.WriteLine("no active object at " + path);
		else Print(go.transform, path);
	}

	static void Print(Transform t, string path)
	{
		if (!t.gameObject.activeInHierarchy) return;
		// GetComponents: GetComponent<T> would add a T to a placeholder object.
		Component[] components = t.GetComponents<Component>();
		string line = path + " [" + string.Join(", ", components.Select(c => c.GetType().Name)) + "]";
		foreach (Text text in components.OfType<Text>()) line += " \"" + text.text + "\"";
		foreach (InputField field in components.OfType<InputField>()) line += " input \"" + field.text + "\"";
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), path + "/" + t.GetChild(i).name);
	}
}
