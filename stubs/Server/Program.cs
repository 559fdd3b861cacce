// Stand-in for the game's web server, on 127.0.0.1 only: answers the stats ping (/ping, "OK") and the
// news box (/newsbox/isavailable: "1" when the news file exists, else "0"; /newsbox/: the file's text),
// and prints every request it gets. Arguments: [port, 0 = a free one] [news file].
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 0;
			string newsFile = args.Length > 1 ? Path.GetFullPath(args[1]) : null;
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.Out.WriteLine("Server: listening on http://127.0.0.1:" + port + "/");
			Console.Out.Flush();
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				string path = context.Request.Url.AbsolutePath;
				Console.Out.WriteLine("Server: " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
				Console.Out.Flush();
				bool hasNews = newsFile != null && File.Exists(newsFile);
				int status = 200;
				string body;
				if (path == "/ping") body = "OK";
				else if (path == "/newsbox/isavailable") body = hasNews ? "1" : "0";
				else if (path == "/newsbox/" && hasNews) body = File.ReadAllText(newsFile);
				else { status = 404; body = "not found"; }
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.StatusCode = status;
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}
	}
}
