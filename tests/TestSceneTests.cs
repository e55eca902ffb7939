/*
 * Runs the two test scenes, geometry and packer. In the geometry scene the marker follows the
 * mouse and is red inside the polygon and green outside it, with Game.Pixel turning the world
 * point (3, 0, 7) into the pixel to move to. In the packer scene, after 760 frames each of the
 * fifty boxes is either placed on the floor or logged as deleted, placed ones keep a gap between
 * them, and P sends the Placer to a free spot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TestSceneTests {
	[Fact]
	public void TheMarkerFollowsTheMouseAndIsRedInsideThePolygon() {
		Game.Start("geometry");
		// Pixel (640, 360) is the middle of the 1280 x 720 screen, which lands the marker on the
		// origin.
		Game.Play("mouse 640 360", "frames 1");
		Renderer tester = Player.Find("Tester").renderer;
		Game.Near(Vector3.zero, tester.transform.position);
		Assert.Equal(Color.red, tester.sharedMaterial.color);
		Vector2 outside = Game.Pixel(new Vector3(3, 0, 7));
		EngineHost.SetMouse(outside.x, outside.y);
		Game.Frames(1);
		Game.Near(new Vector3(3, 0, 7), tester.transform.position, 0.01f);
		Assert.Equal(Color.green, tester.sharedMaterial.color);
	}

	[Fact]
	public void FiftyBoxesArePackedApartAndPFindsThePlacerRoom() {
		Game.Start("packer");
		Game.Frames(760);
		Bounds floor = Player.Find("Floor").renderer.bounds;
		// Cubes still at x -10 are left out as not placed.
		Renderer[] boxes = EngineHost.SceneObjects.Where(o => o.name.StartsWith("cube") && o.transform.position.x != -10).Select(o => o.renderer).ToArray();
		Assert.Equal(50, boxes.Length + EngineHost.Log.Count(l => l == "No room: Deleting."));
		Assert.True(boxes.Length > 30);
		foreach (Renderer a in boxes) {
			Assert.True(a.bounds.min.x >= floor.min.x && a.bounds.max.x <= floor.max.x && a.bounds.min.z >= floor.min.z && a.bounds.max.z <= floor.max.z);
			foreach (Renderer b in boxes)
				if (a != b) {
					Bounds grown = a.bounds;
					// Expand grows the size by 0.2 in all, 0.1 on each side, so no two placed
					// boxes may come within 0.1 of each other.
					grown.Expand(0.2f);
					Assert.False(grown.Intersects(b.bounds), a.name + " overlaps " + b.name);
				}
		}

		Transform placer = Player.Find("Placer").transform;
		Game.Play("key P", "frames 1");
		// After P the placer is expected to have left x -15, inside the floor and clear of every
		// box.
		Assert.NotEqual(-15f, placer.position.x);
		Bounds placed = placer.renderer.bounds;
		Assert.True(placed.min.x >= floor.min.x && placed.max.x <= floor.max.x && placed.min.z >= floor.min.z && placed.max.z <= floor.max.z);
		Assert.DoesNotContain(boxes, b => b.bounds.Intersects(placed));
	}
}
