/*
 * Creates the three test scenes in code: "app" with the gallery and the editor, "geometry", and
 * "packer". Build brackets the work between EngineHost.BeginScene and EndScene. Make, MakeQuad and
 * MakeCamera set up the transforms, and App first builds prefabs that EngineHost.MakeAsset takes
 * out of the scene, then wires them into the interface, the touch handling and both levels.
 * Objects are connected through the inspector fields their scripts read, so the order in App
 * follows what each field needs to exist.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds in code the scenes the engine would load: the objects, their components and the inspector
/// values the scripts read. Prefabs are built too and taken out of the scene, so they run only once
/// instantiated.
/// </summary>
public static class Scenes {
	public static void Build(string scene) {
		EngineHost.BeginScene();
		// An unknown name throws between BeginScene and EndScene, so EndScene is not reached.
		switch (scene) {
		case "app": App(); break;
		case "geometry": Geometry(); break;
		case "packer": Packer(); break;
		default: throw new System.ArgumentException("no scene " + scene + ": app, geometry or packer");
		}
		EngineHost.EndScene();
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// The position is set after parenting, so it is relative to the parent; rotation and scale
		// are reset to identity and one.
		go.transform.localPosition = localPosition;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	static Camera MakeCamera(string name, Transform parent, Vector3 position) {
		GameObject go = Make(name, parent, position);
		// The MainCamera tag is what Camera.main looks for. In App both level cameras carry it,
		// and the editor's camera is deactivated at the end of App.
		go.tag = "MainCamera";
		// Turning 90 degrees about x sends the camera's forward from +z to -y, so it looks down
		// onto the x/z plane.
		go.transform.rotation = Quaternion.Euler(90, 0, 0);
		return go.AddComponent<Camera>();
	}

	/// <summary>
	/// A unit quad in the x/y plane, turned to lie flat by its object.
	/// </summary>
	static MeshRenderer MakeQuad(string name, Transform parent, Material material) {
		GameObject go = Make(name, parent, Vector3.zero);
		// The same turn lays the x/y quad flat in the x/z plane, facing the cameras above.
		go.transform.localRotation = Quaternion.Euler(90, 0, 0);
		Mesh m = new Mesh();
		m.name = "Quad";
		m.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };
		m.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		// Two triangles share the diagonal from vertex 0 to vertex 2, and each vertex's UV matches
		// its corner.
		m.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
		go.AddComponent<MeshFilter>().sharedMesh = m;
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = material;
		return r;
	}

	/// <summary>
	/// Vertices 0-3 are the photo's corners; BorderScale sets 4-7 outward from 2, 0, 1 and 3, along
	/// their UVs.
	/// </summary>
	static Mesh BorderMesh() {
		Mesh m = new Mesh();
		m.name = "Border";
		Vector3 bl = new Vector3(-0.5f, -0.5f, 0), br = new Vector3(0.5f, -0.5f, 0), tl = new Vector3(-0.5f, 0.5f, 0), tr = new Vector3(0.5f, 0.5f, 0);
		// Vertices 4 to 7 start on the positions of 2, 0, 1 and 3, so until BorderScale moves them
		// the border is a ring of zero width.
		m.vertices = new Vector3[] { bl, br, tl, tr, tl, bl, br, tr };
		m.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1),
			new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1) };
		// Eight triangles, two per side, join each inner edge to its outer copy; for example,
		// 0,5,1 and 1,5,6 fill the bottom strip between corners 0-1 and outer 5-6.
		m.triangles = new int[] { 0, 5, 1, 1, 5, 6, 1, 6, 3, 3, 6, 7, 3, 7, 2, 2, 7, 4, 2, 4, 0, 0, 4, 5 };
		return m;
	}

	static Transformation Map(float a, float b, float c, float d, float e, float f) {
		Transformation t = new Transformation();
		t.a = a; t.b = b; t.c = c; t.d = d; t.e = e; t.f = f;
		return t;
	}

	static void App() {
		// Prefabs.
		GameObject element = Make("GalleryElement", null, Vector3.zero);
		GalleryElement galleryElement = element.AddComponent<GalleryElement>();
		// The photo and the border each get their own Material object.
		galleryElement.imageTarget = MakeQuad("Image", element.transform, new Material("Photo"));
		MeshRenderer border = MakeQuad("Border", element.transform, new Material("Border"));
		// The quad mesh MakeQuad gave the border is replaced by the ring mesh.
		border.GetComponent<MeshFilter>().sharedMesh = BorderMesh();
		BorderScale borderScale = border.gameObject.AddComponent<BorderScale>();
		borderScale.useSharedMesh = false;
		element.AddComponent<Selectable>().borderScale = borderScale;
		element.AddComponent<SolveableObject>().doRayCast = true;
		// The thin 1 x 0.05 x 1 box covers the flat unit quad. The scale on the next line makes
		// both 4 x 4 in the world.
		element.AddComponent<BoxCollider>().size = new Vector3(1, 0.05f, 1);
		element.transform.localScale = new Vector3(4, 1, 4);
		// From here on the element only runs when instantiated, for example through
		// loader.defaultImage.
		EngineHost.MakeAsset(element);

		GameObject group = Make("Group", null, Vector3.zero);
		group.AddComponent<GroupParent>();
		SolveableObject groupSolveable = group.AddComponent<SolveableObject>();
		groupSolveable.doRayCast = true;
		// The group and the view movers get sortOrder 1 and -1, while the elements keep their
		// default.
		groupSolveable.sortOrder = 1;
		EngineHost.MakeAsset(group);

		GameObject marker = MakeQuad("FingerMarker", null, new Material("Marker")).gameObject;
		EngineHost.MakeAsset(marker);

		GameObject item = Make("ListItem", null, Vector3.zero);
		item.AddComponent<AbstractsListElement>().thumbnailRenderer = MakeQuad("Thumbnail", item.transform, new Material("Thumbnail"));
		EngineHost.MakeAsset(item);

		GameObject font = Make("Font01", null, Vector3.zero);
		BitmapFont bitmapFont = font.AddComponent<BitmapFont>();
		bitmapFont.PageAtlas = new Texture2D(256, 128);
		bitmapFont.PageAtlas.name = "Font01_page";
		for (int i = 0; i < 26; i++) {
			BitmapChar ch = new BitmapChar();
			// Characters A to Z sit in 32-pixel cells, eight to a row: 'J' (i = 9) is at 32,32 and
			// 'Z' (i = 25) is at 32,96, inside the 256 x 128 page.
			ch.Id = 'A' + i;
			ch.Rect = new Rect(i % 8 * 32, i / 8 * 32, 32, 32);
			bitmapFont.Chars.Add(ch);
		}
		EngineHost.MakeAsset(font);
		// The list item with resourceName "Font01" in the editor names this font.
		EngineHost.RegisterResource("abstracts/Font01", font);

		// The interface.
		GameObject ui = Make("UI Root", null, Vector3.zero);
		UIRoot uiRoot = ui.AddComponent<UIRoot>();
		UIAtlas reference = Make("ReferenceAtlas", ui.transform, Vector3.zero).AddComponent<UIAtlas>();
		UIAtlas sd = Make("AtlasSD", ui.transform, Vector3.zero).AddComponent<UIAtlas>();
		UIAtlas hd = Make("AtlasHD", ui.transform, Vector3.zero).AddComponent<UIAtlas>();
		DeviceDependantScaling scaling = ui.AddComponent<DeviceDependantScaling>();
		scaling.uiRoot = uiRoot;
		scaling.referenceAtlas = reference;
		// SD is used from density 160 at scale 1; HD is used from 320 at scale 2 and from 640 at
		// scale 3.
		scaling.settings = new DeviceDependantScaling.Setting[] { Setting(sd, 1, 160), Setting(hd, 2, 320), Setting(hd, 3, 640) };
		SimplePlatformization platformization = ui.AddComponent<SimplePlatformization>();
		// quit_hint has values for two platforms, while menu_button has one only for Android.
		platformization.entries = new SimplePlatformization.Entry[] {
			Entry(RuntimePlatform.Android, "quit_hint", "Press back twice to quit"),
			Entry(RuntimePlatform.MetroPlayerX86, "quit_hint", "Close the app from the system bar"),
			Entry(RuntimePlatform.Android, "menu_button", "button_android") };
		GameObject panel = Make("Panel", ui.transform, Vector3.zero);
		panel.AddComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
		SYNOLIN_UIFill panelFill = panel.AddComponent<SYNOLIN_UIFill>();
		panelFill.padding.top = 20;
		panelFill.padding.bottom = 20;
		GameObject sidebar = Make("Sidebar", ui.transform, Vector3.zero);
		sidebar.AddComponent<UISprite>().spriteName = "button";
		sidebar.AddComponent<UIPlatformize>().key = "menu_button";
		sidebar.AddComponent<SYNOLIN_UIFill>();
		// This label's text is the entry key itself; the Sidebar sets the key field instead.
		Label("QuitHint", ui.transform, "quit_hint").gameObject.AddComponent<UIPlatformize>();
		GameObject title = Label("Title", ui.transform, "Fractal Gallery").gameObject;
		title.AddComponent<UIPlatformize>();
		title.AddComponent<RescaleToScreenSize>();
		ShowOnPlatform storeOnly = Label("StoreNotice", ui.transform, "Closing is left to the system").gameObject.AddComponent<ShowOnPlatform>();
		storeOnly.platform = RuntimePlatform.MetroPlayerX86;
		storeOnly.setActiveTo = true;
		storeOnly.doOppositeOtherwise = true;

		GameObject touch = Make("MultitouchManager", null, Vector3.zero);
		// Both fields point at prefabs, which are out of the scene, not at scene objects.
		touch.AddComponent<MultitouchManager>().groupParent = group;
		touch.AddComponent<TouchDebug>().fingerDebugPrefab = marker.transform;

		// The gallery: new photos are packed from z = 8 down a strip whose centre z the loader's
		// mirror, -1989.7 - z, keeps in place.
		GameObject gallery = Make("01_Gallery", null, Vector3.zero);
		gallery.AddComponent<Level>();
		// The camera sits over x = -60, the strip's centre. Its z of -7 is midway between the view
		// corners at 8 and -22.
		Camera galleryCamera = MakeCamera("GalleryCamera", gallery.transform, new Vector3(-60, 30, -7));
		galleryCamera.gameObject.AddComponent<DetectDeviceRotation>();
		galleryCamera.gameObject.AddComponent<ChangeNearAndFarDistance>().target = gallery.transform;
		galleryCamera.gameObject.AddComponent<ExitOnDblEscape>();
		// Centre -994.85 with length 2005.7 spans z from -1997.7 to 8, and the mirror -1989.7 - z
		// maps the centre onto itself.
		GameObject area = Make("NewElementsArea", gallery.transform, new Vector3(-60, 0, -994.85f));
		area.AddComponent<AreaHelper>().size = new Vector3(40, 1, 2005.7f);
		GameObject loaderObject = Make("GalleryLoader", gallery.transform, Vector3.zero);
		GalleryLoader loader = loaderObject.AddComponent<GalleryLoader>();
		loader.defaultImage = galleryElement;
		loader.newElementsArea = area.GetComponent<AreaHelper>();
		// The two corners span x from -80 to -40, the same 40 units as the area's width around
		// -60.
		loader.visibleElements = new Transform[] { Make("ViewTopLeft", gallery.transform, new Vector3(-80, 0, 8)).transform,
			Make("ViewBottomRight", gallery.transform, new Vector3(-40, 0, -22)).transform };
		loaderObject.AddComponent<RenderFromCommandLine>();
		loaderObject.AddComponent<DynamicBorderScale>().factor = 100;
		ViewMover(gallery.transform, galleryCamera);

		// The editor, saved unloaded: its children stay inactive until the level is opened.
		GameObject editor = Make("02_Editor", null, Vector3.zero);
		editor.AddComponent<Level>();
		Camera editorCamera = MakeCamera("EditorCamera", editor.transform, new Vector3(0.5f, 3, 0.5f));
		IFSHolder holder = editorCamera.gameObject.AddComponent<IFSHolder>();
		holder._lineMaterial = new Material("Lines");
		holder.faceMaterial = new Material("Face");
		holder.fontMaterial = new Material("Font");
		List<TransformationHolder> holders = new List<TransformationHolder>();
		// The three maps halve x and y, and their offsets are (0,0), (0.5,0) and (0.25,0.5).
		foreach (Transformation t in new Transformation[] { Map(0.5f, 0, 0, 0.5f, 0, 0), Map(0.5f, 0, 0, 0.5f, 0.5f, 0), Map(0.5f, 0, 0, 0.5f, 0.25f, 0.5f) }) {
			TransformationHolder h = TransformationHolder.CreateFromTransformation(t);
			// The root of each holder's hierarchy is moved under the editor so that the
			// deactivation below reaches it.
			h.transform.root.parent = editor.transform;
			holders.Add(h);
		}
		holder.transformations = holders.ToArray();
		editorCamera.gameObject.AddComponent<Antialias>();
		editorCamera.gameObject.AddComponent<FixZoom>();
		editorCamera.gameObject.AddComponent<FixYRotation>();
		editorCamera.gameObject.AddComponent<ModifyProjection>();
		editorCamera.gameObject.AddComponent<ExitOnDblEscape>();
		Make("FontProvider", editor.transform, Vector3.zero).AddComponent<FontUVProvider>()._font = bitmapFont;
		GameObject grid = Make("Grid", editor.transform, Vector3.zero);
		UIGrid uiGrid = grid.AddComponent<UIGrid>();
		uiGrid.cellWidth = 100;
		ScrollListManager list = Make("ScrollList", editor.transform, Vector3.zero).AddComponent<ScrollListManager>();
		list.uiGrid = uiGrid;
		list.itemPrefab = item.GetComponent<AbstractsListElement>();
		// Resources.Load returns null for a missing resource, which leaves that item without a
		// thumbnail.
		list.listElements = new List<ListElementData> { Item("thumbnails/R#0001", ""), Item("thumbnails/Font01", "Font01") };
		GameObject options = Make("Options", editor.transform, Vector3.zero);
		options.AddComponent<OptionsMenu>();
		options.AddComponent<SolverSettings>();
		UILabel fps = Label("FPS", editor.transform, "");
		fps.gameObject.AddComponent<MeasureFrameRate>().label = fps;
		ViewMover(editor.transform, editorCamera);
		// This runs after every child is added, the view mover included. Only the direct children
		// are deactivated; the editor object itself stays active.
		for (int i = 0; i < editor.transform.childCount; i++) editor.transform.GetChild(i).gameObject.SetActive(false);

		// The ApplicationManager is made last, once both levels exist.
		Make("ApplicationManager", null, Vector3.zero).AddComponent<ApplicationManager>();
	}

	/// <summary>
	/// Takes the touches that nothing else takes, anywhere on the level's plane, and moves the level's
	/// camera the other way, so the world follows the fingers.
	/// </summary>
	static void ViewMover(Transform level, Camera camera) {
		SolveableObject mover = Make("ViewMover", level, Vector3.zero).AddComponent<SolveableObject>();
		mover.isInfinite = true;
		mover.isReversed = true;
		mover.reverseTransform = camera.transform;
		// The view movers are unbounded and turned around onto the camera, and the lowest
		// sortOrder marks them as the fallback.
		mover.sortOrder = -1;
	}

	static DeviceDependantScaling.Setting Setting(UIAtlas atlas, float referenceScale, int fromDensity) {
		DeviceDependantScaling.Setting s = new DeviceDependantScaling.Setting();
		s.useAtlas = atlas;
		s.referenceScale = referenceScale;
		s.fromDensity = fromDensity;
		return s;
	}

	static SimplePlatformization.Entry Entry(RuntimePlatform platform, string key, string value) {
		SimplePlatformization.Entry e = new SimplePlatformization.Entry();
		e.platform = platform;
		e.key = key;
		e.value = value;
		return e;
	}

	static ListElementData Item(string thumbnail, string resourceName) {
		ListElementData data = new ListElementData();
		data.thumbnail = (Texture2D)Resources.Load(thumbnail);
		data.resourceName = resourceName;
		return data;
	}

	static UILabel Label(string name, Transform parent, string text) {
		UILabel label = Make(name, parent, Vector3.zero).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A marker that follows the mouse over a polygon of five objects tagged GameController.
	/// </summary>
	static void Geometry() {
		MakeCamera("Camera", null, new Vector3(0, 20, 0));
		Vector3[] corners = { new Vector3(-5, 0, -5), new Vector3(5, 0, -5), new Vector3(5, 0, 5), new Vector3(0, 0, 8), new Vector3(-5, 0, 5) };
		// The five corners are told apart only by name and tag, and they form a pentagon with its
		// peak at z = 8.
		for (int i = 0; i < corners.Length; i++) Make("Corner" + i, null, corners[i]).tag = "GameController";
		MeshRenderer tester = MakeQuad("Tester", null, new Material("Marker"));
		Make("GeometryTest", null, Vector3.zero).AddComponent<GeometryTest>().tester = tester.transform;
	}

	/// <summary>
	/// A floor of 20 x 20 to pack boxes on, and a placer that P moves to free room.
	/// </summary>
	static void Packer() {
		MakeCamera("Camera", null, new Vector3(0, 30, 0));
		GameObject floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
		floor.name = "Floor";
		// The floor spans x and z from -10 to 10 and is 0.1 high.
		floor.transform.localScale = new Vector3(20, 0.1f, 20);
		GameObject placer = GameObject.CreatePrimitive(PrimitiveType.Cube);
		placer.name = "Placer";
		placer.transform.localScale = new Vector3(2, 1, 2);
		// At x = -15 the placer starts off the floor.
		placer.transform.position = new Vector3(-15, 0, 0);
		GameObject test = Make("PackerTest", null, Vector3.zero);
		PackerTest packerTest = test.AddComponent<PackerTest>();
		packerTest.splitter = floor.transform;
		packerTest.placer = placer.transform;
		test.AddComponent<CloseApplication>();
	}
}
