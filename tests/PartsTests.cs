// 其余各部分：新手教学的界面、房间编辑、资源、HTTP 和 socket（服务端都由测试自己在本机开）。
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
	/// <summary>
	/// Cached at load so Dispose can restore the path that the resource test changes.
	/// </summary>
	static readonly string DataPath = Application.dataPath;

	public override void Dispose()
	{
		// 编辑器改的是房间表本身，下个测试重新读表；安装包的路径复原
		SetStatic(typeof(CsvDoubleKeyManager), "mInstance", null);
		Application.dataPath = DataPath;
		base.Dispose();
	}

	static void Until(Func<bool> done)
	{
		// Polls at most 300 times, sleeping 10 ms and running one frame each time, about three
		// seconds in all. On timeout it returns quietly and the caller's asserts fail.
		for (int i = 0; i < 300 && !done(); i++)
		{
			Thread.Sleep(10);
			Run(FrameTime);
		}
	}

	static Vector3 Screen(float x, float y)
	{
		// Screen pixel (480, 320) is world origin at 100 pixels per unit, so (-2, 1) becomes (280,
		// 420).
		return new Vector3(480 + x * 100, 320 + y * 100, 0);
	}

	// 第 0 关（教学）：开场、对话，GuideMouse 放兵，战斗结束放漫画，AniEnd 后结束画面回到地图，第 0 关记 0 星，第 2 关开放
	[Fact]
	public void TutorialPreviewTalkGuideComicAndEnd()
	{
		StartGame();
		Tap("UILevelWindow/LevelGrid/Level1", 2f);
		Assert.True(Shown(WindowID.WindowID_Preview) && !Shown(WindowID.WindowID_Game));
		GameObject talk = Window<UITalk>(WindowID.WindowID_Talk).gameObject;
		// Each tap on the talk window moves to the next talk row, 10000 then 10001. After the
		// second, the game window replaces the preview.
		Assert.Equal(CsvManager.Instance.GetData<TemplateTalk>("10000").text, Texts(talk)[0]);
		Tap("UITalk");
		Assert.Equal(CsvManager.Instance.GetData<TemplateTalk>("10001").text, Texts(talk)[0]);
		Tap("UITalk");
		Assert.True(Shown(WindowID.WindowID_Game) && !Shown(WindowID.WindowID_Preview) && !talk.activeSelf);

		// Picks the first unit and starts the battle without running frames, then presses and
		// releases at world (-2, 1), one frame each.
		Tap("AttackSelect/MilitoryList/itemPerfab(Clone)");
		Tap("BottomRight/StartGame", 0);
		Input.SetMouse(Screen(-2, 1), true);
		Run(FrameTime);
		Input.SetMouse(Screen(-2, 1), false);
		Run(FrameTime);
		// The placed unit must sit within 0.1 of the pressed point.
		Assert.True(Vector3.Distance(new Vector3(-2, 1, 0), ModelBattlefield.Instance.modelMilitary.units[0].pos) < 0.1f);
		Until(() => Shown(WindowID.WindowID_Guidance15));
		// The game is paused once the Guidance15 window shows.
		Assert.Equal(GameState.GS_Game_Pause, ManagerGameState.Instance.CurState);
		Run(2.2f);
		// The end screen follows instead of the result window. After another 1.5 s both
		// battlefield singletons are null and the map is back.
		Assert.True(Shown(WindowID.WindowID_PreviewEnd) && !Shown(WindowID.WindowID_Guidance15) && !Shown(WindowID.WindowID_Result));
		Run(1.5f);
		Assert.True(Shown(WindowID.WindowID_Level));
		Assert.Null(ModelBattlefield.Instance);
		Assert.Null(ManagerBattlefield.Instance);
		// The default of -1 separates a saved 0 from no record. A 0-star tutorial still opens the
		// next level, so normal progress is 1.
		Assert.Equal(0, PlayerPrefs.GetInt("0", -1));
		Assert.Equal(1, LevelManager.Instance.GetNormalAcLevel());
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void EditorAddsSelectsMovesAndDeletesRooms()
	{
		StartGame();
		// The editor scene is entered through the scene-change event.
		NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneEditor, "Editor");
		Run(1f);
		GameObject scene = GameObject.Find("/ManagerEditRoom");
		CtrEditRoom ctr = scene.GetComponent<ManagerEditRoom>().ctr;
		Assert.Single(ctr.rooms);
		// Picking the second building and dragging from world (-2.5, 0.5) adds a room with id
		// 60002 at (-1, -1).
		GameObject.Find("BuildingMenu(Clone)/itemGrid").transform.GetChild(1).gameObject.SendMessage("OnClick");
		Input.SetMouse(Screen(-2.5f, 0.5f), false);
		Run(FrameTime);
		scene.SendMessage("OnDragStart");
		scene.SendMessage("OnDrag", new Vector2(120, -50));
		scene.SendMessage("OnDrag", new Vector2(80, -50));
		scene.SendMessage("OnDragEnd");
		RoomDatas tower = ctr.selected;
		Assert.Equal(new[] { 60002, -1, -1 }, new[] { tower.EditRoomId, tower.PosX, tower.PosY });
		Assert.Equal(2, ctr.rooms.Count);

		// Pressing at (1.5, 0.5) selects the existing room 60001 without adding one.
		Input.SetMouse(Screen(1.5f, 0.5f), false);
		Run(FrameTime);
		scene.SendMessage("OnDragStart");
		Assert.Equal(60001, ctr.selected.EditRoomId);
		Assert.Equal(2, ctr.rooms.Count);

		// A click with Control held on the new room removes it from the rooms and deletes its
		// room_tower object.
		Input.SetKey(KeyCode.LeftControl, true);
		Input.SetMouse(Screen(-0.5f, -0.5f), true);
		Run(0.1f);
		Assert.DoesNotContain(tower, ctr.rooms.Values);
		Assert.Single(ctr.rooms);
		Assert.Null(GameObject.Find("ManagerEditRoom/room_tower"));
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void ResourcesLoadFromApkBundleAndResources()
	{
		StartGame();
		string dir = Path.Combine(Path.GetTempPath(), "siege-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// game.apk is a zip with assets/hello.txt, and rooms.bundle a zip with rooms.csv.
		using (ZipArchive apk = ZipFile.Open(Path.Combine(dir, "game.apk"), ZipArchiveMode.Create))
		using (StreamWriter w = new StreamWriter(apk.CreateEntry("assets/hello.txt").Open()))
			w.Write("hello");
		using (ZipArchive bundle = ZipFile.Open(Path.Combine(dir, "rooms.bundle"), ZipArchiveMode.Create))
		using (StreamWriter w = new StreamWriter(bundle.CreateEntry("rooms.csv").Open()))
			w.Write("id\n60001");
		ManagerResource res = ManagerResource.GetInstance();
		// With dataPath at the apk, LoadWWW of a bare name reads from the apk's assets folder.
		Application.dataPath = dir + "/game.apk";
		List<WWW> got = new List<WWW>();
		TextAsset rooms = null;
		// Two loads of one name must deliver the same WWW object.
		Core.Managers.CoroutineManager.StartCoroutine(res.LoadWWW("hello.txt", got.Add));
		Core.Managers.CoroutineManager.StartCoroutine(res.LoadWWW("hello.txt", got.Add));
		Core.Managers.CoroutineManager.StartCoroutine(res.LoadFromAssetBundle<TextAsset>("file://" + dir + "/rooms.bundle", "rooms", a => rooms = a));
		GameObject parent = new GameObject("Speaker");
		// A Resources sound path plays as a child AudioSource of the given parent.
		ManagerSound.Instance.PlaySound("Sound/ui/button", parent);
		Until(() => parent.transform.childCount > 0);
		Assert.Equal("button", parent.GetComponentInChildren<AudioSource>().clip.name);
		Assert.Equal(2, got.Count);
		Assert.Same(got[0], got[1]);
		Assert.Equal("hello", got[0].text);
		Assert.Equal("id\n60001", rooms.text);
		// 下载失败的不缓存：文件有了之后再载就拿到
		Core.Managers.CoroutineManager.StartCoroutine(res.LoadWWW("file://" + dir + "/later.txt", got.Add));
		// The failed load still calls back, which makes three results.
		Until(() => got.Count == 3);
		File.WriteAllText(Path.Combine(dir, "later.txt"), "later");
		Core.Managers.CoroutineManager.StartCoroutine(res.LoadWWW("file://" + dir + "/later.txt", got.Add));
		Until(() => got.Count == 4);
		Assert.Equal("later", got[3].text);
		Assert.Empty(Debug.Exceptions);
	}

	[Fact]
	public void HttpGetsTextAndBytesFromALocalServer()
	{
		// Binding port 0 and then stopping gives a free port number for the HttpListener.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		using HttpListener http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		// The server thread answers two requests: /text with UTF-8 text, and any other path with
		// three raw bytes, one of them 255.
		ThreadPool.QueueUserWorkItem(_ =>
		{
			for (int i = 0; i < 2; i++)
			{
				HttpListenerContext c = http.GetContext();
				byte[] body = c.Request.Url.AbsolutePath == "/text" ? Encoding.UTF8.GetBytes("关卡") : new byte[] { 1, 2, 255 };
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		});
		StartGame();
		string text = null;
		byte[] bytes = null;
		Core.Managers.CoroutineManager.StartCoroutine(ManagerHttp.GetText("http://127.0.0.1:" + port + "/text", t => text = t));
		Core.Managers.CoroutineManager.StartCoroutine(ManagerHttp.GetBytes("http://127.0.0.1:" + port + "/bytes", b => bytes = b));
		// Both coroutines run side by side, and the wait ends only when each callback has fired.
		Until(() => text != null && bytes != null);
		Assert.Equal("关卡", text);
		Assert.Equal(new byte[] { 1, 2, 255 }, bytes);
		Assert.Empty(Debug.Exceptions);
	}

	// 服务端依次发出的数据块（十六进制）→ 客户端解出的帧；帧头 2 字节小端长度，含帧头本身
	[Theory]
	[InlineData("0500414243", "ABC")]
	[InlineData("050041|4243", "ABC")]
	[InlineData("03004104004243|0200", "A,BC,")]
	[InlineData("0100414243|03004403", "D")]
	[InlineData("FFFF41|030045", "E")]
	public void SocketSendsAndParsesFrames(string chunks, string frames)
	{
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		// One frame after the host and port are set, the listener can accept the socket's
		// connection.
		ManagerSocket socket = new GameObject("Socket").AddComponent<ManagerSocket>();
		socket.host = "127.0.0.1";
		socket.port = ((IPEndPoint)server.LocalEndpoint).Port;
		Run(FrameTime);
		using TcpClient peer = server.AcceptTcpClient();
		NetworkStream stream = peer.GetStream();
		socket.Send(new byte[] { 3, 0, 42 });
		byte[] sent = new byte[3];
		// Send writes the bytes as given, and the peer reads the same three.
		Assert.Equal(3, stream.Read(sent, 0, 3));
		Assert.Equal(new byte[] { 3, 0, 42 }, sent);
		// Traced: "050041|4243" splits one 5-byte frame across two writes and still gives ABC.
		// "03004104004243|0200" holds frames of 3 and 4 bytes, then a 2-byte frame with an empty
		// body. Length 1 in "0100414243" and length 0xFFFF in "FFFF41" both drop the bytes they
		// carry, leaving only D and E.
		foreach (string chunk in chunks.Split('|'))
		{
			stream.Write(Convert.FromHexString(chunk));
			// Each chunk gets 50 ms to arrive and one frame to be parsed before the next is
			// written.
			Thread.Sleep(50);
			Run(FrameTime);
		}
		List<string> got = new List<string>();
		// The private protocols list holds bodies without the two-byte header, as ABC from
		// 0500414243 shows.
		foreach (byte[] frame in (List<byte[]>)typeof(ManagerSocket).GetField("protocols", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(socket))
			got.Add(Encoding.ASCII.GetString(frame));
		Assert.Equal(frames, string.Join(",", got));
		server.Stop();
		Assert.Empty(Debug.Exceptions);
	}
}
