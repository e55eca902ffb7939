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
		Game.Play("send EditorCamera AddTransformation 0.3 0 0 0.3 0.7 0.7", "click ListItem(Clone)#1", "frames 1");
		Camera.main.transform.position = new Vector3(0.4f, 5, 0.6f);
		Game.Play("send EditorCamera Save", "frames 2");
		Assert.True(Game.Logged("Notification: Creation saved in gallery."));
		return Directory.GetFiles(Game.Dir, "*.ifs").Single();
	}

	static void AssertCreation(IFSHolder holder) {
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
		Assert.True(File.Exists(Path.ChangeExtension(ifs, ".jpg")));
		IFSHolder holder = Game.Find<IFSHolder>();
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
		IFSHolder.FileToLoadOnStart = Path.GetFileName(ifs);
		Game.Frames(1);
		AssertCreation(holder);
	}

	[Fact]
	public void AProjectSavedToAFileLoadsBack() {
		Game.OpenEditor();
		Game.Project(Game.Map(0.25f, 0.1f, -0.1f, 0.25f, 0.4f, 0.6f)).SaveToFile();
		IFSProject back = null;
		IFSProjectExtensions.LoadFromFile(Directory.GetFiles(Game.Dir, "*.ifs").Single(), p => back = p);
		Transformation t = back.ifs.transformations.Single();
		Assert.Equal(new float[] { 0.25f, 0.1f, -0.1f, 0.25f, 0.4f, 0.6f }, new float[] { t.a, t.b, t.c, t.d, t.e, t.f });
		Assert.Equal(new System.Version(0, 1, 0, 0), back.version);
	}

	[Fact]
	public void TheSavedImageHoldsTheProjectAndAPlainImageHoldsNone() {
		string ifs = SaveCreation();
		byte[] inside = null;
		MetaData.ExtractByteStream(Path.ChangeExtension(ifs, ".jpg"), s => inside = ((MemoryStream)s).ToArray());
		Assert.Equal(File.ReadAllBytes(ifs), inside);

		string plain = Path.Combine(Game.Dir, "plain.jpg");
		File.WriteAllBytes(plain, new Texture2D(8, 8).EncodeToJPG());
		string text = Path.Combine(Game.Dir, "text.jpg");
		File.WriteAllText(text, "no image");
		foreach (string file in new string[] { plain, text, Path.Combine(Game.Dir, "missing.jpg") }) {
			bool called = false;
			MetaData.ExtractByteStream(file, s => { called = true; Assert.Null(s); });
			Assert.True(called);
		}
	}

	[Fact]
	public void ABigProjectIsSplitOverSegmentsAndComesBackWhole() {
		byte[] bytes = new byte[150000];
		new System.Random(1).NextBytes(bytes);
		JpegImageFile image = new JpegImageFile(new Texture2D(8, 8).EncodeToJPG());
		MetaData.InsertByteStream(image, new MemoryStream(bytes));
		string path = Path.Combine(Directory.CreateTempSubdirectory("ifs-test").FullName, "big.jpg");
		using (FileStream f = File.Create(path)) image.Save(f);
		byte[] back = null;
		MetaData.ExtractByteStream(path, s => back = ((MemoryStream)s).ToArray());
		Assert.Equal(bytes, back);
	}

	[Fact]
	public void ShareOpensTheAddressTheServerAnswered() {
		string kept = Directory.CreateTempSubdirectory("ifs-shared").FullName;
		SharingServer server = new SharingServer(0, kept);
		server.Start();
		try {
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
			Game.OpenEditor();
			Game.Play("send EditorCamera Share", "frames 3");
			Assert.True(Game.Logged("Notification: Sharing your creation, wait a moment"));
			Assert.Equal("http://ifs-gallery.example/gallery/1/", EngineHost.OpenedURLs.Single());
			IFSProject shared = null;
			using (FileStream f = File.OpenRead(Path.Combine(kept, "1.ifs"))) IFSProjectExtensions.LoadFromStream(f, p => shared = p);
			Assert.Equal(3, shared.ifs.transformations.Count);
			MetaData.ExtractByteStream(Path.Combine(kept, "1.jpg"), s => Assert.NotNull(s));
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void ShareWithNoServerNotifiesTheError() {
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
