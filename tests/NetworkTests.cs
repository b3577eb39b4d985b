/*
 * Tests the game's TCP client and HTTP helpers against real loopback listeners opened by each
 * test. The constructor and Dispose bracket every test with a fresh engine, a GameObject hosting
 * the components, and Debug output queued into log, which is how dispatched replies are observed.
 * Until alternates engine steps with short sleeps, because the components work both on frames and
 * on sockets. Frame builds the expected wire form: a 2-byte length counting the 2-byte command
 * plus body, then the command, then the MessagePack body.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MsgPack;
using Rtools;
using UnityEngine;
using Xunit;

// The game server connection and HTTP, against listeners on loopback made here (not the stand-in program).
public class NetworkTests : IDisposable
{
	/// <summary>
	/// A ConcurrentQueue lets log lines be added while the test thread reads them.
	/// </summary>
	readonly ConcurrentQueue<string> log = new ConcurrentQueue<string>();
	GameObject go;
	TcpClient peer;
	TcpListener tcp;
	HttpListener http;

	public NetworkTests()
	{
		Engine.Reset();
		Debug.logHandler = log.Enqueue;
		go = new GameObject("Network");
	}

	public void Dispose()
	{
		// The GameObject is destroyed and a step run so the components go before the sockets and
		// listeners are closed.
		UnityEngine.Object.Destroy(go);
		Engine.Step();
		Debug.logHandler = null;
		if (peer != null) peer.Close();
		if (tcp != null) tcp.Stop();
		if (http != null) http.Close();
	}

	static void Until(Func<bool> done)
	{
		// Up to 300 rounds of one step plus 10 ms, then asserts, so a timeout fails as an
		// assertion rather than hanging.
		for (int i = 0; i < 300 && !done(); i++)
		{
			Engine.Step();
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	static byte[] Frame(short len, short cmd, byte[] body)
	{
		// Both shorts in the machine's byte order; example: a 10-byte body goes with len 12, so
		// the frame is 14 bytes, which Read(body.Length + 4) takes in.
		return BitConverter.GetBytes(len).Concat(BitConverter.GetBytes(cmd)).Concat(body).ToArray();
	}

	static byte[] Gm(string text)
	{
		return new ObjectPacker().Pack(new GmConsole_Req { command = text });
	}

	// A CNetWorkingHandler connected to a listener here; peer is the listener's side.
	CNetWorkingHandler Connect()
	{
		// Port 0 lets the system pick a free port, read back from LocalEndpoint.
		tcp = new TcpListener(IPAddress.Loopback, 0);
		tcp.Start();
		CNetWorkingHandler net = go.AddComponent<CNetWorkingHandler>();
		net.SERVER_DOMAIN_OR_IP = "127.0.0.1";
		net.SERVER_PORT = ((IPEndPoint)tcp.LocalEndpoint).Port;
		// Waits until the client's connect reached the listener and check_connect reports
		// connected before accepting.
		Until(() => tcp.Pending() && net.check_connect());
		peer = tcp.AcceptTcpClient();
		// A three-second timeout makes a missing frame fail the read rather than hang.
		peer.ReceiveTimeout = 3000;
		return net;
	}

	byte[] Read(int n)
	{
		byte[] buf = new byte[n];
		// Loops until n bytes arrived or the stream closed; after a close the rest stays zero and
		// fails the comparison.
		for (int got = 0, r; got < n; got += r)
			if ((r = peer.GetStream().Read(buf, got, n - got)) == 0)
				break;
		return buf;
	}

	[Fact]
	public void GmCommandGoesAsOneFrameAndTheReplyReachesRegistersHandler()
	{
		CNetWorkingHandler net = Connect();
		net.SendMsg(new GmConsole_Req { command = "hello" }, RequestID.GM_CONSOLE);
		byte[] body = Gm("hello");
		// RequestID.GM_CONSOLE goes out as command 1000.
		Assert.Equal(Frame((short)(body.Length + 2), 1000, body), Read(body.Length + 4));

		// The reply comes in two pieces: nothing is dispatched until the frame is whole.
		body = Gm("world");
		byte[] reply = Frame((short)(body.Length + 2), 1000, body);
		// Only the 4-byte header and one body byte first.
		peer.GetStream().Write(reply, 0, 5);
		Engine.Step(5);
		Thread.Sleep(50);
		Engine.Step(5);
		Assert.DoesNotContain(log, l => l.StartsWith("GM_CONSOLE"));
		peer.GetStream().Write(reply, 5, reply.Length - 5);
		// The rest completes the frame, and the handler logs "GM_CONSOLE: " followed by the
		// command.
		Until(() => log.Contains("GM_CONSOLE: world"));
		Assert.True(net.check_connect());
	}

	[Theory]
	[InlineData(7, 1001, "bad MSGID")]
	[InlineData(7, 999, "bad MSGID")]
	[InlineData(-1, 1000, "bad message")]
	public void BadMessageIdOrNegativeLengthClosesTheConnection(short len, short cmd, string said)
	{
		CNetWorkingHandler net = Connect();
		peer.GetStream().Write(Frame(len, cmd, Gm("x").Take(5).ToArray()));
		// m_client becomes null once the client drops the connection; the peer then reads 0 bytes,
		// the end of the stream.
		Until(() => net.csocket.m_client == null);
		Assert.Contains(log, l => l.Contains(said));
		Assert.DoesNotContain(log, l => l.StartsWith("GM_CONSOLE"));
		Assert.Equal(0, peer.GetStream().Read(new byte[8], 0, 8));
	}

	// An HTTP listener on a free loopback port answering each request with reply(query, request body).
	string Serve(Func<string, byte[], byte[]> reply, ConcurrentQueue<byte[]> seen)
	{
		// Borrows a free port from a TcpListener and releases it for HttpListener, whose prefix
		// needs a fixed port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		http = new HttpListener();
		http.Prefixes.Add(url);
		http.Start();
		new Thread(() =>
		{
			try
			{
				// Serves until http is closed in Dispose, when GetContext throws and the thread
				// ends quietly.
				while (true)
				{
					HttpListenerContext ctx = http.GetContext();
					MemoryStream ms = new MemoryStream();
					ctx.Request.InputStream.CopyTo(ms);
					seen.Enqueue(ms.ToArray());
					// The reply gets the query string, leading ? included, and the request body.
					byte[] r = reply(ctx.Request.Url.Query, ms.ToArray());
					ctx.Response.OutputStream.Write(r, 0, r.Length);
					ctx.Response.Close();
				}
			}
			catch (Exception) { }
		}) { IsBackground = true }.Start();
		return url.TrimEnd('/');
	}

	[Fact]
	public void HttpGetHandsReplyAndFailureToItsHandlerAndDropsACommandInFlight()
	{
		ConcurrentQueue<byte[]> seen = new ConcurrentQueue<byte[]>();
		HTTPGetMsg get = go.AddComponent<HTTPGetMsg>();
		// The server echoes the query, so the handler's bytes show what was asked.
		get.HttpServerIp = Serve((q, b) => Encoding.UTF8.GetBytes(q), seen);
		ConcurrentQueue<string> got = new ConcurrentQueue<string>();
		get.Handler["7"] = (ret, bytes) => got.Enqueue(ret + " " + (bytes == null ? "null" : Encoding.UTF8.GetString(bytes)));
		get.HtttpRequest("7", "a=1");
		// A second request for the same cmd while the first is in flight is dropped: one handler
		// call and one request seen, even after extra frames.
		get.HtttpRequest("7", "a=2");
		Until(() => got.Count == 1);
		Engine.Step(10);
		Thread.Sleep(100);
		Engine.Step(10);
		Assert.Equal(new[] { "True ?cmd=7&uuid=&a=1" }, got); // the cmd and parameters asked
		Assert.Single(seen);

		// Nothing listens on port 1: the handler is told of the failure, and the cmd is free again.
		get.HttpServerIp = "http://127.0.0.1:1";
		// Port 1 refuses: the handler gets False and null bytes, and retrytimes reads 1.
		get.HtttpRequest("7", null);
		Until(() => got.Count == 2);
		Assert.Equal("False null", got.Last());
		Assert.Equal(1, get.retrytimes);
	}

	[Fact]
	public void HttpPostSendsTheHeadAndBodyAndSplitsSidFromTheReply()
	{
		ConcurrentQueue<byte[]> seen = new ConcurrentQueue<byte[]>();
		HTTPGetMsgPost post = go.AddComponent<HTTPGetMsgPost>();
		// The reply's first four bytes are the sid: 1,2,3,4 read as 0x01020304 give 16909060, and
		// the rest, "ok", goes to the handler.
		post.HttpServerIp = Serve((q, b) => new byte[] { 1, 2, 3, 4 }.Concat(Encoding.UTF8.GetBytes("ok")).ToArray(), seen);
		ConcurrentQueue<string> got = new ConcurrentQueue<string>();
		post.Handler[1001] = (ret, sid, bytes) => got.Enqueue(ret + " " + sid + " " + (bytes == null ? "null" : Encoding.UTF8.GetString(bytes)));
		post.HtttpRequest(1001, Encoding.UTF8.GetBytes("hi"));
		post.HtttpRequest(1001, Encoding.UTF8.GetBytes("again"));
		// Command 2002 has no handler, and no request for it reaches the server.
		post.HtttpRequest(2002, Encoding.UTF8.GetBytes("no handler"));
		Until(() => got.Count == 1);
		Engine.Step(10);
		Thread.Sleep(100);
		Engine.Step(10);
		Assert.Equal(new[] { "True 16909060 ok" }, got);
		// The request is a head then the payload: 2,0, then 0xE9,3 (1001 low byte first), four
		// zeros, then "hi".
		Assert.Equal(new byte[] { 2, 0, 0xE9, 3, 0, 0, 0, 0, (byte)'h', (byte)'i' }, Assert.Single(seen));

		post.HttpServerIp = "http://127.0.0.1:1";
		post.HtttpRequest(1001, new byte[0]);
		Until(() => got.Count == 2);
		// On failure the handler gets False, sid 0 and null bytes.
		Assert.Equal("False 0 null", got.Last());
	}
}
