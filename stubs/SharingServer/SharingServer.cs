// Stand-in of the sharing server (ifs-gallery.example): takes the posts of /gallery/create/, keeps
// them in a folder and answers the address where the shared image can be seen. The game reaches it
// through the http_proxy setting, so requests come in proxy form too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class SharingServer {
	const string GalleryAddress = "http://ifs-gallery.example/gallery/";

	readonly string folder;
	readonly object saveLock = new object();
	TcpListener listener;
	int port;
	int lastNumber;

	public SharingServer(int port, string folder) {
		this.port = port;
		this.folder = folder;
	}

	public int Port { get { return port; } }

	/// <summary>
	/// Numbers go on from the highest already kept in the folder.
	/// </summary>
	public void Start() {
		if (Directory.Exists(folder))
			foreach (string file in Directory.GetFiles(folder)) {
				int n;
				if (int.TryParse(Path.GetFileNameWithoutExtension(file), out n) && n > lastNumber) lastNumber = n;
			}
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Thread accept = new Thread(delegate() {
			try {
				while (true) {
					TcpClient client = listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(delegate(object state) { Handle(client); });
				}
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		});
		accept.IsBackground = true;
		accept.Start();
	}

	public void Stop() {
		listener.Stop();
	}

	void Handle(TcpClient client) {
		using (client) {
			try {
				NetworkStream stream = client.GetStream();
				string[] request = ReadLine(stream).Split(' ');
				int length = 0;
				for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
					if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						length = int.Parse(line.Substring(15).Trim());
				byte[] content = new byte[length];
				for (int have = 0, n; have < length; have += n)
					if ((n = stream.Read(content, have, length - have)) <= 0) throw new IOException("body cut short");
				string path = request.Length > 1 ? request[1] : "";
				if (path.StartsWith("http://")) path = new Uri(path).AbsolutePath;
				int status;
				string answer;
				if (request[0] != "POST" || path != "/gallery/create/") {
					status = 404;
					answer = "Not found.";
				} else {
					answer = Keep(Encoding.UTF8.GetString(content), out status);
				}
				Console.WriteLine(request[0] + " " + path + " -> " + status + " " + answer);
				byte[] body = Encoding.UTF8.GetBytes(answer);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
					+ body.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
			} catch (IOException) {
			}
		}
	}

	static string ReadLine(Stream stream) {
		StringBuilder line = new StringBuilder();
		for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte()) {
			if (b < 0) throw new IOException("connection closed");
			if (b != '\r') line.Append((char)b);
		}
		return line.ToString();
	}

	/// <summary>
	/// Keeps config as N.ifs and thumbnail as N.jpg; both are base64 form fields.
	/// </summary>
	string Keep(string form, out int status) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in form.Split('&')) {
			int equals = pair.IndexOf('=');
			if (equals > 0) fields[WebUtility.UrlDecode(pair.Substring(0, equals))] = WebUtility.UrlDecode(pair.Substring(equals + 1));
		}
		status = 400;
		string config, thumbnail;
		if (!fields.TryGetValue("config", out config) || !fields.TryGetValue("thumbnail", out thumbnail)) return "config and thumbnail are needed.";
		byte[] project, image;
		try {
			project = Convert.FromBase64String(config);
			image = Convert.FromBase64String(thumbnail);
		} catch (FormatException) {
			return "config and thumbnail must be base64.";
		}
		lock (saveLock) {
			lastNumber++;
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(Path.Combine(folder, lastNumber + ".ifs"), project);
			File.WriteAllBytes(Path.Combine(folder, lastNumber + ".jpg"), image);
			status = 200;
			return GalleryAddress + lastNumber + "/";
		}
	}

	static void Main(string[] args) {
		SharingServer server = new SharingServer(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? args[1] : "shared");
		server.Start();
		Console.WriteLine("sharing server stand-in on 127.0.0.1:" + server.Port + ", keeping posts in " + server.folder);
		Thread.Sleep(Timeout.Infinite);
	}
}
