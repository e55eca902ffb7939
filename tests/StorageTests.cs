/*
 * Saves creations in the editor and opens them again from their .ifs and from the project embedded
 * in the .jpg beside it, checks the fallbacks when a .jpg has no project, and shares a creation
 * over HTTP. SaveCreation adds a map, clicks a list item, moves the camera and saves, returning
 * the one .ifs in the storage folder; AssertCreation checks the state that save leaves. The
 * sharing tests point HttpClient.DefaultProxy at a local SharingServer or at a closed port, so the
 * share request goes through 127.0.0.1.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class StorageTests {
	static string SaveCreation() {
		Game.OpenEditor();
		// The added map has a 0.3 scale and 0.7 offsets, which AssertCreation expects as the last
		// of four maps.
		Game.Play("send EditorCamera AddTransformation 0.3 0 0 0.3 0.7 0.7", "click ListItem(Clone)#1", "frames 1");
		Camera.main.transform.position = new Vector3(0.4f, 5, 0.6f);
		Game.Play("send EditorCamera Save", "frames 2");
		Assert.True(Game.Logged("Notification: Creation saved in gallery."));
		return Directory.GetFiles(Game.Dir, "*.ifs").Single();
	}

	static void AssertCreation(IFSHolder holder) {
		// Three maps of scale 0.5 with e at 0, 0.5 and 0.25, then the added 0.3 map; one
		// Control-tagged object is expected for each of the four.
		Assert.Equal(new float[] { 0.5f, 0.5f, 0.5f, 0.3f }, holder.Ifs.transformations.Select(t => t.a));
		Assert.Equal(new float[] { 0, 0.5f, 0.25f, 0.7f }, holder.Ifs.transformations.Select(t => t.e));
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Control").Length);
		Assert.Equal("abstracts/Font01", holder.Ifs.GenerationMethodPath);
		Assert.Equal(GenerationMethodType.Font, holder.Ifs.generationMethod.Type);
		Assert.Equal(new Vector3(0.4f, 5, 0.6f), Camera.main.transform.position);
	}

	[Fact]
	public void ASavedCreationOpensAgainFromItsIfsAndItsJpg() {
		string ifs = SaveCreation();
		byte[] inside = null;
		// The bytes embedded in the .jpg must match the .ifs byte for byte.
		MetaData.ExtractByteStream(Path.ChangeExtension(ifs, ".jpg"), s => inside = ((MemoryStream)s).ToArray());
		Assert.Equal(File.ReadAllBytes(ifs), inside);
		IFSHolder holder = Game.Find<IFSHolder>();
		// Each pass first drops the fourth map, changes the generation method and moves the
		// camera, so a load that did nothing would fail AssertCreation.
		foreach (string file in new string[] { ifs, Path.ChangeExtension(ifs, ".jpg") }) {
			holder.RemoveTransformation(holder.transformations[3]);
			holder.SetGenerationMethodFromResources("abstracts/R#0001");
			Camera.main.transform.position = new Vector3(0.5f, 3, 0.5f);
			Game.Frames(1);
			holder.Load(file);
			Game.Frames(1);
			AssertCreation(holder);
		}

		holder.RemoveTransformation(holder.transformations[3]);
		// Only a file name is given, and the creation is expected to be loaded from the storage
		// folder on the next frame.
		IFSHolder.FileToLoadOnStart = Path.GetFileName(ifs);
		Game.Frames(1);
		AssertCreation(holder);

		// A project written by SaveToFile opens the same way.
		Game.Project(Game.Map(0.25f, 0.1f, -0.1f, 0.25f, 0.4f, 0.6f)).SaveToFile();
		// SaveToFile adds a second .ifs to the storage folder, picked as the one that is not the
		// saved creation.
		holder.Load(Directory.GetFiles(Game.Dir, "*.ifs").Single(f => f != ifs));
		Game.Frames(1);
		Transformation t = holder.Ifs.transformations.Single();
		Assert.Equal(new float[] { 0.25f, 0.1f, -0.1f, 0.25f, 0.4f, 0.6f }, new float[] { t.a, t.b, t.c, t.d, t.e, t.f });
	}

	/// <summary>
	/// A .jpg without a project inside, no JPEG at all or no file falls back to the .ifs of its name,
	/// and an .ifs that can't be opened is logged.
	/// </summary>
	[Fact]
	public void AJpgWithoutAProjectOpensItsIfsAndAMissingIfsIsLogged() {
		Game.OpenEditor();
		// In a folder other than the storage folder.
		string other = Game.TempDir();
		File.WriteAllBytes(Path.Combine(other, "plain.jpg"), new Texture2D(8, 8).EncodeToJPG());
		using (FileStream f = File.Create(Path.Combine(other, "plain.ifs"))) Game.Project(Game.Map(0.4f, 0, 0, 0.4f, 0.3f, 0.1f)).SaveToStream(f);
		File.WriteAllText(Path.Combine(Game.Dir, "text.jpg"), "no image");
		IFSHolder holder = Game.Find<IFSHolder>();
		holder.Load(Path.Combine(other, "plain.jpg"));
		Game.Frames(1);
		Assert.Equal(0.3f, holder.Ifs.transformations.Single().e);

		holder.Load(Path.Combine(Game.Dir, "text.jpg"));
		holder.Load(Path.Combine(Game.Dir, "missing.jpg"));
		Assert.True(Game.Logged(".ifs file " + Path.Combine(Game.Dir, "text.ifs") + " could not be loaded."));
		Assert.True(Game.Logged(".ifs file " + Path.Combine(Game.Dir, "missing.ifs") + " could not be loaded."));
		Assert.Single(holder.Ifs.transformations);
	}

	[Fact]
	public void ABigProjectIsSplitOverSegmentsAndComesBackWhole() {
		// 150000 random bytes from a fixed seed are more than one JPEG segment can hold, since a
		// segment's length field is 16 bits, so the embedded stream has to span several segments.
		byte[] bytes = new byte[150000];
		new System.Random(1).NextBytes(bytes);
		JpegImageFile image = new JpegImageFile(new Texture2D(8, 8).EncodeToJPG());
		MetaData.InsertByteStream(image, new MemoryStream(bytes));
		string path = Path.Combine(Game.TempDir(), "big.jpg");
		using (FileStream f = File.Create(path)) image.Save(f);
		byte[] back = null;
		MetaData.ExtractByteStream(path, s => back = ((MemoryStream)s).ToArray());
		Assert.Equal(bytes, back);
	}

	[Fact]
	public void ShareOpensTheAddressTheServerAnswered() {
		string kept = Game.TempDir();
		// Port 0 lets the server pick a free port, read back through Port; the received files are
		// kept in their own folder.
		SharingServer server = new SharingServer(0, kept);
		server.Start();
		try {
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
			Game.OpenEditor();
			Game.Play("send EditorCamera Share", "frames 3");
			Assert.True(Game.Logged("Notification: Sharing your creation, wait a moment"));
			// The app is expected to open the address the server answered with; the received 1.ifs
			// holds the editor's 3 maps, and 1.jpg carries an embedded stream.
			Assert.Equal("http://ifs-gallery.example/gallery/1/", EngineHost.OpenedURLs.Single());
			IFSProject shared = null;
			using (FileStream f = File.OpenRead(Path.Combine(kept, "1.ifs"))) IFSProjectExtensions.LoadFromStream(f, p => shared = p);
			Assert.Equal(3, shared.ifs.transformations.Count);
			MetaData.ExtractByteStream(Path.Combine(kept, "1.jpg"), s => Assert.NotNull(s));
		} finally {
			// The server is stopped even when an assertion fails, so later tests don't meet it.
			server.Stop();
		}
	}

	[Fact]
	public void ShareWithNoServerNotifiesTheError() {
		// A listener opened on port 0 and closed again leaves a port with nothing listening, so
		// the share's connection fails.
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		int port = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		Game.OpenEditor();
		Game.Play("send EditorCamera Share", "frames 3");
		Assert.True(Game.Logged("Notification: Sharing error: "));
		Assert.Empty(EngineHost.OpenedURLs);
	}
}
