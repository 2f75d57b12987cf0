// Rules of the mesh builders: Triangulator, DelaunayDemo (with the triangulator stand-in), MeshCreateFromPoints,
// PolygonMeshExtrude and PolygonMesh.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each xUnit test gets a new instance, so the constructor and Dispose give every test a fresh
/// scene and engine.
/// </summary>
public class RuleMeshTests : IDisposable
{
	public RuleMeshTests() { SceneBuilder.ResetAll (); }

	public void Dispose() { Engine.Reset (); }

	/// <summary>
	/// Half the 2D cross product of ab and ac: positive for counter-clockwise and negative for
	/// clockwise; for example (0,0), (1,0), (0,1) gives (1·1 − 0·0)/2 = 0.5.
	/// </summary>
	static float Signed(Vector2 a, Vector2 b, Vector2 c)
	{
		return ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
	}

	/// <summary>
	/// Triangulates an L shape in both windings and checks the triangle count, the winding and the
	/// covered area, then a two-point input.
	/// </summary>
	[Fact]
	public void TriangulatorCoversConcavePolygonWithClockwiseTriangles()
	{
		// An L shape of area 3, given counter-clockwise and clockwise.
		Vector2[] l = { new Vector2 (0, 0), new Vector2 (2, 0), new Vector2 (2, 1), new Vector2 (1, 1), new Vector2 (1, 2), new Vector2 (0, 2) };
		foreach (Vector2[] poly in new[] { l, l.Reverse ().ToArray () }) {
			int[] t = new Triangulator (poly).Triangulate ();
			// Six corners give 6 − 2 = 4 triangles, so 12 indices.
			Assert.Equal (4 * 3, t.Length);
			float area = 0;
			for (int i = 0; i < t.Length; i += 3) {
				float s = Signed (poly [t [i]], poly [t [i + 1]], poly [t [i + 2]]);
				Assert.True (s < 0, "triangle " + i / 3 + " is not clockwise");
				// s is negative for each triangle, so subtracting it adds up positive areas, which
				// must total the L's area of 3.
				area -= s;
			}
			Assert.Equal (3f, area, 4);
		}
		// Two points enclose nothing, so no indices come back.
		Assert.Empty (new Triangulator (new[] { Vector2.zero, Vector2.one }).Triangulate ());
	}

	/// <summary>
	/// A square collider 2·half wide, centred on `at` in the parent's local space.
	/// </summary>
	static PolygonCollider2D Ring(Transform parent, Vector2 at, float half)
	{
		GameObject go = new GameObject ("Ring");
		go.transform.SetParent (parent, false);
		go.transform.localPosition = at;
		PolygonCollider2D c = go.AddComponent<PolygonCollider2D> ();
		c.points = new[] { new Vector2 (-half, -half), new Vector2 (half, -half), new Vector2 (half, half), new Vector2 (-half, half) };
		return c;
	}

