// Stand-in for the game's web server, on 127.0.0.1 only: records and prints each new_profile.php
// request (name and picture), serves the bundle files of its bundles folder by their last path
// segment, and answers /check, the URL that NET_CHECK_URL names. It takes requests both as a
// server and as the HTTP proxy that HTTP_PROXY points at, so the code's own URLs reach it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class GameServer {
	readonly TcpListener listener;
	readonly string folder;
	public readonly List<string> Profiles = new List<string>();
	public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

	public GameServer(int port, string folder = null) {
		listener = new TcpListener(IPAddress.Loopback, port);
		this.folder = folder ?? Path.Combine(AppContext.BaseDirectory, "bundles");
	}

	public GameServer Start() {
		listener.Start();
		_ = Accept();
		return this;
	}

	public void Stop() => listener.Stop();

	async Task Accept() {
		try {
			while (true) {
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Serve(client));
			}
		} catch (Exception) {
			// stopped
		}
	}

	void Serve(TcpClient client) {
		using (client) {
			NetworkStream stream = client.GetStream();
			var reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? "").Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			string target = request.Length > 1 ? request[1] : "/";
			Uri uri = new Uri(new Uri("http://127.0.0.1/"), target);
			string status = "200 OK";
			byte[] body = Encoding.UTF8.GetBytes("ok");
			string file = Path.Combine(folder, Path.GetFileName(uri.AbsolutePath));
			if (uri.AbsolutePath.EndsWith("/new_profile.php")) {
				var query = new Dictionary<string, string>();
				foreach (string pair in uri.Query.TrimStart('?').Split('&')) {
					string[] kv = pair.Split('=', 2);
					query[kv[0]] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
				}
				string profile = "profile: " + query.GetValueOrDefault("profilename") + " picture " + query.GetValueOrDefault("profilepicture");
				lock (Profiles) Profiles.Add(profile);
				Console.WriteLine(profile);
			} else if (File.Exists(file)) {
				body = File.ReadAllBytes(file);
			} else if (uri.AbsolutePath != "/check") {
				status = "404 Not Found";
			}
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head);
			stream.Write(body);
		}
	}

	/// <summary>Serves on 127.0.0.1 at the port given (else 8080) until stopped.</summary>
	public static void Main(string[] args) {
		int port = int.Parse(args.Length > 0 ? args[0] : "8080");
		new GameServer(port).Start();
		Console.WriteLine("game server on 127.0.0.1:" + port);
		Thread.Sleep(Timeout.Infinite);
	}
}
