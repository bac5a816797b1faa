// 宿主：代替 Unity 引擎运行游戏的一个小例子。
// 它创建第一个场景里带 ManagerMain 的物体，逐帧运行，并从标准输入读命令：
//   tap <path>            向该层级路径的物体发送 OnClick（如同 NGUI 的相机）
//   press <path> <秒>     OnPress(true)，等待，再 OnPress(false)
//   touch <x> <y> [ctrl]  在屏幕点 (x, y) 按下并抬起（经由 Input；ctrl 时按住 Ctrl）
//   drag <path> <x> <y> <dx> <dy>  向该物体发送 NGUI 的拖动消息：从 (x, y) 拖过 (dx, dy)
//   wait <秒>             运行若干帧
//   quit                  退出
// 每条命令之后打印屏幕上的内容：显示中的窗口，以及其下显示中的文字、图片名和能点的物体；战场上的建筑、首领和兵带位置。
// 选项 --prefs <目录>（或环境变量 GAME_PREFS_DIR）设置 PlayerPrefs 的存放目录；--editor 在地图之后换到房间编辑场景。
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	const float FrameTime = 1f / 30f;

	public static void Main(string[] args)
	{
		// The bound i + 1 < args.Length means a trailing "--prefs" with no folder after it is
		// ignored instead of reading past the array.
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--prefs")
				PlayerPrefs.Folder = args[i + 1];

		new GameObject("ManagerMain").AddComponent<ManagerMain>();
		// At 1/30 s per frame this is 30 frames, so the first scene starts up before the optional
		// editor switch and before the first print.
		Run(1f);
		if (Array.IndexOf(args, "--editor") >= 0)
			NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneEditor, "Editor");
		Run(1f);
		Print();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// RemoveEmptyEntries keeps repeated spaces from producing empty words. Lines starting
			// with # are comments: they are neither echoed nor printed after.
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				case "tap":
					Send(Rest(words, 1), "OnClick", null);
					Run(1f);
					break;
				case "press":
					// Dropping the last word keeps the seconds out of the path, so a path may
					// contain spaces: "press A B 2" sends to "A B".
					Send(Rest(words, 1, 1), "OnPress", true);
					Run(Number(words[words.Length - 1]));
					Send(Rest(words, 1, 1), "OnPress", false);
					Run(0.2f);
					break;
				case "touch":
					Vector3 pos = new Vector3(Number(words[1]), Number(words[2]), 0);
					Input.SetKey(KeyCode.LeftControl, words.Length > 3 && words[3] == "ctrl");
					Input.SetMouse(pos, true);
					// Running exactly one frame holds the button for a single frame before it is
					// released.
					Run(FrameTime);
					Input.SetMouse(pos, false);
					Run(0.5f);
					// Ctrl is released only after the half second has run, so handlers that run
					// during those frames still see it held.
					Input.SetKey(KeyCode.LeftControl, false);
					break;
				case "drag":
					// NGUI 的拖动消息：在 (x, y) 按下开始拖，拖过 (dx, dy) 像素后松开
					string dragged = Rest(words, 1, 4);
					// The four numbers are counted from the end of the line, so everything before
					// them, including spaces, is the path.
					Vector3 from = new Vector3(Number(words[words.Length - 4]), Number(words[words.Length - 3]), 0);
					Input.SetMouse(from, true);
					Run(FrameTime);
					Send(dragged, "OnDragStart", null);
					Send(dragged, "OnDrag", new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1])));
					Send(dragged, "OnDragEnd", null);
					Input.SetMouse(from, false);
					Run(0.5f);
					break;
				case "wait":
					Run(Number(words[1]));
					break;
				case "quit":
					return;
				default:
					Console.WriteLine("? tap <path> | press <path> <seconds> | touch <x> <y> [ctrl] | drag <path> <x> <y> <dx> <dy> | wait <seconds> | quit");
					// An unknown command skips Print, so only the usage line is written.
					continue;
			}
			Print();
		}
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static string Rest(string[] words, int from, int dropLast = 0)
	{
		return string.Join(" ", words, from, words.Length - from - dropLast);
	}

	static void Run(float seconds)
	{
		// Frames are stepped in whole FrameTime units. A value of 0 or less runs no frames,
		// FrameTime runs exactly one, and 0.5 runs about 15.
		for (float t = 0; t < seconds; t += FrameTime)
			Engine.Frame(FrameTime);
	}

	static void Send(string path, string message, object arg)
	{
		// "路径#n" 选同名的第 n 个（从 1 数）
		int n = 1;
		// A '#' at index 0 is taken as part of the name, not as a selector. A non-numeric suffix
		// makes int.Parse throw. "a/b#2" picks the second match in tree order.
		int mark = path.LastIndexOf('#');
		if (mark > 0)
		{
			n = int.Parse(path.Substring(mark + 1));
			path = path.Substring(0, mark);
		}
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject root in Engine.RootObjects)
			Collect(root.transform, path.Split('/'), found);
		// If there are fewer matches than n, only a notice is printed and no message is sent.
		if (found.Count < n)
		{
			Console.WriteLine("no active object at " + path);
			return;
		}
		found[n - 1].SendMessage(message, arg);
	}

	// 显示中的、路径以 names 结尾的物体
	static void Collect(Transform t, string[] names, List<GameObject> found)
	{
		// activeSelf is checked on every node, so an inactive object hides its whole subtree.
		if (!t.gameObject.activeSelf)
			return;
		Transform x = t;
		int i = names.Length - 1;
		// Names are matched upward from the last one. "A/B" therefore matches any B whose parent
		// is A, at any depth; the first name need not be a root.
		while (i >= 0 && x != null && x.name == names[i])
		{
			x = x.parent;
			i--;
		}
		if (i < 0)
			found.Add(t.gameObject);
		foreach (Transform child in t)
			Collect(child, names, found);
	}

	/// <summary>
	/// Index of the next log line not yet printed. It persists across Print calls, so each log line
	/// appears once.
	/// </summary>
	static int logsShown;

	static void Print()
	{
		// 新的日志（如 SDK 桥的调用）
		for (; logsShown < Debug.Logs.Count; logsShown++)
			Console.WriteLine("log: " + Debug.Logs[logsShown]);
		List<UIBaseWindow> windows = new List<UIBaseWindow>();
		foreach (GameObject root in Engine.RootObjects)
		{
			if (!root.activeSelf)
				continue;
			root.GetComponentsInChildren<UIBaseWindow>(windows);
			// 不在窗口里的界面（如编辑场景的菜单、战场）按根物体打印，带位置
			if (windows.Count == 0)
				PrintWidgets(root, true);
			foreach (UIBaseWindow window in windows)
				PrintWidgets(window.gameObject, false);
		}
		Console.WriteLine();
	}

	static void PrintWidgets(GameObject go, bool withPosition)
	{
		List<UILabel> labels = new List<UILabel>();
		List<UISprite> sprites = new List<UISprite>();
		List<UIEventListener> buttons = new List<UIEventListener>();
		List<UIBtnListener> itemButtons = new List<UIBtnListener>();
		go.GetComponentsInChildren<UILabel>(labels);
		go.GetComponentsInChildren<UISprite>(sprites);
		go.GetComponentsInChildren<UIEventListener>(buttons);
		go.GetComponentsInChildren<UIBtnListener>(itemButtons);
		if (labels.Count + sprites.Count + buttons.Count + itemButtons.Count == 0)
			return;
		Console.WriteLine("[" + PathOf(go.transform) + "]");
		foreach (UILabel label in labels)
			if (!string.IsNullOrEmpty(label.text))
				Console.WriteLine("  " + PathOf(label.transform) + "  \"" + label.text.Replace("\n", "\\n") + "\"");
		foreach (UISprite sprite in sprites)
			if (!string.IsNullOrEmpty(sprite.spriteName))
				Console.WriteLine("  " + PathOf(sprite.transform) + "  <" + sprite.spriteName + ">"
					+ (withPosition ? string.Format(CultureInfo.InvariantCulture, " @ {0:0.#},{1:0.#}", sprite.transform.position.x, sprite.transform.position.y) : ""));
		// 能点的物体
		foreach (UIEventListener button in buttons)
			Console.WriteLine("  " + PathOf(button.transform) + "  [tap]");
		foreach (UIBtnListener button in itemButtons)
			Console.WriteLine("  " + PathOf(button.transform) + "  [tap]");
	}

	static string PathOf(Transform t)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}
}
