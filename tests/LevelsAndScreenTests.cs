/*
 * Drives the sample app through Game and Player events and checks level switching, the double
 * Escape rule for quitting, widgets that differ by platform, scaling by screen density, layout by
 * screen size, the limits on both cameras and the on-screen frame-rate label. Each test begins
 * with Game.Start or Game.OpenEditor, which reset the host and the scripts' statics, so no test
 * depends on another having run. Most tests play at least one frame before their first check, and
 * the expected values come from the scene's own settings at the host's default screen.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelsAndScreenTests {
	[Fact]
	public void TheFirstLevelLoadsAndTheOtherKeepsItsInactiveParts() {
		Game.Start("app");
		Game.Frames(1);
		Assert.Equal("GalleryCamera", Camera.main.name);
		Assert.Null(Game.Find<IFSHolder>());
		// This part is switched off by hand before the gallery is left, so coming back to the
		// gallery later shows whether its own active state was kept rather than reset.
		GameObject hidden = Player.Find("ViewTopLeft");
		hidden.SetActive(false);

		Game.Play("level 02_Editor", "frames 1");
		Assert.Equal("EditorCamera", Camera.main.name);
		Assert.True(Game.Logged("level unload"));
		// After leaving the gallery, its first child is expected to be inactive, which is how an
		// unloaded level is shown here.
		Assert.False(Player.Find("01_Gallery").transform.GetChild(0).gameObject.activeSelf);

		Game.Play("level 01_Gallery", "frames 1");
		Assert.Equal("GalleryCamera", Camera.main.name);
		Assert.False(hidden.activeSelf);
		Assert.False(Player.Find("02_Editor").transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void AnUnknownNameKeepsTheLevelAndABadNumberThrows() {
		Game.Start("app");
		Game.Frames(1);
		// An unknown name is expected to leave the gallery in place, while index 2 throws because
		// it is past the end of the level list, where index 1 is the editor.
		ApplicationManager.LoadLevel("03_Nowhere");
		Assert.Equal("GalleryCamera", Camera.main.name);
		Assert.Throws<IndexOutOfRangeException>(() => ApplicationManager.LoadLevel(2));
		ApplicationManager.LoadLevel(1);
		Assert.Equal("EditorCamera", Camera.main.name);

		// Levels are found by name also where none loads on start.
		ApplicationManager manager = Game.Find<ApplicationManager>();
		// With start-up loading off and the list emptied, a lookup by name is still expected to
		// find the gallery.
		manager.loadFirstLevelOnStart = false;
		manager.levels.Clear();
		ApplicationManager.LoadLevel("01_Gallery");
		Assert.Equal("GalleryCamera", Camera.main.name);
	}

	[Fact]
	public void TwoEscapesWithinWaitTimeQuitAndOneDoesNot() {
		Game.Start("app");
		// A single Escape after two frames does not quit on its own.
		Game.Play("frames 2", "key Escape", "frames 1");
		Assert.False(EngineHost.QuitCalled);
		// Forty frames later the first press has expired, so this Escape starts a new wait rather
		// than completing the old one.
		Game.Play("frames 40", "key Escape", "frames 1");
		Assert.False(EngineHost.QuitCalled);
		// A second press one frame later falls inside the wait and quits, so the wait is longer
		// than one frame and shorter than forty.
		Game.Play("key Escape", "frames 1");
		Assert.True(EngineHost.QuitCalled);
	}

	[Fact]
	public void WindowsStoreAppsAreNotClosed() {
		// On this player the same two quick presses log a notice instead of quitting.
		Game.Start("app", platform: RuntimePlatform.MetroPlayerX86);
		Game.Play("frames 2", "key Escape", "frames 1", "key Escape", "frames 1");
		Assert.False(EngineHost.QuitCalled);
		Assert.True(Game.Logged("Closing not supported on Windows Store Apps."));
	}

	[Fact]
	public void EscapeClosesTheTestScenes() {
		// The packer test scene quits on one Escape, with no second press needed.
		Game.Start("packer");
		Game.Play("frames 1", "key Escape", "frames 1");
		Assert.True(EngineHost.QuitCalled);
	}

	[Fact]
	public void APortraitScreenWidensTheViewAndTurnsTheCamera() {
		Game.Start("app");
		Game.Frames(1);
		Camera c = Camera.main;
		Assert.Equal(60f, c.fieldOfView);
		Game.Play("screen 720 1280 Portrait", "frames 1");
		// 720 / 1280 = 0.5625, so the field of view widens to 60 / 0.5625, about 106.667, and the
		// camera's up turns to -x; back in landscape it returns to 60 with up along +z.
		Assert.Equal(60f / (720f / 1280f), c.fieldOfView, 3);
		Assert.True((c.transform.rotation * Vector3.up - new Vector3(-1, 0, 0)).magnitude < 1e-4f);
		Game.Play("screen 1280 720 LandscapeLeft", "frames 1");
		Assert.Equal(60f, c.fieldOfView);
		Assert.True((c.transform.rotation * Vector3.up - Vector3.forward).magnitude < 1e-4f);
	}

	[Fact]
	public void WidgetsTakeTheirPlatformsTextsAndOthersKeepTheirOwn() {
		Game.Start("app");
		Game.Frames(1);
		Assert.Equal("Press back twice to quit", Player.Find("QuitHint").GetComponent<UILabel>().text);
		Assert.Equal("Fractal Gallery", Player.Find("Title").GetComponent<UILabel>().text);
		Assert.Equal("button_android", Player.Find("Sidebar").GetComponent<UISprite>().spriteName);
		// Player.Find throws ArgumentException when no object has the name, which is how the
		// notice's absence on Android is checked.
		Assert.Throws<ArgumentException>(() => Player.Find("StoreNotice"));

		Game.Start("app", platform: RuntimePlatform.MetroPlayerX86);
		Game.Frames(1);
		Assert.Equal("Close the app from the system bar", Player.Find("QuitHint").GetComponent<UILabel>().text);
		Assert.Equal("button", Player.Find("Sidebar").GetComponent<UISprite>().spriteName);
		Assert.True(Player.Find("StoreNotice").activeSelf);
	}

	[Fact]
	public void TheInterfaceScalesByDensity() {
		// At 300 dpi the root switches to a fixed height of 360, takes the HD atlas, and doubles
		// both the title scale and the border scale.
		Game.Start("app", dpi: 300);
		Game.Frames(1);
		UIRoot root = Game.Find<UIRoot>();
		Assert.Equal(UIRoot.Scaling.FixedSize, root.scalingStyle);
		Assert.Equal(360, root.manualHeight);
		Assert.Equal("AtlasHD", Player.Find("ReferenceAtlas").GetComponent<UIAtlas>().replacement.name);
		Assert.Equal(new Vector3(2, 2, 2), Player.Find("Title").transform.localScale);
		Assert.Equal(2f, BorderScale.globalScale);

		// Beyond the densest setting, the densest is taken.
		Game.Start("app", dpi: 700);
		Game.Frames(1);
		Assert.Equal(240, Game.Find<UIRoot>().manualHeight);
	}

	[Fact]
	public void PanelsAndWidgetsFillTheScreenHeight() {
		Game.Start("app");
		// On an 800 pixel high screen the panel clip sits at y -400, half the height, with a
		// height of 760, 40 less than the screen, while the sidebar takes all 800.
		Game.Play("screen 1280 800", "frames 1");
		Vector4 clip = Player.Find("Panel").GetComponent<UIPanel>().clipRange;
		Assert.Equal(-400f, clip.y);
		Assert.Equal(760f, clip.w);
		Assert.Equal(800, Player.Find("Sidebar").GetComponent<UISprite>().height);
	}

	[Fact]
	public void TheCamerasStayInTheirBounds() {
		Game.OpenEditor();
		Transform editor = Camera.main.transform;
		editor.position = new Vector3(2, 50, 3);
		Game.Frames(1);
		// From (2, 50, 3) the editor camera is put back over the centre at (0.5, 40, 0.5), its
		// height capped at 40; from height 0.5 it is raised to 1.
		Assert.Equal(new Vector3(0.5f, 40, 0.5f), editor.position);
		editor.position = new Vector3(2, 0.5f, 3);
		Game.Frames(1);
		Assert.Equal(new Vector3(0.5f, 1, 0.5f), editor.position);
		editor.rotation = Quaternion.Euler(80, 30, 0);
		Game.Frames(1);
		Assert.Equal(0f, editor.eulerAngles.y, 3);
		// A rotation of (80, 30, 0) keeps its 80 degree tilt but loses the 30 degree turn.
		Assert.Equal(80f, editor.eulerAngles.x, 3);

		ModifyProjection modify = Game.Find<ModifyProjection>();
		Matrix4x4 before = Camera.main.projectionMatrix;
		modify.zoom = 2;
		modify.moveX = 0.5f;
		Game.Frames(1);
		Assert.Equal(before.m00 / 2, Camera.main.projectionMatrix.m00, 5);
		// A zoom of 2 halves m00, and moveX 0.5 adds 0.25 to m02, half of the move.
		Assert.Equal(before.m02 + 0.25f, Camera.main.projectionMatrix.m02, 5);

		Game.Play("level 01_Gallery", "frames 1");
		Camera gallery = Camera.main;
		gallery.transform.position = new Vector3(-60, 100, -7);
		Game.Frames(1);
		// With the gallery camera at height 100, near is expected to be 50 and far 150.
		Assert.Equal(50f, gallery.near, 3);
		Assert.Equal(150f, gallery.far, 3);
		gallery.transform.position = new Vector3(-60, 0.1f, -7);
		Game.Frames(1);
		// At height 0.1 the camera is lifted to 0.3, and near becomes 0.03.
		Assert.Equal(0.3f, gallery.transform.position.y, 5);
		Assert.Equal(0.03f, gallery.near, 5);
		// Above a raised ground, the camera stays over it.
		gallery.GetComponent<ChangeNearAndFarDistance>().target.position = new Vector3(0, 5, 0);
		gallery.transform.position = new Vector3(-60, 5.1f, -7);
		Game.Frames(1);
		// Over ground raised to 5, the camera at 5.1 is lifted to 5.3, the same 0.3 above it as
		// over ground at 0.
		Assert.Equal(5.3f, gallery.transform.position.y, 4);
		Assert.Equal(50.3f, gallery.far, 4);
	}

	[Fact]
	public void TheFrameRateAndTheMarkersAreShown() {
		Game.OpenEditor();
		Game.Frames(40);
		UILabel fps = Player.Find("FPS").GetComponent<UILabel>();
		// After 40 frames the label shows 30 fps, no update and blur on; adding a map turns it to
		// Updated True and Blur False.
		Assert.Equal("FPS:30.0\nUpdated: False\nBlur: True", fps.text);
		Game.Play("send EditorCamera AddTransformation 0.3 0 0 0.3 0.7 0.7", "frames 2");
		Assert.Equal("FPS:30.0\nUpdated: True\nBlur: False", fps.text);

		Game.Play("touch 3 640 180", "frames 1");
		Transform markers = Player.Find("MultitouchManager").transform;
		// Finger 3 at pixel (640, 180) puts marker 3 at (0.5, 0.25, 0), that is 640 / 1280 and 180
		// / 720, while the unused marker 0 stays at (-10, -10, 0).
		Assert.Equal(new Vector3(0.5f, 0.25f, 0), markers.GetChild(3).position);
		Assert.Equal(new Vector3(-10, -10, 0), markers.GetChild(0).position);
	}
}
