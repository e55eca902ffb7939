/*
 * Checks the colour, number, geometry and math helpers against values worked by hand, then sends
 * projects, gallery databases, generation methods and a sample type through the protobuf
 * serializer GalleryLoader.IFSS. RoundTrip writes a value to a memory stream and reads it back as
 * T, into a given instance or into a new one when none is given. MainCamera resets the host and
 * adds a main-tagged camera with a known pose, because saving a project records the camera's pose
 * and loading one puts it back. The Game helpers Map, Project and Near are shared with the scene
 * tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DORVALIN;
using ProtoBuf;
using UnityEngine;
using Xunit;

public class LibraryTests {
	/// <summary>
	/// Only r, g and b are compared, by the sum of their absolute differences against 1e-4, so
	/// alpha plays no part.
	/// </summary>
	static void Near(Color expected, Color actual) {
		Assert.True(Math.Abs(expected.r - actual.r) + Math.Abs(expected.g - actual.g) + Math.Abs(expected.b - actual.b) < 1e-4f, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void HsvTurnsIntoRgbAndBack() {
		// Hue runs from 0 to 1: 0.5 is 180 degrees, cyan, and -0.25 wraps to 0.75, 270 degrees,
		// giving (0.5, 0, 1); with no saturation the hue is ignored and the value 0.5 gives a mid
		// grey.
		Near(new Color(0, 1, 1), new HSV(0.5f, 1, 1));
		Near(new Color(0.5f, 0, 1), new HSV(-0.25f, 1, 1));
		Near(new Color(0.5f, 0.5f, 0.5f), new HSV(0.3f, 0, 0.5f));
		HSV orange = new Color(1, 0.5f, 0);
		// Orange (1, 0.5, 0) is 30 degrees round the wheel, so its hue reads 30 / 360.
		Assert.Equal(30f / 360f, orange.Hue, 5);
		Assert.Equal(1f, orange.Saturation);
		Near(new Color(1, 0.5f, 0), orange);
		HSV grey = new Color(0.5f, 0.5f, 0.5f);
		// A grey has no hue, so both hue and saturation read back as zero.
		Assert.Equal(0f, grey.Hue);
		Assert.Equal(0f, grey.Saturation);
		Assert.Equal(0.5f, grey.value);
	}

	[Fact]
	public void NumberAndBitHelpers() {
		// 5 is halfway through 0..10, so it maps halfway through 100..200, to 150.
		Assert.Equal(150f, Tools.Map(5, 0, 10, 100, 200));
		// AlmostEqual accepts 100 against 100.005 and 0 against 1e-6, but not 1 against 1.01.
		Assert.True(Tools.AlmostEqual(100, 100.005f));
		Assert.True(Tools.AlmostEqual(0, 0.000001f));
		Assert.False(Tools.AlmostEqual(1, 1.01f));
		// 5 is "101"; zero gives an empty string with no digits; -1 gives 32 ones, its two's
		// complement bits.
		Assert.Equal("101", Tools.GetIntBinaryString(5));
		Assert.Equal("", Tools.GetIntBinaryString(0));
		Assert.Equal(new string('1', 32), Tools.GetIntBinaryString(-1));
		// The first argument is a layer index and the second a mask: layer 3 is bit 8, layer 2
		// would be bit 4, layer 0 is bit 1.
		Assert.True(Tools.MatchLayerMask(3, 8));
		Assert.False(Tools.MatchLayerMask(3, 4));
		Assert.True(Tools.MatchLayerMask(0, 1));
		Color c = Tools.RandomColor();
		// Alpha is always 1, and two colours in a row are expected to differ.
		Assert.True(c.r >= 0 && c.r <= 1 && c.a == 1 && !c.Equals(Tools.RandomColor()));
	}

	[Fact]
	public void PointsInPolygonsAndTriangles() {
		List<Vector2> square = new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(0, 4) };
		// (1, 3) lies inside the 4 by 4 square, and (5, 3) lies to its right.
		Assert.True(Geometry.PointInPolygon(square, new Vector2(1, 3)));
		Assert.False(Geometry.PointInPolygon(square, new Vector2(5, 3)));
		Vector2 uv;
		Assert.True(Geometry.InTriangle(new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 2), new Vector2(0.5f, 1), out uv));
		// For the triangle (0,0), (2,0), (0,2), the point (0.5, 1) is 0.5 / 2 along the first edge
		// and 1 / 2 along the second, giving uv (0.25, 0.5).
		Assert.Equal(new Vector2(0.25f, 0.5f), uv);
		// (1.5, 1) gives u + v = 1.25, more than 1, so it is outside.
		Assert.False(Geometry.InTriangle(new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 2), new Vector2(1.5f, 1), out uv));
		// A triangle with all corners on one line has no inside, so even a point on that line is
		// rejected.
		Assert.False(Geometry.InTriangle(new Vector2(0, 0), new Vector2(1, 1), new Vector2(2, 2), new Vector2(1, 1), out uv));
	}

	[Fact]
	public void LinesAxesAndProjections() {
		// A line along x from the origin and a line along z from (1, 0, -1) cross at (1, 0, 0).
		Game.Near(new Vector3(1, 0, 0), MathUtilities.GetLineIntersection(Vector3.zero, Vector3.right, new Vector3(1, 0, -1), Vector3.forward));
		// When the second line passes at height 1, so the two never meet, the point halfway
		// between their nearest points, (1, 0.5, 0), is expected.
		Game.Near(new Vector3(1, 0.5f, 0), MathUtilities.GetLineIntersection(Vector3.zero, Vector3.right, new Vector3(1, 1, -1), Vector3.forward));
		// For two lines along x, the expected point is (0.5, 0, 0), halfway between the two start
		// points.
		Game.Near(new Vector3(0.5f, 0, 0), MathUtilities.GetLineIntersection(Vector3.zero, Vector3.right, new Vector3(1, 0, 0), Vector3.right));

		Vector3 e1, e2;
		MathUtilities.FindPrincipalComponents(new List<Vector3> { new Vector3(1, 0, -1), new Vector3(2, 0, -2), new Vector3(3, 0, -3.1f), new Vector3(4, 0, -3.9f) }, out e1, out e2);
		// The points lie close to the direction (1, 0, -1), so the first component must be within
		// 0.99 of it, and the second must be orthogonal to the first.
		Assert.True(Math.Abs(Vector3.Dot(e1, new Vector3(1, 0, -1).normalized)) > 0.99f);
		Assert.True(Math.Abs(Vector3.Dot(e1, e2)) < 1e-4f);
		Game.Near(-Vector3.forward, MathUtilities.FindDirectionForEdge(new Vector3(0, 0, -3), Vector3.right, Vector3.forward));

		float[] values;
		float[,] vectors;
		MathUtilities.EigenDecomposition(new float[,] { { 2, 1 }, { 1, 2 } }, out values, out vectors);
		// [[2, 1], [1, 2]] has the eigenvalues 3 and 1, and the larger comes first.
		Assert.Equal(new float[] { 3, 1 }, values);
		// The means are 2 and 4, the products of deviations sum to (-1)(-2) + 0 + (1)(2) = 4, and
		// 4 / (3 - 1) = 2, so the divisor is n - 1.
		Assert.Equal(2f, MathUtilities.Covariance(new List<float> { 1, 2, 3 }, new List<float> { 2, 4, 6 }));
		// Lists of different lengths throw.
		Assert.Throws<ArgumentException>(() => MathUtilities.Covariance(new List<float> { 1 }, new List<float> { 1, 2 }));

		// Projecting (3, 4, 0) onto the x axis keeps x alone, giving (3, 0, 0).
		Game.Near(new Vector3(3, 0, 0), MathUtilities.ProjectOnto(new Vector3(3, 4, 0), new Vector3(2, 0, 0)));
		// The nearest point is held on the segment from the origin to (4, 0, 0): x 5 is clamped to
		// 4, x 2 stays, x -1 is clamped to the origin.
		Game.Near(new Vector3(4, 0, 0), MathUtilities.NearestPointOnLine(new Vector3(5, 3, 0), Vector3.zero, new Vector3(4, 0, 0)));
		Game.Near(new Vector3(2, 0, 0), MathUtilities.NearestPointOnLine(new Vector3(2, 3, 0), Vector3.zero, new Vector3(4, 0, 0)));
		Game.Near(Vector3.zero, MathUtilities.NearestPointOnLine(new Vector3(-1, 1, 0), Vector3.zero, new Vector3(4, 0, 0)));
	}

	[Fact]
	public void AnAreaPlacesPointsInItsBox() {
		EngineHost.Reset();
		GameObject go = new GameObject("Area");
		// The size is set while the object is inactive, so it is already in place when the
		// component is activated.
		go.SetActive(false);
		go.transform.position = new Vector3(10, 0, 0);
		AreaHelper area = go.AddComponent<AreaHelper>();
		area.size = new Vector3(4, 2, 6);
		go.SetActive(true);
		// The box is 4 x 2 x 6 around (10, 0, 0), so x runs from 8 to 12: a unit box from 12 to 13
		// that meets that edge counts as contained, and one from 12.5 to 13.5 does not.
		Assert.True(area.Contains(new Bounds(new Vector3(12.5f, 0, 0), Vector3.one)));
		Assert.False(area.Contains(new Bounds(new Vector3(13, 0, 0), Vector3.one)));
		// The argument is taken as a fraction of the size: 0.5 x 4 = 2 past the centre gives x 12.
		Assert.Equal(new Vector3(12, 0, 0), area.GetPosition(new Vector3(0.5f, 0, 0)));
		Vector3 p = area.GetRandomPosition();
		// A random position stays within half the size on each axis: 2, 1 and 3.
		Assert.True(Math.Abs(p.x - 10) <= 2 && Math.Abs(p.y) <= 1 && Math.Abs(p.z) <= 3);
	}

	static T RoundTrip<T>(object value, object into = null) {
		MemoryStream ms = new MemoryStream();
		GalleryLoader.IFSS.Serialize(ms, value);
		// The stream is rewound, since writing left it at the end.
		ms.Position = 0;
		return (T)GalleryLoader.IFSS.Deserialize(ms, into, typeof(T));
	}

	static Camera MainCamera() {
		EngineHost.Reset();
		GameObject go = new GameObject("Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(1, 2, 3);
		go.transform.rotation = Quaternion.Euler(10, 20, 30);
		return go.AddComponent<Camera>();
	}

	[Fact]
	public void AProjectRoundTripsWithItsCameraPose() {
		Camera camera = MainCamera();
		IFSProject project = Game.Project(Game.Map(0.5f, -0.25f, 0.125f, 0.5f, 1, 2), Game.Map(0.1f, 0, 0, 0.2f, 0, 0));
		project.version = new Version(1, 2, 3, 4);
		project.ifs.transformations[1].useStandardCalculation = true;
		project.ifs.maxLevels = 5;
		project.ifs.GenerationMethodPath = "abstracts/Font01";
		MemoryStream ms = new MemoryStream();
		project.SaveToStream(ms);
		// The camera is moved away after saving, so the pose checked after loading must come from
		// the stream.
		camera.transform.position = Vector3.zero;
		camera.transform.rotation = Quaternion.identity;
		ms.Position = 0;

		IFSProject back = null;
		// LoadFromStream hands the project it reads to the callback instead of returning it.
		IFSProjectExtensions.LoadFromStream(ms, p => back = p);
		Assert.Equal(new Version(1, 2, 3, 4), back.version);
		// A version read on its own, with no instance to read into.
		Assert.Equal(new Version(1, 2, 3, 4), RoundTrip<Version>(project.version));
		Assert.Equal(5, back.ifs.maxLevels);
		Assert.Equal("abstracts/Font01", back.ifs.GenerationMethodPath);
		Transformation t = back.ifs.transformations[0];
		Assert.Equal(new float[] { 0.5f, -0.25f, 0.125f, 0.5f, 1, 2 }, new float[] { t.a, t.b, t.c, t.d, t.e, t.f });
		Assert.False(t.useStandardCalculation);
		Assert.True(back.ifs.transformations[1].useStandardCalculation);
		Assert.Equal(new Vector3(1, 2, 3), camera.transform.position);
		Assert.True(Quaternion.Euler(10, 20, 30) == camera.transform.rotation);
		// With no camera tagged main, the pose is taken from another camera.
		camera.gameObject.tag = "Untagged";
		project.SaveToStream(new MemoryStream());
	}

	[Fact]
	public void AGalleryDatabaseRoundTripsWithItsEntries() {
		MainCamera();
		GalleryLoader.GalleryDatabase db = new GalleryLoader.GalleryDatabase();
		GalleryElement.ElementData a = new GalleryElement.ElementData();
		a.position = new Vector3(1, 2, 3);
		a.rotation = Quaternion.Euler(0, 45, 0);
		a.scale = new Vector3(4, 1, 4);
		a.Rating = 3;
		db.database["a.ifs"] = a;
		db.database["b.ifs"] = new GalleryElement.ElementData();

		GalleryLoader.GalleryDatabase back = RoundTrip<GalleryLoader.GalleryDatabase>(db, new GalleryLoader.GalleryDatabase());
		// Both keys come back in the order they were added, and the entry left at its defaults
		// keeps a zero scale.
		Assert.Equal(new string[] { "a.ifs", "b.ifs" }, back.database.Keys);
		GalleryElement.ElementData ra = back.database["a.ifs"];
		Assert.Equal(new Vector3(1, 2, 3), ra.position);
		Assert.True(Quaternion.Euler(0, 45, 0) == ra.rotation);
		Assert.Equal(new Vector3(4, 1, 4), ra.scale);
		Assert.Equal(3, ra.Rating);
		Assert.Equal(Vector3.zero, back.database["b.ifs"].scale);
	}

	[Fact]
	public void TheGenerationMethodAndSamplesRoundTripAndAnUnknownTypeThrows() {
		GenerationMethod font = new GenerationMethod();
		font.Type = GenerationMethodType.Font;
		Assert.Equal(GenerationMethodType.Font, RoundTrip<GenerationMethod>(font).Type);
		// A new GenerationMethod reads back as Quad, its default type.
		Assert.Equal(GenerationMethodType.Quad, RoundTrip<GenerationMethod>(new GenerationMethod()).Type);
		// These two raw bytes are expected to be refused with a ProtoException, the unknown type
		// case named in the test.
		Assert.Throws<ProtoException>(() => GalleryLoader.IFSS.Deserialize(new MemoryStream(new byte[] { 0x08, 0x05 }), null, typeof(GenerationMethod)));

		ProtoBufSamples samples = new ProtoBufSamples();
		samples.someInt = 7;
		samples.someOtherBoolean = true;
		ProtoBufSamples back = RoundTrip<ProtoBufSamples>(samples);
		Assert.Equal(7, back.someInt);
		Assert.False(back.someBoolean);
		Assert.True(back.someOtherBoolean);
		samples.someInt = 5;
		// Where 7 came back as 7, a value of 5 comes back as 0, so 5 is not carried through a
		// round trip.
		Assert.Equal(0, RoundTrip<ProtoBufSamples>(samples).someInt);
	}
}
