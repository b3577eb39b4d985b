// Stand-in for the game's server, which cannot be had. TCP (default 127.0.0.1:20000): reads frames
// [len int16 = body+2][cmd int16][body] (little-endian) and answers each with the same cmd and body.
// HTTP (default http://127.0.0.1:9989/): GET answers the query string's bytes; POST takes the 8-byte
// head (len int16, cmd int16, sid int32) and body and answers a 4-byte session id (big-endian) + body.
// Options: --host ADDR, --tcp PORT, --http PORT.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

static class Program
{
	static int nextSid;

	static void Main(string[] args)
	{
		string host = "127.0.0.1";
		int tcpPort = 20000, httpPort = 9989;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--host") host = args[i + 1];
			else if (args[i] == "--tcp") tcpPort = int.Parse(args[i + 1]);
			else if (args[i] == "--http") httpPort = int.Parse(args[i + 1]);
		}
		var tcp = new TcpListener(IPAddress.Parse(host), tcpPort);
		tcp.Start();
		var http = new HttpListener();
		string prefix = "http://" + host + ":" + httpPort + "/";
		http.Prefixes.Add(prefix);
		http.Start();
		Console.WriteLine("game server stand-in: tcp " + host + ":" + tcpPort + ", http " + prefix);
		Task.Run(() => ServeHttp(http));
		while (true)
		{
			TcpClient client = tcp.AcceptTcpClient();
			Task.Run(() => ServeTcp(client));
		}
	}

	static void ServeTcp(TcpClient client)
	{
		try
		{
			using (client)
			{
				NetworkStream s = client.GetStream();
				byte[] buf = new byte[65536], rd = new byte[8192];
				int used = 0, n;
				while ((n = s.Read(rd, 0, rd.Length)) > 0)
				{
					Array.Copy(rd, 0, buf, used, n);
					used += n;
					while (used >= 4)
					{
						int len = BitConverter.ToInt16(buf, 0);
						if (len < 2) return;
						int frame = len + 2;
						if (used < frame) break;
						s.Write(buf, 0, frame);
						used -= frame;
						Array.Copy(buf, frame, buf, 0, used);
					}
				}
			}
		}
		catch (IOException) { }
	}

	static void ServeHttp(HttpListener http)
	{
		while (true)
		{
			HttpListenerContext ctx = http.GetContext();
			try
			{
				byte[] reply;
				if (ctx.Request.HttpMethod == "POST")
				{
					var ms = new MemoryStream();
					ctx.Request.InputStream.CopyTo(ms);
					byte[] req = ms.ToArray();
					int bodyLen = Math.Max(0, req.Length - 8);
					reply = new byte[4 + bodyLen];
					int sid = Interlocked.Increment(ref nextSid);
					BitConverter.GetBytes(IPAddress.HostToNetworkOrder(sid)).CopyTo(reply, 0);
					Array.Copy(req, req.Length - bodyLen, reply, 4, bodyLen);
				}
				else
				{
					string raw = ctx.Request.RawUrl ?? "";
					int q = raw.IndexOf('?');
					reply = Encoding.UTF8.GetBytes(q < 0 ? "" : raw.Substring(q + 1));
				}
				ctx.Response.StatusCode = 200;
				ctx.Response.ContentType = "application/octet-stream";
				ctx.Response.ContentLength64 = reply.Length;
				ctx.Response.OutputStream.Write(reply, 0, reply.Length);
				ctx.Response.Close();
			}
			catch (Exception e)
			{
				Console.WriteLine("http: " + e.Message);
			}
		}
	}
}
