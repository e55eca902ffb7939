/*
 * Plays touches on gallery photos and on the editor view. FourPhotos writes four square photos,
 * each holding one half-scale map, waits until all are placed, then sets their positions with
 * different heights; Spread puts two fingers 20 pixels apart and moves them to 40. The tests check
 * that a pressed photo rises and lights its border, that a drag moves a photo and a spread scales
 * it, that a long press groups near photos until release, that the editor view pans and zooms
 * within its heights, and that zooming narrows the borders.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TouchTests {
	/// <summary>
	/// Four square photos: A, B and D in a row half a unit apart, C far off.
	/// </summary>
	static void FourPhotos() {
		Game.Start("app");
		IFSProject project = Game.Project(Game.Map(0.5f, 0, 0, 0.5f, 0, 0));
		foreach (string name in new string[] { "A", "B", "C", "D" }) Game.Photo(name, 64, 64, project, true);
		Game.UntilPlaced();
		// Each photo is given its own height, 0.1 to 0.4, so the order they are drawn in is known.
		Game.Element("A").transform.position = new Vector3(-75, 0.1f, 0);
		Game.Element("B").transform.position = new Vector3(-70.5f, 0.2f, 0);
		Game.Element("C").transform.position = new Vector3(-50, 0.3f, -10);
		Game.Element("D").transform.position = new Vector3(-66, 0.4f, 0);
	}

	[Fact]
	public void ThePressedPhotoGoesOnTopAndItsBorderLightsUp() {
		FourPhotos();
		// The lowest photo is the one drawn first.
		GalleryElement.ReorderElements();
		GalleryElement[] all = Game.FindAll<GalleryElement>();
		// The photo with the least height is the lowest.
		Transform lowest = all.OrderBy(e => e.transform.position.y).First().transform;
		Mesh border = lowest.GetChild(1).GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(BorderScale.BLACK, border.colors[0]);
		float width = lowest.GetChild(1).renderer.bounds.size.x;
		// A short drag, released before the border has widened.
		Vector2 at = Game.Pixel(lowest.position);
		Game.Touch(0, at);
		Game.Frames(1);
		Game.Touch(0, at + new Vector2(10, 0));
		Game.Frames(1);
		// While held, the border turns blue and the pressed photo rises above every other.
		Assert.Equal(BorderScale.BLUE, border.colors[0]);
		Assert.All(all, e => Assert.True(e.transform == lowest || e.transform.position.y < lowest.position.y));
		EngineHost.ReleaseTouch(0);
		Game.Frames(1);
		// On release the border goes back to black, and five frames later its width is unchanged,
		// so it never widened.
		Assert.Equal(BorderScale.BLACK, border.colors[0]);
		Game.Frames(5);
		Assert.Equal(width, lowest.GetChild(1).renderer.bounds.size.x, 3);
	}

	/// <summary>
	/// Two fingers 20 pixels apart around the point spread to 40.
	/// </summary>
	static void Spread(Vector2 at) {
		Game.Touch(0, at - new Vector2(10, 0));
		Game.Touch(1, at + new Vector2(10, 0));
		Game.Frames(1);
		Game.Touch(0, at - new Vector2(20, 0));
		Game.Touch(1, at + new Vector2(20, 0));
		Game.Frames(1);
	}

	[Fact]
	public void ADragMovesAPhotoAndATwoFingerSpreadDoublesIt() {
		FourPhotos();
		Transform c = Game.Element("C").transform;
		Vector2 at = Game.Pixel(c.position), moved = Game.Pixel(c.position + new Vector3(3, 0, 1));
		Game.Touch(0, at);
		Game.Frames(1);
		Game.Touch(0, moved);
		Game.Frames(1);
		EngineHost.ReleaseTouch(0);
		Game.Frames(1);
		// Dragging to the pixel of C plus (3, 0, 1) moves it from (-50, -10) to (-47, -9) in x and
		// z, within 0.05; height is left out.
		Game.Near(new Vector3(-47, 0, -9), Vector3.Scale(c.position, new Vector3(1, 0, 1)), 0.05f);

		at = Game.Pixel(c.position);
		Spread(at);
		// Spread doubles the distance between the fingers, so the scale doubles to 8.
		Assert.Equal(8f, c.localScale.x, 1);
		Assert.Equal(8f, c.localScale.z, 1);
		EngineHost.ReleaseTouch(0);
		EngineHost.ReleaseTouch(1);
		Game.Frames(1);

		// Without scaling, the photo keeps its size and moves with one finger, 10 pixels.
		c.GetComponent<SolveableObject>().allowScale = false;
		at = Game.Pixel(c.position);
		Spread(at);
		Assert.Equal(8f, c.localScale.x, 1);
		// With scaling off the scale stays 8, and the photo's pixel x moves 10, as far as each
		// finger moved, within 0.5.
		Assert.True(Mathf.Abs(Mathf.Abs(Game.Pixel(c.position).x - at.x) - 10) < 0.5f);
	}

	[Fact]
	public void ALongPressGroupsNearPhotosThatMoveAsOneUntilReleased() {
		FourPhotos();
		Transform a = Game.Element("A").transform, b = Game.Element("B").transform, c = Game.Element("C").transform, d = Game.Element("D").transform;
		Vector3 b0 = b.position, c0 = c.position, d0 = d.position;
		Vector2 at = Game.Pixel(a.position);
		Game.Touch(0, at);
		// Holding still for 40 frames counts as a long press.
		Game.Frames(40);
		Assert.NotNull(a.parent.GetComponent<GroupParent>());
		Assert.Same(a.parent, b.parent);
		// D is near B only.
		Assert.Same(a.parent, d.parent);
		Assert.Null(c.parent.GetComponent<GroupParent>());

		// Moving the finger 60 pixels down the screen is expected to carry the group more than one
		// unit down in z.
		Game.Touch(0, at + new Vector2(0, -60));
		Game.Frames(2);
		Assert.True(b.position.z < b0.z - 1);
		Assert.Equal(b0.x, b.position.x, 1);
		// B and D move together in z and keep their x, while C stays exactly where it was.
		Assert.Equal(b.position.z, d.position.z, 3);
		Assert.Equal(d0.x, d.position.x, 1);
		Assert.Equal(c0.x, c.position.x);
		Assert.Equal(c0.z, c.position.z);

		EngineHost.ReleaseTouch(0);
		Game.Frames(1);
		// On release both photos go back under 01_Gallery and no group object is left in the
		// scene.
		Assert.Equal("01_Gallery", a.parent.name);
		Assert.Equal("01_Gallery", b.parent.name);
		Assert.DoesNotContain(EngineHost.SceneObjects, o => o.name == "Group(Clone)");
	}

	/// <summary>
	/// Empty space is left of the unit square, whose x runs from pixel 536 to 744.
	/// </summary>
	[Fact]
	public void TheViewMovesAgainstTheFingersWithinItsHeightsAndIsSavedWithACreation() {
		Game.OpenEditor();
		Transform view = Camera.main.transform;
		Game.Play("touch 0 300 300", "frames 1", "touch 0 400 300", "frames 1", "release 0", "frames 1");
		// At height 3 with a 60 degree view, the visible height is 2 x 3 x tan 30 = 2 x 3 x
		// sqrt(1/3) units over 720 pixels, so a 100 pixel drag right moves the view that far in
		// the other direction.
		Game.Near(new Vector3(0.5f - 100 * 2 * 3 * Mathf.Sqrt(1f / 3) / 720, 3, 0.5f), view.position);

		// The fingers go from 40 to 440 pixels apart, an 11-fold spread, far past the limit, so
		// the height stops at minHeight and the scale stays at one.
		Game.Play("touch 0 300 200", "touch 1 340 200", "frames 1", "touch 0 100 200", "touch 1 540 200", "frames 1", "release 0", "release 1", "frames 1");
		Assert.Equal(Game.Find<FixZoom>().minHeight, view.position.y);
		Assert.Equal(Vector3.one, view.localScale);
		Vector3 pose = view.position;

		Game.Play("send EditorCamera Save", "frames 2");
		view.position = new Vector3(0.5f, 3, 0.5f);
		// The save recorded the view's pose, so loading the creation puts the moved view back
		// there.
		Game.Find<IFSHolder>().Load(Directory.GetFiles(Game.Dir, "*.ifs").Single());
		Assert.Equal(pose, view.position);
	}

	[Fact]
	public void ZoomingInNarrowsThePhotoBorders() {
		Game.Start("app");
		Game.Photo("A", 64, 64, Game.Project(Game.Map(0.5f, 0, 0, 0.5f, 0, 0)), true);
		Game.Frames(2);
		GalleryElement a = Game.Element("A");
		Renderer border = a.transform.GetChild(1).renderer;
		float height = Camera.main.transform.position.y, width = border.bounds.size.x - a.imageTarget.bounds.size.x;
		// The fingers go from 80 to 160 pixels apart, which halves the camera height and halves
		// the border's width beyond the image.
		Game.Play("touch 0 600 360", "touch 1 680 360", "frames 1", "touch 0 560 360", "touch 1 720 360", "frames 2");
		Assert.Equal(height / 2, Camera.main.transform.position.y, 2);
		Assert.Equal(width / 2, border.bounds.size.x - a.imageTarget.bounds.size.x, 3);
	}
}
