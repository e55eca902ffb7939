/*
 * Runs the gallery scene against photo and project files written to Game.Dir. The tests check
 * where new elements are placed and how they are sized, how a project without an image gets one,
 * and that positions are saved on focus loss, quit or a level change. They also check file listing
 * and removal, opening a photo in the editor with a short tap, and the Packer on its own.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GalleryTests {
	/// <summary>
	/// Two half-scale maps, one at the origin and one shifted 0.5 along x.
	/// </summary>
	static readonly IFSProject Sierpinski = Game.Project(Game.Map(0.5f, 0, 0, 0.5f, 0, 0), Game.Map(0.5f, 0, 0, 0.5f, 0.5f, 0));

	[Fact]
	public void NewPhotosGetTheirProjectsAndPlacesOfTheirOwnInTheArea() {
		Game.Start("app");
		Game.Photo("A", 128, 64, Sierpinski, false);
		Game.Photo("B", 128, 64, Sierpinski, false);
		Game.UntilPlaced();
		Assert.True(File.Exists(Path.Combine(Game.Dir, "A.ifs")));
		Assert.True(File.Exists(Path.Combine(Game.Dir, "B.ifs")));
		GalleryElement a = Game.Element("A"), b = Game.Element("B");
		Bounds area = Player.Find("NewElementsArea").GetComponent<AreaHelper>().bounds;
		foreach (GalleryElement e in new GalleryElement[] { a, b }) {
			Bounds image = e.imageTarget.bounds;
			Assert.True(image.min.x >= area.min.x && image.max.x <= area.max.x && image.min.z >= area.min.z && image.max.z <= area.max.z);
		}
		// Packed side by side at their images' width from the top left of the strip; the camera frames
		// the view's corners.
		float[] xs = new float[] { a.transform.position.x, b.transform.position.x }.OrderBy(x => x).ToArray();
		Assert.Equal(-76f, xs[0], 3);
		Assert.Equal(-68f, xs[1], 3);
		Assert.Equal(6f, a.transform.position.z, 3);
		Assert.Equal(6f, b.transform.position.z, 3);
		Game.Near(new Vector3(-60, 29.53f, -7), Camera.main.transform.position, 0.01f);
	}

	/// <summary>
	/// Elements keep a scale of 4 until their image loads. A 200 x 100 image then gives them a
	/// width of 8 and a depth of 4.
	/// </summary>
	[Fact]
	public void AnElementTakesItsImagesAspect() {
		Game.Start("app");
		Game.Photo("Wide", 200, 100, Sierpinski, true);
		Game.Frames(1);
		GalleryElement e = Game.Element("Wide");
		Game.FramesUntil(() => e.transform.localScale.x != 4);
		Assert.Equal(8f, e.transform.localScale.x, 3);
		Assert.Equal(4f, e.transform.localScale.z, 3);
	}

	/// <summary>
	/// The project is rendered to an image 512 by 288, so the element's width becomes 4 × 512 / 288
	/// ≈ 7.11. The project read back from the image's metadata still holds its two maps, and no
	/// MeshHolder is left in the scene.
	/// </summary>
	[Fact]
	public void AProjectWithoutImageIsRenderedThenShown() {
		Game.Start("app");
		string ifs = Path.Combine(Game.Dir, "Alone.ifs");
		using (FileStream f = File.Create(ifs)) Sierpinski.SaveToStream(f);
		Game.Frames(1);
		GalleryElement e = Game.Element("Alone");
		Game.FramesUntil(() => e.transform.localScale.x != 4);
		Assert.Equal(4f * 512 / 288, e.transform.localScale.x, 2);
		IFSProject inside = null;
		MetaData.ExtractByteStream(Path.ChangeExtension(ifs, ".jpg"), s => IFSProjectExtensions.LoadFromStream(s, p => inside = p));
		Assert.Equal(2, inside.ifs.transformations.Count);
		Assert.DoesNotContain(EngineHost.SceneObjects, o => o.name == "MeshHolder");
	}

	/// <summary>
	/// Each of three restarts from the same folder restores the position that was set before a
	/// focus loss, a quit or a level load.
	/// </summary>
	[Fact]
	public void PositionsSurviveASaveAndANewStart() {
		Game.Start("app");
		Game.Photo("A", 64, 64, Sierpinski, true);
		Game.UntilPlaced();
		Game.Element("A").transform.position = new Vector3(-10, 0.5f, -3);
		Game.Play("focus false");
		Assert.True(Game.Logged("saving done."));

		Game.Start("app", Game.Dir);
		Game.Frames(2);
		Game.Near(new Vector3(-10, 0.5f, -3), Game.Element("A").transform.position);
		// The camera is framed around the view's corners and the saved photo.
		Assert.True(Camera.main.transform.position.x > -46f);
		Game.Element("A").transform.position = new Vector3(-60, 0.5f, -5);
		EngineHost.Quit();

		Game.Start("app", Game.Dir);
		Game.Frames(2);
		Game.Near(new Vector3(-60, 0.5f, -5), Game.Element("A").transform.position);
		Game.Element("A").transform.position = new Vector3(-50, 0.5f, -6);
		Game.Play("level 02_Editor");

		Game.Start("app", Game.Dir);
		Game.Frames(2);
		Game.Near(new Vector3(-50, 0.5f, -6), Game.Element("A").transform.position);
	}

	/// <summary>
	/// Removing A deletes both its .ifs and its .jpg and leaves B's files in place. Regaining focus
	/// does not bring A back.
	/// </summary>
	[Fact]
	public void TheGalleryListsGivesAndRemovesItsFiles() {
		Game.Start("app");
		Game.Photo("A", 64, 64, Sierpinski, true);
		Game.Photo("B", 64, 64, Sierpinski, true);
		Game.Frames(2);
		GalleryLoader loader = Game.Find<GalleryLoader>();
		Assert.Equal(new string[] { "A.ifs", "B.ifs" }, loader.GetFileList().OrderBy(n => n));
		Assert.Same(Game.Element("B").transform, loader.GetFile("B.ifs"));
		loader.RemoveFile("A.ifs");
		Assert.False(File.Exists(Path.Combine(Game.Dir, "A.ifs")));
		Assert.False(File.Exists(Path.Combine(Game.Dir, "A.jpg")));
		Assert.True(File.Exists(Path.Combine(Game.Dir, "B.jpg")));
		Assert.Equal(new string[] { "B.ifs" }, loader.GetFileList());
		Game.Play("focus true", "frames 1");
		Assert.Equal(new string[] { "B.ifs" }, loader.GetFileList());
	}

	/// <summary>
	/// A touch held for 30 frames keeps the gallery open, while a one-frame tap opens the editor on
	/// A.ifs with its single map and one control.
	/// </summary>
	[Fact]
	public void ATapOpensThePhotoInTheEditorAndAHeldTouchDoesNot() {
		Game.Start("app");
		Game.Photo("A", 64, 64, Game.Project(Game.Map(0.3f, 0, 0, 0.3f, 0.1f, 0.2f)), true);
		Game.UntilPlaced();
		Vector2 at = Game.Pixel(Game.Element("A").transform.position);
		Game.Touch(0, at);
		Game.Frames(30);
		EngineHost.ReleaseTouch(0);
		Game.Frames(1);
		Assert.Equal("GalleryCamera", Camera.main.name);

		Game.Touch(0, at);
		Game.Frames(1);
		EngineHost.ReleaseTouch(0);
		Game.Frames(2);
		Assert.Equal("EditorCamera", Camera.main.name);
		Assert.Equal(Path.Combine(Game.Dir, "A.ifs"), IFSHolder.fileToLoadOnStart);
		Transformation t = Game.Find<IFSHolder>().Ifs.transformations.Single();
		Assert.Equal(0.1f, t.e);
		Assert.Equal(0.2f, t.f);
		Assert.Single(GameObject.FindGameObjectsWithTag("Control"));
	}

	/// <summary>
	/// The area spans -5 to 5 on x and z. The first 4 x 4 box fits at (-5, -5), and once that spot
	/// is taken the next box fits beside it at (-1, -5). An 11-wide box never fits, and after the
	/// whole area is occupied even a 1 x 1 box does not fit.
	/// </summary>
	[Fact]
	public void ThePackerFindsRoomUntilTheAreaIsFull() {
		Packer packer = new Packer(new Bounds(Vector3.zero, new Vector3(10, 1, 10)));
		Vector2 corner;
		Assert.True(packer.FindArea(new Bounds(Vector3.zero, new Vector3(4, 1, 4)), out corner));
		Assert.Equal(new Vector2(-5, -5), corner);
		packer.Occupy(new Bounds(new Vector3(-3, 0, -3), new Vector3(4, 1, 4)));
		Assert.True(packer.FindArea(new Bounds(Vector3.zero, new Vector3(4, 1, 4)), out corner));
		Assert.Equal(new Vector2(-1, -5), corner);
		Assert.False(packer.FindArea(new Bounds(Vector3.zero, new Vector3(11, 1, 1)), out corner));
		packer.Occupy(new Bounds(Vector3.zero, new Vector3(10, 1, 10)));
		Assert.False(packer.FindArea(new Bounds(Vector3.zero, new Vector3(1, 1, 1)), out corner));
	}
}
