using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J24 the news panel, against the news server stand-in (stubs/news) served on a free local port with
// the project's root, where tests/Game.Tests/news holds a feed with a broken entry.
public class NewsTests : GameTest, IDisposable
{
	readonly Process server;
	readonly int port;

	public NewsTests()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
		var start = new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory {root}") { RedirectStandardOutput = true, RedirectStandardError = true };
		server = Process.Start(start);
		server.BeginOutputReadLine();
		server.BeginErrorReadLine();
		for (int i = 0; i < 100; i++)
		{
			try { new TcpClient("127.0.0.1", port).Dispose(); break; }
			catch (SocketException) { Thread.Sleep(100); }
		}
	}

	public new void Dispose()
	{
		server.Kill(true);
		server.WaitForExit();
		base.Dispose();
	}

	// The menu, its news panel reading the feed at path on the local server.
	MainMenuController menuReading(string path)
	{
		init();
		SceneManager.LoadScene("menu");
		frames(1);
		var hub = find<MainMenuController>();
		hub.news.url = "http://127.0.0.1:" + port + path;
		hub.news.init();
		return hub;
	}

	[Fact]
	public void panelListsServedNewsAndShowsThemOnTap()
	{
		var hub = menuReading("/stubs/news/");
		hub.onNewsTap();
		Assert.False(hub.news.isShowing);
		for (int i = 0; i < 200 && !hub.news.isShowing; i++) { frames(1); Thread.Sleep(20); }

		Assert.True(hub.news.canvas.gameObject.activeSelf);
		var items = hub.news.canvas.GetComponentsInChildren<NewsPanelV2Item>();
		Assert.Equal(new[] { "Peace week", "New hats in the shop" }, items.Select(item => item.title.text));
		for (int i = 0; i < 200 && items[0].image.texture == null; i++) { frames(1); Thread.Sleep(20); }
		Assert.Equal(64, items[0].image.texture.width);
		Assert.Null(items[1].image.texture);

		hub.news.onCloseTap();
		Assert.False(hub.news.isShowing);
		Assert.False(hub.news.canvas.gameObject.activeSelf);
	}

	[Fact]
	public void feedThatIsMissingOrBreaksOffIsReadOnce()
	{
		// No feed at the address: the tap shows an empty panel.
		var hub = menuReading("/missing/");
		hub.onNewsTap();
		for (int i = 0; i < 200 && !hub.news.isShowing; i++) { frames(1); Thread.Sleep(20); }
		Assert.True(hub.news.isShowing);
		Assert.Empty(hub.news.canvas.GetComponentsInChildren<NewsPanelV2Item>());

		// An entry without its date stops the reading there, once.
		hub = menuReading("/tests/Game.Tests/news/");
		for (int i = 0; i < 200 && !hub.news.isLoaded; i++) { frames(1); Thread.Sleep(20); }
		frames(5);
		var items = hub.news.canvas.GetComponentsInChildren<NewsPanelV2Item>(true).Where(item => item != hub.news.itemSource);
		Assert.Equal(new[] { "Peace week" }, items.Select(item => item.title.text));
	}
}
