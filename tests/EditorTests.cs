/*
 * Drives the fractal editor through the Game helpers and checks the mesh the IFS builds. Each map
 * sends the unit square of the x-z plane to a quad, with x' = a·x + b·z + e and z' = c·x + d·z +
 * f. A full mesh holds four vertices for each quad that Quads counts. Some tests build an IFS
 * directly and read its mesh without a scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests {
	/// <summary>
	/// Sums maps^1 through maps^(levels+1), because n is multiplied before it is added. For
	/// example, Quads(3, 6) = 3 + 9 + ... + 2187 = 3279, and Quads(1, 0) = 1.
	/// </summary>
	static int Quads(int maps, int levels) {
		int sum = 0, n = 1;
		for (int i = 0; i <= levels; i++) sum += n *= maps;
		return sum;
	}

	/// <summary>
	/// Three starting maps give six levels. After one map is removed and two frames pass, the
	/// holder allows nine levels, which gives 4 × 2046 vertices.
	/// </summary>
	[Fact]
	public void TheFractalIsBuiltDeeperWithFewerMaps() {
		Game.OpenEditor();
		IFSHolder holder = Game.Find<IFSHolder>();
		Assert.Equal(6, holder.maxLevels);
		Assert.Equal(4 * Quads(3, 6), Game.FractalVertices());

		holder.RemoveTransformation(holder.transformations[0]);
		Game.Frames(2);
		Assert.Equal(9, holder.maxLevels);
		Assert.Equal(4 * Quads(2, 9), Game.FractalVertices());
	}

	/// <summary>
	/// The map halves both axes and shifts x by 0.5, so corners (0,0), (0,1), (1,1), (1,0) land at
	/// x 0.5 to 1 and z 0 to 0.5. The result is one quad made of two triangles.
	/// </summary>
	[Fact]
	public void AQuadTakesTheMapsImageOfTheUnitSquare() {
		IFS ifs = new IFS();
		ifs.transformations.Add(Game.Map(0.5f, 0, 0, 0.5f, 0.5f, 0));
		ifs.maxLevels = 0;
		ifs.CreateMesh(false);
		Assert.Equal(new Vector3[] { new Vector3(0.5f, 0, 0), new Vector3(0.5f, 0, 0.5f), new Vector3(1, 0, 0.5f), new Vector3(1, 0, 0) }, ifs.mesh.vertices.ToArray());
		Assert.Equal(new int[] { 0, 1, 2, 0, 2, 3 }, ifs.mesh.triangles);
		ifs.ClearMesh();
	}

	/// <summary>
	/// At level 0 both quads lie 6000 units away and are left out. At level 1 the two mixed
	/// compositions cancel back to the origin, so two quads, or eight vertices, remain.
	/// </summary>
	[Fact]
	public void QuadsOutOfBoundsAreLeftOutButTheirChildrenAreNot() {
		IFS ifs = new IFS();
		ifs.transformations.Add(Game.Map(1, 0, 0, 1, 6000, 0));
		ifs.transformations.Add(Game.Map(1, 0, 0, 1, -6000, 0));
		ifs.maxLevels = 1;
		ifs.CreateMesh(false);
		Assert.Equal(8, ifs.mesh.vertices.Count);
		ifs.ClearMesh();
	}

	/// <summary>
	/// Three controls give 24 outline points. Hiding the controls clears both the lines and the
	/// Control-tagged objects.
	/// </summary>
	[Fact]
	public void TheOutlinesAreDrawnAndToggleControlsHidesThem() {
		Game.OpenEditor();
		Assert.Equal(24, EngineHost.Lines.Count);
		Assert.Equal(new Vector3(0.5f, 0, 0.5f), EngineHost.Lines[4]);
		Game.Play("send EditorCamera ToggleControls false", "frames 1");
		Assert.Empty(EngineHost.Lines);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Control"));
		Game.Play("send EditorCamera ToggleControls true", "frames 1");
		Assert.Equal(24, EngineHost.Lines.Count);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Control").Length);
	}

	/// <summary>
	/// The added map is 0.3 wide at (0.7, 0.7), so its quad is centred at (0.85, 0.85), and two
	/// press-and-release cycles there remove it. After that, three removal requests on three maps
	/// leave one.
	/// </summary>
	[Fact]
	public void AMapIsAddedAndADoubleTapRemovesOneButNeverTheLast() {
		Game.OpenEditor();
		IFSHolder holder = Game.Find<IFSHolder>();
		Game.Play("send EditorCamera AddTransformation 0.3 0 0 0.3 0.7 0.7", "frames 1");
		Assert.Equal(4, holder.Ifs.transformations.Count);
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Control").Length);
		Assert.Equal(4 * Quads(4, 5), Game.FractalVertices());

		Vector2 added = Game.Pixel(new Vector3(0.85f, 0, 0.85f));
		for (int tap = 0; tap < 2; tap++) {
			Game.Touch(0, added);
			Game.Frames(1);
			EngineHost.ReleaseTouch(0);
			Game.Frames(1);
		}
		Assert.Equal(3, holder.Ifs.transformations.Count);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Control").Length);
		Assert.DoesNotContain(holder.Ifs.transformations, t => t.e == 0.7f);

		holder.RemoveTransformation(holder.transformations[0]);
		holder.RemoveTransformation(holder.transformations[0]);
		holder.RemoveTransformation(holder.transformations[0]);
		Game.Frames(1);
		Assert.Single(holder.Ifs.transformations);
		Assert.Single(GameObject.FindGameObjectsWithTag("Control"));
	}

	/// <summary>
	/// The first map's quad is centred at (0.25, 0.25). Dragging it one unit along x changes e from
	/// 0 to 1 and keeps the scale at 0.5.
	/// </summary>
	[Fact]
	public void DraggingAControlMovesItsMapAndTheFractalFollows() {
		Game.OpenEditor();
		Transformation first = Game.Find<IFSHolder>().Ifs.transformations[0];
		Vector2 from = Game.Pixel(new Vector3(0.25f, 0, 0.25f)), to = Game.Pixel(new Vector3(1.25f, 0, 0.25f));
		Game.Touch(0, from);
		Game.Frames(1);
		Game.Touch(0, to);
		Game.Frames(1);
		Assert.True(IFSHolder.UpdatedThisFrame);
		EngineHost.ReleaseTouch(0);
		Game.Frames(1);
		Assert.Equal(1f, first.e, 3);
		Assert.Equal(0f, first.f, 3);
		Assert.Equal(0.5f, first.a, 3);
		Assert.Equal(0.5f, first.d, 3);
		Game.Near(new Vector3(1, 0, 0), EngineHost.Lines[0]);
	}

	/// <summary>
	/// Finger 0 moves from 0.2 to the right of finger 1 to 0.4 above it, a quarter turn with a
	/// doubled span. The new map keeps finger 1's point fixed: unit point (0.3, 0.5) gives x' =
	/// -0.5 + 0.65 = 0.15 and z' = 0.3 - 0.05 = 0.25.
	/// </summary>
	[Fact]
	public void TwoFingersTurnAndScaleAControlsMap() {
		Game.OpenEditor();
		Transformation first = Game.Find<IFSHolder>().Ifs.transformations[0];
		Game.Touch(0, Game.Pixel(new Vector3(0.35f, 0, 0.25f)));
		Game.Touch(1, Game.Pixel(new Vector3(0.15f, 0, 0.25f)));
		Game.Frames(1);
		Game.Touch(0, Game.Pixel(new Vector3(0.15f, 0, 0.65f)));
		Game.Frames(1);
		float[] map = new float[] { first.a, first.b, first.c, first.d, first.e, first.f };
		float[] turned = new float[] { 0, -1, 1, 0, 0.65f, -0.05f };
		for (int i = 0; i < 6; i++) Assert.Equal(turned[i], map[i], 2);
	}

	/// <summary>
	/// The second list item switches to a font drawn with the font material. The first item
	/// switches back to the quad texture, with 0 to 1 coordinates on each quad.
	/// </summary>
	[Fact]
	public void TheAbstractsListSwitchesBetweenTextureAndFont() {
		Game.OpenEditor();
		IFSHolder holder = Game.Find<IFSHolder>();
		Game.Play("click ListItem(Clone)#1", "frames 1");
		Assert.Equal(GenerationMethodType.Font, holder.Ifs.generationMethod.Type);
		Assert.Equal("abstracts/Font01", holder.Ifs.GenerationMethodPath);
		Assert.Same(holder.fontMaterial, EngineHost.SceneObjects.First(o => o.name == "MeshHolder" && o.activeInHierarchy).renderer.sharedMaterial);
		Assert.Equal("Font01_page", holder.fontMaterial.mainTexture.name);
		// Each quad shows one glyph, 32 x 32 pixels of the 256 x 128 page, picked at random.
		Vector2[] uv = Game.FractalMesh().uv;
		Assert.Equal(new Vector2(0.125f, 0.25f), uv[2] - uv[0]);
		HashSet<Vector2> glyphs = new HashSet<Vector2>();
		for (int i = 0; i < uv.Length; i += 4) glyphs.Add(uv[i]);
		Assert.True(glyphs.Count > 20);

		Game.Play("click ListItem(Clone)#0", "frames 1");
		Assert.Equal(GenerationMethodType.Quad, holder.Ifs.generationMethod.Type);
		Assert.Equal("abstracts/R#0001", holder.Ifs.GenerationMethodPath);
		Assert.Equal("R#0001", holder.faceMaterial.mainTexture.name);
		Assert.Equal(new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) }, Game.FractalMesh().uv.Take(4));
	}

	[Fact]
	public void AnUnknownResourceLeavesTheGenerationMethodAsItIs() {
		Game.OpenEditor();
		IFSHolder holder = Game.Find<IFSHolder>();
		holder.SetGenerationMethodFromResources("abstracts/none");
		Assert.Equal("abstracts/R#0001", holder.Ifs.GenerationMethodPath);
		Assert.Equal(GenerationMethodType.Quad, holder.Ifs.generationMethod.Type);
	}
}
