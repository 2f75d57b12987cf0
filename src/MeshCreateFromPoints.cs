/*
 * Builds a flat grid mesh of widthCellsCount by heightCellsCount quads from the points array,
 * colours it in one of the ColorizeMode patterns, and can later split the coloured mesh into
 * separate physics pieces. CreatePoints fills points with a centred vertex grid. GenerateMesh
 * triangulates that grid, unwelds it into separate vertices per triangle in every mode except
 * DontColor, writes vertex colours and mirrors them into triangleColors and verticeColors.
 * BreakMeshOnParts reads the mesh left on meshFilter and spawns one child object per triangle or
 * per quad. points must hold (widthCellsCount + 1) * (heightCellsCount + 1) entries before
 * GenerateMesh runs, because Start calls GenerateMesh without calling CreatePoints.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshCreateFromPoints : MonoBehaviour 
{
	public int widthCellsCount = 2, heightCellsCount = 2;
	public float cellWidth = 1f, cellHeight = 1f;
	public Vector3[] points;
	/// <summary>
	/// One colour per triangle, two per cell. The random and patterned modes fill it, and
	/// ColorFromArrayOfColorForEachTriangle reads it.
	/// </summary>
	public Color[] triangleColors;
	/// <summary>
	/// One colour per unwelded vertex, six per cell. ColorFromArrayOfColorForEachVertice reads it,
	/// and the other colouring modes replace it with the array they hand to the mesh.
	/// </summary>
	public Color[] verticeColors;
	public MeshRenderer meshRenderer;
	public MeshFilter meshFilter;
	public delegate void OnMeshGenerated();
	/// <summary>
	/// Invoked at the end of every GenerateMesh without a null check, so it needs a subscriber.
	/// Start adds OnMeshGenerate before the first generation.
	/// </summary>
	public OnMeshGenerated onMeshGenerated;
	public ColorizeMode colorizeMode;
	public Material meshMaterial;
	public Color meshColor = new Color(1, 1, 1);
	public Color meshColor2 = new Color(0.8f, 0.8f, 0.8f);
	/// <summary>
	/// Selects how GenerateMesh assigns vertex colours. The random modes use Color.Lerp between
	/// meshColor and meshColor2 at a random fraction, so they give any shade between the two rather
	/// than only the two ends.
	/// </summary>
	public enum ColorizeMode
	{
		ColorEachTriangleRandomColorOfTwo,
		ColorFromArrayOfColorForEachTriangle,
		ColorFromArrayOfColorForEachVertice,
		ColorEachVerticeRandomColorOfTwo,
		ColorAsQuadsEachVerticeRandomColorOfTwo,
		ColorEachDiffPosVerticeRandomColorOfTwo,
		ColorQuadsSuccessivelyColorOfTwo, 
		ColorQuadsInCheckersPatternColorOfTwo, //for even widthCellCount
		ColorEachQuadRandomColorOfTwo, 
		DontColor
	};
	Color32[] colors;
	/// <summary>
	/// Piece size used by BreakMeshOnParts: either one triangle, or the two consecutive triangles
	/// that GenerateMesh emits for each cell, which together form one quad.
	/// </summary>
	public enum BreakingMeshMode
	{
		BreakOnEachTriangle, BreakOnPairedTriangles
	};
	public BreakingMeshMode breakingMeshMode;
	/// <summary>
	/// Applied as sorting layer name and sorting order to the generated renderer and to every
	/// broken-off piece's renderer.
	/// </summary>
	public string sortinLayerName;
	public int sortinLayerID;

	/// <summary>
	/// Generates from whatever points already hold, as set in the Inspector or by an earlier
	/// CreatePoints call.
	/// </summary>
	void Start()
	{
		onMeshGenerated += OnMeshGenerate;
		GenerateMesh();
	}
	/// <summary>
	/// Fills points row by row with the grid centred on the local origin. x grows rightwards and y
	/// grows downwards as the row index rises. Example with 2 by 2 cells of size 1: x runs -1, 0,
	/// 1; row 0 sits at y = 1 and row 2 at y = -1. The point at column 1, row 2 lands at index 1 +
	/// 2 * 3 = 7.
	/// </summary>
	public void CreatePoints()
	{
		points = new Vector3[(widthCellsCount + 1) * (heightCellsCount + 1)];
		for (int y = 0; y < heightCellsCount + 1; y++)
		{
			for (int x = 0; x < widthCellsCount + 1; x++)
			{
				points[x + y * (widthCellsCount + 1)] = new Vector3((-widthCellsCount / 2f + x) * cellWidth, -(-heightCellsCount / 2f + y) * cellHeight);
			}
		}
	}
	/// <summary>
	/// Rebuilds everything on each call: a new Mesh, new colour arrays and a new copy of
	/// meshMaterial. It ends by invoking onMeshGenerated.
	/// </summary>
	public void GenerateMesh()
	{
		int[] triangles = new int[widthCellsCount * heightCellsCount * 2 * 3];
		// The colour arrays are reallocated only when their length disagrees with the grid. A
		// fresh array holds only (0,0,0,0), so the FromArray modes then get zero alpha, and
		// BreakMeshOnParts skips every piece that has zero alpha.
		if (triangleColors == null || triangleColors.Length != (triangles.Length / 3))
		{
			triangleColors = new Color[triangles.Length / 3];
		}
		if (verticeColors == null || verticeColors.Length != (triangles.Length))
		{
			verticeColors = new Color[triangles.Length];
		}
		for (int y = 0; y < heightCellsCount; y++)
		{
			for (int x = 0; x < widthCellsCount; x++)
			{
				// Top-left corner of the cell; adding widthCellsCount + 1 moves one row down.
				// Triangle one is top-left, bottom-right, bottom-left, and triangle two is
				// bottom-right, top-left, top-right. So offsets 0 and 4 are the top-left corner
				// and offsets 1 and 3 the bottom-right. Example in a 2-wide grid, cell (1,0):
				// verticeIndex 1 gives the triangles 1,5,4 and 5,1,2.
				int verticeIndex = x + y * (widthCellsCount + 1);
				triangles[(x + y * widthCellsCount) * 2 * 3] = verticeIndex; 
				triangles[(x + y * widthCellsCount) * 2 * 3 + 1] = verticeIndex + 1 + (widthCellsCount + 1);
				triangles[(x + y * widthCellsCount) * 2 * 3 + 2] = verticeIndex + (widthCellsCount + 1);  
				triangles[(x + y * widthCellsCount) * 2 * 3 + 3] = verticeIndex + 1 + (widthCellsCount + 1); 
				triangles[(x + y * widthCellsCount) * 2 * 3 + 4] = verticeIndex;  
				triangles[(x + y * widthCellsCount) * 2 * 3 + 5] = verticeIndex + 1;
			}
		}
		Mesh mesh = new Mesh();
		mesh.vertices = points;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		mesh.MarkDynamic();

		meshFilter.sharedMesh = mesh;


		if (colorizeMode == ColorizeMode.ColorEachTriangleRandomColorOfTwo)
		{
			// Unwelds the mesh: each triangle index gets its own copied vertex, and index i points
			// at copy i, so neighbouring triangles can take different colours. Every colouring
			// branch below repeats this step, leaving widthCellsCount * heightCellsCount * 6
			// vertices.
			Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
			int[] triangles2 = new int[vertices.Length];
			for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
			{
				vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
				triangles2[i] = i;
			}
			meshFilter.sharedMesh.vertices = vertices;
			meshFilter.sharedMesh.triangles = triangles2;

			triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

			Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
			// After unwelding, each three consecutive vertices are one triangle, so one random
			// shade goes to all three and to triangleColors[i / 3]. verticeColors then refers to
			// the same array that was handed to the mesh.
			for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 3)
			{
				Color color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i] = color; colors[i + 1] = color; colors[i + 2] = color;
				triangleColors[i / 3] = color;
			}
			meshFilter.sharedMesh.colors = colors;
			verticeColors = colors;
		}
		else if (colorizeMode == ColorizeMode.ColorEachQuadRandomColorOfTwo)
		{
			Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
			int[] triangles2 = new int[vertices.Length];
			for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
			{
				vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
				triangles2[i] = i;
			}
			meshFilter.sharedMesh.vertices = vertices;
			meshFilter.sharedMesh.triangles = triangles2;

			triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

			Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
			// Steps six vertices at a time, which is one cell, so both triangles of the quad get
			// the same shade. Triangles i / 3 and i / 3 + 1 are that cell's pair.
			for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 5; i += 6)
			{
				Color color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i] = color; 
				colors[i + 1] = color; 
				colors[i + 2] = color;
				colors[i + 3] = color; 
				colors[i + 4] = color; 
				colors[i + 5] = color; 
				triangleColors[i / 3] = color;
				triangleColors[i / 3 + 1] = color;
			}
			meshFilter.sharedMesh.colors = colors;
			verticeColors = colors;
		}
		else if (colorizeMode == ColorizeMode.ColorQuadsSuccessivelyColorOfTwo || colorizeMode == ColorizeMode.ColorQuadsInCheckersPatternColorOfTwo)
		{
			Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
			int[] triangles2 = new int[vertices.Length];
			for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
			{
				vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
				triangles2[i] = i;
			}
			meshFilter.sharedMesh.vertices = vertices;
			meshFilter.sharedMesh.triangles = triangles2;

			triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

			Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
			for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 5; i += 6)
			{
				Color color = Color.white;
				// With an odd width, plain alternation by cell index already shifts each row by
				// one and gives a checkerboard. With an even width, the row number (i / 6) /
				// widthCellsCount is added to flip parity per row. Example, width 2: cells 0, 1,
				// 2, 3 give sums 0, 1, 3, 4, which means meshColor, meshColor2, meshColor2,
				// meshColor.
				if (colorizeMode == ColorizeMode.ColorQuadsSuccessivelyColorOfTwo
					|| widthCellsCount % 2 == 1)
				{
					if ((i/6) % 2 == 0)
					{
						color = meshColor;
					}
					else
					{
						color = meshColor2;
					}
				}
				else
				{
					if (((i / 6) + (i / 6) / widthCellsCount) % 2 == 0)
					{
						color = meshColor;
					}
					else
					{
						color = meshColor2;
					}
				}
				colors[i] = color;
				colors[i + 1] = color;
				colors[i + 2] = color;
				colors[i + 3] = color;
				colors[i + 4] = color;
				colors[i + 5] = color;
				triangleColors[i / 3] = color;
				triangleColors[i / 3 + 1] = color;
			}
			meshFilter.sharedMesh.colors = colors;
			verticeColors = colors;
		}
		else if (colorizeMode == ColorizeMode.ColorEachVerticeRandomColorOfTwo)
		{
			Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
			int[] triangles2 = new int[vertices.Length];
			for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
			{
				vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
				triangles2[i] = i;
			}
			meshFilter.sharedMesh.vertices = vertices;
			meshFilter.sharedMesh.triangles = triangles2;

			triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

			Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
			// Each of the three vertices gets its own random shade, so the copies of one grid
			// point in neighbouring triangles get unrelated colours.
			for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 3)
			{
				Color color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i] = color; 
				color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i + 1] = color;
				color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i + 2] = color; 
				verticeColors[i] = colors[i];
				verticeColors[i + 1] = colors[i+1];
				verticeColors[i + 2] = colors[i+2];
			}
			meshFilter.sharedMesh.colors = colors;
			verticeColors = colors;
		}
		else if (colorizeMode == ColorizeMode.ColorAsQuadsEachVerticeRandomColorOfTwo)
		{
			Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
			int[] triangles2 = new int[vertices.Length];
			for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
			{
				vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
				triangles2[i] = i;
			}
			meshFilter.sharedMesh.vertices = vertices;
			meshFilter.sharedMesh.triangles = triangles2;

			triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

			Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
			// Four random shades per cell. The top-left copies (offsets 0 and 4) and the
			// bottom-right copies (1 and 3) are made equal, so each quad carries four corner
			// colours, while adjacent quads still differ at the points they share.
			for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 6)
			{
				Color color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i] = color;
				color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i + 1] = color;
				color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i + 2] = color;
				colors[i+3] = colors[i+1];
				colors[i+4] = colors[i];
				color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i + 5] = color;
				verticeColors[i] = colors[i];
				verticeColors[i + 1] = colors[i + 1];
				verticeColors[i + 2] = colors[i + 2];
				verticeColors[i + 3] = colors[i + 3];
				verticeColors[i + 4] = colors[i + 4];
				verticeColors[i + 5] = colors[i + 5];
			}
			meshFilter.sharedMesh.colors = colors;
			verticeColors = colors;
		}
		else if (colorizeMode == ColorizeMode.ColorEachDiffPosVerticeRandomColorOfTwo)
		{
			Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
			int[] triangles2 = new int[vertices.Length];
			for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
			{
				vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
				triangles2[i] = i;
			}
			meshFilter.sharedMesh.vertices = vertices;
			meshFilter.sharedMesh.triangles = triangles2;

			triangleColors = new Color[meshFilter.sharedMesh.vertices.Length / 3];

			Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
			// Gives every copy of one grid point the same colour across cells. Within a row, the
			// top-left reuses the previous cell's top-right (i - 6 + 5) and the bottom-left reuses
			// its bottom-right (i - 6 + 3). The first cell of a later row takes its top-left from
			// the cell above's bottom-left, and any cell below row 0 takes its top-right from the
			// cell above's bottom-right. Only the bottom-right is always fresh. Example, width 2:
			// the cell at i = 6 copies colors[5].
			for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 6)
			{
				Color color = Color.white;
				if (i % (widthCellsCount * 6) != 0)
				{
					color = colors[i - 6 + 5];
				}
				else if (i >= widthCellsCount * 6)
				{
					color = colors[i - widthCellsCount * 6 + 2];
				}
				else
				{
					color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));

				}
				colors[i] = color;

				color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				colors[i + 1] = color;

				if (i % (widthCellsCount * 6) == 0)
				{
					color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				}
				else
				{
					color = colors[i - 6 + 3];
				}
				colors[i + 2] = color;
				colors[i + 3] = colors[i + 1];
				colors[i + 4] = colors[i];
				if (i < widthCellsCount * 6)
				{
					color = Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
				}
				else
				{
					color = colors[i - widthCellsCount * 6 + 3];
				}
				colors[i + 5] = color;
				verticeColors[i] = colors[i];
				verticeColors[i + 1] = colors[i + 1];
				verticeColors[i + 2] = colors[i + 2];
				verticeColors[i + 3] = colors[i + 3];
				verticeColors[i + 4] = colors[i + 4];
				verticeColors[i + 5] = colors[i + 5];
			}
			meshFilter.sharedMesh.colors = colors;
			verticeColors = colors;
		}
		else if (colorizeMode == ColorizeMode.ColorFromArrayOfColorForEachTriangle)
		{
			Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
			int[] triangles2 = new int[vertices.Length];
			for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
			{
				vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
				triangles2[i] = i;
			}
			meshFilter.sharedMesh.vertices = vertices;
			meshFilter.sharedMesh.triangles = triangles2;

			Color[] colors = new Color[meshFilter.sharedMesh.vertices.Length];
			// Each triangle reads triangleColors[i / 3]. The array was sized to two entries per
			// cell above, so the index stays in range.
			for (int i = 0; i < meshFilter.sharedMesh.vertices.Length - 2; i += 3)
			{
				Color color = triangleColors[i / 3];
				colors[i] = color; colors[i + 1] = color; colors[i + 2] = color;
			}
			meshFilter.sharedMesh.colors = colors;
		}
		else if (colorizeMode == ColorizeMode.ColorFromArrayOfColorForEachVertice)
		{
			Vector3[] vertices = new Vector3[meshFilter.sharedMesh.triangles.Length];
			int[] triangles2 = new int[vertices.Length];
			for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i++)
			{
				vertices[i] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
				triangles2[i] = i;
			}
			meshFilter.sharedMesh.vertices = vertices;
			meshFilter.sharedMesh.triangles = triangles2;

			// verticeColors is used as it is. Its length was forced above to six per cell, which
			// matches the unwelded vertex count as Mesh.colors requires.
			meshFilter.sharedMesh.colors = verticeColors;
		}
		// DontColor reaches this point with the welded grid and no vertex colours.
		meshRenderer.sortingLayerName = sortinLayerName;
		meshRenderer.sortingOrder = sortinLayerID;
		meshRenderer.material = new Material(meshMaterial);
		onMeshGenerated();
	}
	public void OnMeshGenerate()
	{

	}
	/// <summary>
	/// Splits the current sharedMesh into child GameObjects, one per triangle or per cell, each
	/// with its own mesh, PolygonCollider2D and Rigidbody2D. The pieces are parented to this object
	/// and returned. The source mesh and renderer are left as they are. Any group with a vertex
	/// alpha of exactly zero is skipped, so fully transparent colours mark cells that do not break
	/// off.
	/// </summary>
	public List<GameObject> BreakMeshOnParts()
	{
		List<GameObject> gameObjectList = new List<GameObject>();
		if (meshFilter.sharedMesh != null)
		{
			int vertexCount = 3;
			int triangleCount = 3;
			// Paired mode takes six indices per step. These match one grid cell because
			// GenerateMesh writes both triangles of a cell consecutively.
			if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
			{
				vertexCount = 6;
				triangleCount = 6;
			}
			// A mesh without vertex colours (DontColor) is drawn white, so its pieces are too.
			Color[] meshColors = meshFilter.sharedMesh.colors;
			if (meshColors.Length == 0)
			{
				meshColors = new Color[meshFilter.sharedMesh.vertices.Length];
				for (int c = 0; c < meshColors.Length; c++)
				{
					meshColors[c] = Color.white;
				}
			}
			for (int i = 0; i < meshFilter.sharedMesh.triangles.Length; i += triangleCount)
			{
				// The piece gets its own copy of the vertices, indexed from 0, so it does not
				// depend on whether the source mesh was welded.
				Vector3[] vertices = new Vector3[vertexCount];
				int[] triangles = new int[triangleCount];
				Color[] colors = new Color[triangleCount];

				vertices[0] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i]];
				vertices[1] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i + 1]];
				vertices[2] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i + 2]];
				if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
				{
					vertices[3] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i + 3]];
					vertices[4] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i + 4]];
					vertices[5] = meshFilter.sharedMesh.vertices[meshFilter.sharedMesh.triangles[i + 5]];
				}
				
				triangles[0] = 0;
				triangles[1] = 1;
				triangles[2] = 2;
				if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
				{
					triangles[3] = 3;
					triangles[4] = 4;
					triangles[5] = 5;
				}
				
				colors[0] = meshColors[meshFilter.sharedMesh.triangles[i]];
				colors[1] = meshColors[meshFilter.sharedMesh.triangles[i + 1]];
				colors[2] = meshColors[meshFilter.sharedMesh.triangles[i + 2]];
				if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
				{
					colors[3] = meshColors[meshFilter.sharedMesh.triangles[i + 3]];
					colors[4] = meshColors[meshFilter.sharedMesh.triangles[i + 4]];
					colors[5] = meshColors[meshFilter.sharedMesh.triangles[i + 5]];
				}
				bool isFullVisibleTriangle = true;
				if (colors[0].a == 0 || colors[1].a == 0 || colors[2].a == 0)
				{
					isFullVisibleTriangle = false;
				}
				if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
				{
					if (colors[3].a == 0 || colors[4].a == 0 || colors[5].a == 0)
					{
						isFullVisibleTriangle = false;
					}
				}
				if (!isFullVisibleTriangle)
					continue;
				// Names count triangles from one by the group's first triangle, so in paired mode
				// i = 6 gives triangle3. The tag must exist in the project's tag list, because
				// Unity throws when an undefined tag is assigned.
				GameObject childPart = new GameObject("triangle" + (i / 3 + 1));
				childPart.tag = "rocketPiece";
				gameObjectList.Add(childPart);
				// With worldPositionStays false, the new object's identity transform becomes its
				// local transform, so the copied vertex coordinates land where the triangle was
				// drawn on the parent.
				childPart.transform.SetParent(this.gameObject.transform, false);
				MeshRenderer childPartMeshRenderer = childPart.AddComponent<MeshRenderer>();
				MeshFilter childPartMeshFilter = childPart.AddComponent<MeshFilter>();
				Mesh mesh = new Mesh();
				mesh.vertices = vertices;
				mesh.triangles = triangles;
				mesh.colors = colors;
				mesh.RecalculateBounds();
				mesh.RecalculateNormals();
				childPartMeshFilter.sharedMesh = mesh;
				childPartMeshRenderer.sortingLayerName = sortinLayerName;
				childPartMeshRenderer.sortingOrder = sortinLayerID; 
				childPartMeshRenderer.material = new Material(meshMaterial);
				PolygonCollider2D collider = childPart.AddComponent<PolygonCollider2D>();
				collider.density = 0.2f;
				if (breakingMeshMode == BreakingMeshMode.BreakOnEachTriangle)
				{
					Vector2[] points = new Vector2[3];
					points[0] = vertices[0];
					points[1] = vertices[1];
					points[2] = vertices[2];
					collider.points = points;
				}
				else if (breakingMeshMode == BreakingMeshMode.BreakOnPairedTriangles)
				{
					// Quad outline in perimeter order. Per GenerateMesh's layout, vertices 0, 2, 1
					// and 5 are the top-left, bottom-left, bottom-right and top-right corners. The
					// duplicated corners 3 and 4 are left out.
					Vector2[] points = new Vector2[4];
					points[0] = vertices[0];
					points[1] = vertices[2];
					points[2] = vertices[1];
					points[3] = vertices[5];
					collider.points = points;
				}
				Rigidbody2D rigidbody2d = childPart.AddComponent<Rigidbody2D>();
				// Mass comes from the collider's area times its 0.2 density.
				rigidbody2d.useAutoMass = true;
			}
		}
		return gameObjectList;
	}
	void OnValidate()
	{
    }
}