	/// <summary>
	/// The outline covers 0 to 6 on both axes and the hole covers 2 to 4, so every triangle must
	/// lie inside the outline, outside the hole, clockwise and in one colour.
	/// </summary>
	[Fact]
	public void DelaunayDemoLeavesHolesEmptyAndColoursEachTriangleFlat()
	{
		GameObject go = new GameObject ("Ground");
		go.AddComponent<MeshFilter> ();
		go.AddComponent<MeshRenderer> ();
		DelaunayDemo d = go.AddComponent<DelaunayDemo> ();
		d.outlines = new[] { Ring (go.transform, new Vector2 (3, 3), 3) };
		d.holes = new[] { Ring (go.transform, new Vector2 (3, 3), 1) };
		d.meshColor = Color.white;
		d.meshColor2 = new Color (0, 0, 0, 1);
		d.sortinLayerID = 4;
		Engine.Frame ();

		Mesh m = go.GetComponent<MeshFilter> ().mesh;
		Vector3[] v = m.vertices;
		int[] t = m.triangles;
		Color[] c = m.colors;
		Assert.True (t.Length >= 3 * 16, "too few triangles: " + t.Length / 3);
		Assert.Equal (v.Length, c.Length);
		for (int i = 0; i < t.Length; i += 3) {
			Vector2 a = v [t [i]], b = v [t [i + 1]], e = v [t [i + 2]];
			Vector2 centroid = (a + b + e) / 3;
			// A centroid within 1 of (3, 3) on both axes would lie inside the hole.
			Assert.False (Mathf.Abs (centroid.x - 3) < 1 && Mathf.Abs (centroid.y - 3) < 1, "triangle in the hole at " + centroid);
			Assert.InRange (centroid.x, 0f, 6f);
			Assert.InRange (centroid.y, 0f, 6f);
			float s = Signed (a, b, e);
			Assert.True (s < 0, "triangle not clockwise");
			// No point of the hole lies strictly inside the (clockwise) triangle.
			for (float x = 2.05f; x < 4; x += 0.1f) {
				for (float y = 2.05f; y < 4; y += 0.1f) {
					Vector2 h = new Vector2 (x, y);
					Assert.False (Signed (a, b, h) < 0 && Signed (b, e, h) < 0 && Signed (e, a, h) < 0, "hole covered at " + h + " by " + a + b + e);
				}
			}
			Assert.Equal (c [t [i]], c [t [i + 1]]);
			Assert.Equal (c [t [i]], c [t [i + 2]]);
			Assert.InRange (c [t [i]].r, 0f, 1f);
		}
		foreach (Vector3 p in v) {
			// The 0.999 margin still allows vertices on the hole's border, such as its corners.
			Assert.False (Mathf.Abs (p.x - 3) < 0.999f && Mathf.Abs (p.y - 3) < 0.999f, "vertex inside the hole at " + p);
		}
		// The sortinLayerID value of 4 ends up as the renderer's sortingOrder.
		Assert.Equal (4, go.GetComponent<MeshRenderer> ().sortingOrder);
	}

	/// <summary>
	/// Builds widthCellsCount by 2 cells, colours them red and blue in the given mode, and runs one
	/// frame.
	/// </summary>
	static MeshCreateFromPoints Grid(MeshCreateFromPoints.ColorizeMode mode, int width = 2)
	{
		GameObject go = new GameObject ("Grid");
		MeshCreateFromPoints g = go.AddComponent<MeshCreateFromPoints> ();
		g.meshFilter = go.AddComponent<MeshFilter> ();
		g.meshRenderer = go.AddComponent<MeshRenderer> ();
		g.meshMaterial = new Material (Shader.Find ("Sprites/Default"));
		g.widthCellsCount = width;
		g.heightCellsCount = 2;
		g.meshColor = Color.red;
		g.meshColor2 = Color.blue;
		g.colorizeMode = mode;
		g.CreatePoints ();
		Engine.Frame ();
		return g;
	}

	static Color QuadColor(MeshCreateFromPoints g, int quad)
	{
		// Each quad owns 6 unshared vertices, so quad q covers colours q·6 to q·6+5; all six must
		// match.
		Color[] c = g.meshFilter.sharedMesh.colors;
		for (int i = 1; i < 6; i++) {
			Assert.Equal (c [quad * 6], c [quad * 6 + i]);
		}
		return c [quad * 6];
	}

	[Fact]
	public void GridColourPatternsFollowTheirMode()
	{
		MeshCreateFromPoints g = Grid (MeshCreateFromPoints.ColorizeMode.ColorQuadsInCheckersPatternColorOfTwo);
		// A 2 × 2 grid has 3 × 3 = 9 points, running from the top-left (−1, 1) to the bottom-right
		// (1, −1), and 4 quads × 6 = 24 vertices.
		Assert.Equal (9, g.points.Length);
		Assert.Equal (new Vector3 (-1, 1, 0), g.points [0]);
		Assert.Equal (new Vector3 (1, -1, 0), g.points [8]);
		Assert.Equal (24, g.meshFilter.sharedMesh.vertexCount);
		// A checkerboard on even width shifts the second row, giving red-blue over blue-red; plain
		// alternation below gives red-blue, red-blue.
		Assert.Equal (new[] { Color.red, Color.blue, Color.blue, Color.red }, Enumerable.Range (0, 4).Select (q => QuadColor (g, q)));

		g = Grid (MeshCreateFromPoints.ColorizeMode.ColorQuadsSuccessivelyColorOfTwo);
		Assert.Equal (new[] { Color.red, Color.blue, Color.red, Color.blue }, Enumerable.Range (0, 4).Select (q => QuadColor (g, q)));

		// Odd width: plain alternation already gives a checkerboard.
		g = Grid (MeshCreateFromPoints.ColorizeMode.ColorQuadsInCheckersPatternColorOfTwo, 3);
		// With width 3, plain alternation gives red-blue-red over blue-red-blue, which is already
		// a checkerboard.
		Assert.Equal (new[] { Color.red, Color.blue, Color.red, Color.blue, Color.red, Color.blue }, Enumerable.Range (0, 6).Select (q => QuadColor (g, q)));

		g = Grid (MeshCreateFromPoints.ColorizeMode.ColorEachQuadRandomColorOfTwo);
		for (int q = 0; q < 4; q++) {
			// A random quad takes the colour of its second triangle, q·2+1.
			Assert.Equal (QuadColor (g, q), g.triangleColors [q * 2 + 1]);
		}

		g = Grid (MeshCreateFromPoints.ColorizeMode.ColorEachTriangleRandomColorOfTwo);
		Color[] c = g.meshFilter.sharedMesh.colors;
		for (int i = 0; i < c.Length; i += 3) {
			// Per-triangle colours fill all three vertices of triangle i/3.
			Assert.True (c [i] == c [i + 1] && c [i] == c [i + 2] && c [i] == g.triangleColors [i / 3]);
		}
	}

