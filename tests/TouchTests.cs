using UnityEngine;
using Xunit;

public class TouchTests {
	/// <summary>
	/// Three square photos: A and B half a unit apart, C far off.
	/// </summary>
	static void ThreePhotos() {
		Game.Start("app");
		IFSProject project = Game.Project(Game.Map(0.5f, 0, 0, 0.5f, 0, 0));
		foreach (string name in new string[] { "A", "B", "C" }) Game.Photo(name, 64, 64, project, true);
		Game.Frames(2);
		Game.Element("A").transform.position = new Vector3(-75, 0.1f, 0);
		Game.Element("B").transform.position = new Vector3(-70.5f, 0.2f, 0);
		Game.Element("C").transform.position = new Vector3(-50, 0.3f, -10);
	}

	[Fact]
	public void ThePressedPhotoGoesOnTopAndItsBorderLightsUp() {
		ThreePhotos();
		Mesh border = Game.Element("A").transform.GetChild(1).GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(BorderScale.BLACK, border.colors[0]);
		Game.Touch(0, Game.Pixel(Game.Element("A").transform.position));
		Game.Frames(2);
		Assert.Equal(BorderScale.BLUE, border.colors[0]);
		Assert.True(Game.Element("A").transform.position.y > Game.Element("B").transform.position.y);
		Assert.True(Game.Element("A").transform.position.y > Game.Element("C").transform.position.y);
		EngineHost.ReleaseTouch(0);
		Game.Frames(1);
		Assert.Equal(BorderScale.BLACK, border.colors[0]);
	}

	[Fact]
	public void ADragMovesAPhotoAndATwoFingerSpreadDoublesIt() {
		ThreePhotos();
		Transform c = Game.Element("C").transform;
		Vector2 at = Game.Pixel(c.position), moved = Game.Pixel(c.position + new Vector3(3, 0, 1));
		Game.Touch(0, at);
		Game.Frames(1);
		Game.Touch(0, moved);
		Game.Frames(1);
		EngineHost.ReleaseTouch(0);
		Game.Frames(1);
		Game.Near(new Vector3(-47, 0, -9), Vector3.Scale(c.position, new Vector3(1, 0, 1)), 0.05f);

		at = Game.Pixel(c.position);
		Game.Touch(0, at - new Vector2(10, 0));
		Game.Touch(1, at + new Vector2(10, 0));
		Game.Frames(1);
		Game.Touch(0, at - new Vector2(20, 0));
		Game.Touch(1, at + new Vector2(20, 0));
		Game.Frames(1);
		Assert.Equal(8f, c.localScale.x, 1);
		Assert.Equal(8f, c.localScale.z, 1);
	}

	[Fact]
	public void ALongPressGroupsNearPhotosThatMoveAsOneUntilReleased() {
		ThreePhotos();
		Transform a = Game.Element("A").transform, b = Game.Element("B").transform, c = Game.Element("C").transform;
		Vector3 b0 = b.position, c0 = c.position;
		Vector2 at = Game.Pixel(a.position);
		Game.Touch(0, at);
		Game.Frames(40);
		Assert.NotNull(a.parent.GetComponent<GroupParent>());
		Assert.Same(a.parent, b.parent);
		Assert.Null(c.parent.GetComponent<GroupParent>());

		Game.Touch(0, at + new Vector2(0, -60));
		Game.Frames(2);
		Assert.True(b.position.z < b0.z - 1);
		Assert.Equal(b0.x, b.position.x, 1);
		Assert.Equal(c0.x, c.position.x);
		Assert.Equal(c0.z, c.position.z);

		EngineHost.ReleaseTouch(0);
		Game.Frames(1);
		Assert.Equal("01_Gallery", a.parent.name);
		Assert.Equal("01_Gallery", b.parent.name);
		Assert.DoesNotContain(EngineHost.SceneObjects, o => o.name == "Group(Clone)");
	}
}
