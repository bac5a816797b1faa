// 测试的共同起点：每个测试一个新场景、一个新的 PlayerPrefs 目录，游戏的静态状态归零；测试不并行。
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Step for Run and Until: 30 frames per second, so Run(1f) drives about 30 frames.
	/// </summary>
	protected const float FrameTime = 1f / 30f;

	protected GameTest()
	{
		// The engine is reset first, so the previous test's objects are gone. A fresh GUID folder
		// gives an empty save.
		Engine.Reset();
		PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), "siege-tests", Guid.NewGuid().ToString("N"));
		// Statics that outlive a scene go back to their start values: normal mode, the level scene
		// and an empty NotifyManager table. With the table empty, earlier registrations can't
		// fire.
		SetStatic(typeof(ManagerMain), "mIntance", false);
		SetStatic(typeof(UILevelWindow), "isGeneral", true);
		SetStatic(typeof(ToolScene), "curScene", SceneNames.SceneLevel);
		((System.Collections.IDictionary)GetStatic(typeof(Core.MVC.NotifyManager), "handlers")).Clear();
		// A battlefield left over from an earlier test is destroyed through its own method.
		if (ModelBattlefield.Instance != null)
			ModelBattlefield.Instance.DestorySelf();
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		// Only this test's GUID folder is deleted. The shared siege-tests parent stays.
		if (Directory.Exists(PlayerPrefs.Folder))
			Directory.Delete(PlayerPrefs.Folder, true);
	}

	static FieldInfo Field(Type type, string name)
	{
		// Finds public and non-public statics. A wrong name gives null, and GetValue or SetValue
		// then throws.
		return type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
	}

	protected static object GetStatic(Type type, string name)
	{
		return Field(type, name).GetValue(null);
	}

	protected static void SetStatic(Type type, string name, object value)
	{
		Field(type, name).SetValue(null, value);
	}

	// 如宿主一样启动：第一个场景的物体挂上 ManagerMain，跑到关卡地图出现
	protected static void StartGame()
	{
		new GameObject("ManagerMain").AddComponent<ManagerMain>();
		Run(1f);
	}

	protected static void Run(float seconds)
	{
		// Advances whole frames until the total reaches seconds, so Run(0) runs no frame.
		for (float t = 0; t < seconds; t += FrameTime)
			Engine.Frame(FrameTime);
	}

	// 如 NGUI 的相机一样点击层级路径上显示中的物体（路径可只写最后几段）
	protected static void Tap(string path, float seconds = 1f)
	{
		// The assert puts the path in the message, so a hidden or mistyped target fails with a
		// readable reason.
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object at " + path);
		go.SendMessage("OnClick");
		Run(seconds);
	}

	protected static T Window<T>(WindowID id) where T : UIBaseWindow
	{
		return (T)UIManager.GetInstance().GetGameWindow(id);
	}

	protected static bool Shown(WindowID id)
	{
		UIBaseWindow w = UIManager.GetInstance().GetGameWindow(id);
		// A window that was never created counts as not shown, as does one whose object or a
		// parent of it is inactive.
		return w != null && w.gameObject.activeInHierarchy;
	}

	protected static List<string> Texts(GameObject root)
	{
		List<string> texts = new List<string>();
		// Labels come in hierarchy order, and callers that take the first text rely on that order.
		foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
			texts.Add(label.text);
		return texts;
	}
}