	[Fact]
	public void SmoothVertexColourModesGiveEachGridPointOneColour()
	{
		// A 3 × 2 grid has 4 × 3 = 12 distinct points; each must carry one colour across all the
		// quads that share it.
		MeshCreateFromPoints g = Grid (MeshCreateFromPoints.ColorizeMode.ColorEachDiffPosVerticeRandomColorOfTwo, 3);
		Vector3[] v = g.meshFilter.sharedMesh.vertices;
		Color[] c = g.meshFilter.sharedMesh.colors;
		var byPoint = new Dictionary<Vector3, Color> ();
		for (int i = 0; i < v.Length; i++) {
			Color seen;
			if (byPoint.TryGetValue (v [i], out seen)) {
				Assert.True (seen == c [i], "grid point " + v [i] + " has two colours");
			} else {
				byPoint [v [i]] = c [i];
			}
		}
		Assert.Equal (12, byPoint.Count);

		// Per-quad smoothing: the diagonal's two ends match inside each quad.
		g = Grid (MeshCreateFromPoints.ColorizeMode.ColorAsQuadsEachVerticeRandomColorOfTwo);
		c = g.meshFilter.sharedMesh.colors;
		for (int i = 0; i < c.Length; i += 6) {
			Assert.True (c [i + 3] == c [i + 1] && c [i + 4] == c [i]);
		}
	}

	[Fact]
	public void BreakingMakesOnePieceATriangleOrACellAndSkipsInvisibleOnes()
	{
		// Eight triangles of a 2 × 2 grid; index 3, named triangle4 because names count from 1,
		// has zero alpha and must be left out.
		MeshCreateFromPoints g = Grid (MeshCreateFromPoints.ColorizeMode.ColorFromArrayOfColorForEachTriangle);
		g.triangleColors = Enumerable.Repeat (Color.green, 8).ToArray ();
		g.triangleColors [3] = new Color (0, 1, 0, 0);
		g.GenerateMesh ();
		List<GameObject> parts = g.BreakMeshOnParts ();
		Assert.Equal (7, parts.Count);
		Assert.DoesNotContain (parts, p => p.name == "triangle4");
		foreach (GameObject p in parts) {
			Assert.Equal (g.transform, p.transform.parent);
			Assert.Equal ("rocketPiece", p.tag);
			Assert.Equal (3, p.GetComponent<PolygonCollider2D> ().points.Length);
			Assert.True (p.GetComponent<Rigidbody2D> ().useAutoMass);
			Assert.Equal (Color.green, p.GetComponent<MeshFilter> ().sharedMesh.colors [0]);
		}
		// Breaking leaves the source mesh whole at 24 vertices.
		Assert.Equal (24, g.meshFilter.sharedMesh.vertexCount);

		g.breakingMeshMode = MeshCreateFromPoints.BreakingMeshMode.BreakOnPairedTriangles;
		parts = g.BreakMeshOnParts ();
		// A cell's piece is named after its first triangle (1, 3, 5, 7); the cell of triangles 3
		// and 4 holds the invisible one, so triangle3 is missing.
		Assert.Equal (new[] { "triangle1", "triangle5", "triangle7" }, parts.Select (p => p.name));
		// The collider runs around the cell: top-left, bottom-left, bottom-right, top-right.
		Assert.Equal (new[] { new Vector2 (-1, 1), new Vector2 (-1, 0), new Vector2 (0, 0), new Vector2 (0, 1) }, parts [0].GetComponent<PolygonCollider2D> ().points);

		// A mesh left uncoloured breaks into white pieces.
		g = Grid (MeshCreateFromPoints.ColorizeMode.DontColor);
		parts = g.BreakMeshOnParts ();
		Assert.Equal (8, parts.Count);
		// Eight white pieces, with colour read from the last vertex of the last piece.
		Assert.Equal (Color.white, parts [7].GetComponent<MeshFilter> ().sharedMesh.colors [2]);
	}

	/// <summary>
	/// T is added last, so the rectangle collider, filter and renderer already exist when it is
	/// attached.
	/// </summary>
	static T Outlined<T>(float halfWidth, float halfHeight) where T : Component
	{
		GameObject go = new GameObject ("Outlined");
		go.AddComponent<PolygonCollider2D> ().points = new[] { new Vector2 (-halfWidth, -halfHeight), new Vector2 (halfWidth, -halfHeight), new Vector2 (halfWidth, halfHeight), new Vector2 (-halfWidth, halfHeight) };
		go.AddComponent<MeshFilter> ();
		go.AddComponent<MeshRenderer> ();
		return go.AddComponent<T> ();
	}

	/// <summary>
	/// Builds one extrusion that is turned and scaled and one that is a border only, then checks
	/// that the mesh stays in local coordinates and that the border triangles are clockwise.
	/// </summary>
	[Fact]
	public void ExtrudedPolygonStaysInItsObjectsSpaceWithClockwiseBorderTriangles()
	{
		// Turned and scaled: the renderer does that, the mesh keeps the outline.
		PolygonMeshExtrude both = Outlined<PolygonMeshExtrude> (3, 1);
		both.transform.rotation = Quaternion.Euler (0, 0, 90);
		both.transform.localScale = new Vector3 (2, 2, 1);
		both.extrudeMax = 0;
		PolygonMeshExtrude border = Outlined<PolygonMeshExtrude> (3, 1);
		border.createBasicMesh = false;
		border.colorEachTriangleRandomColorOfTwo = true;
		border.extrudeMin = 0.1f;
		Engine.Frame ();

		Vector3[] v = both.GetComponent<MeshFilter> ().sharedMesh.vertices;
		// The extent −3 to 1 is the outline's own, even though the object is rotated and doubled
		// in size.
		Assert.Equal (-3f, v.Min (p => p.x), 3);
		Assert.Equal (1f, v.Max (p => p.y), 3);
		Mesh m = border.GetComponent<MeshFilter> ().sharedMesh;
		v = m.vertices;
		int[] t = m.triangles;
		Assert.Equal (v.Length, m.colors.Length);
		for (int i = 0; i < t.Length; i += 3) {
			// The tolerance of 1e−5 also lets degenerate triangles with zero area pass.
			Assert.True (Signed (v [t [i]], v [t [i + 1]], v [t [i + 2]]) < 1e-5f, "triangle " + i / 3 + " is not clockwise");
		}
	}

	/// <summary>
	/// Reading Renderer.material gives each mountain its own material copy, so the shared asset
	/// keeps its _Color2 of clear.
	/// </summary>
	[Fact]
	public void MountainsSharingAMaterialEachKeepTheirColours()
	{
		Material shared = new Material (Shader.Find ("Gradient"));
		PolygonMesh near = Outlined<PolygonMesh> (3, 1), far = Outlined<PolygonMesh> (3, 1);
		near.material = far.material = shared;
		near.topColor = Color.green;
		far.topColor = Color.blue;
		Engine.Frame ();
		Assert.Equal (Color.green, near.GetComponent<MeshRenderer> ().material.GetColor ("_Color2"));
		Assert.Equal (Color.blue, far.GetComponent<MeshRenderer> ().material.GetColor ("_Color2"));
		Assert.Equal (Color.clear, shared.GetColor ("_Color2"));
	}
}
