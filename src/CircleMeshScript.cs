/*
 * Builds a flat disc mesh at runtime as a triangle fan of radius 0.5 around the origin, with
 * vertex alpha going from centerAlpha in the middle to edgeAlpha on the rim. It then applies the
 * sorting layer and, when a material is set, a tinted copy of that material. Awake builds the disc
 * from numberOfVertices, and MakeCircle can be called again to rebuild it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CircleMeshScript : MonoBehaviour {

	public int numberOfVertices;
	public MeshFilter meshFilter;
	public MeshRenderer meshRenderer;

	public string sortinLayerName;
	public int sortinLayerID;

	[Range(0,1)]
	public float edgeAlpha; 

	[Range(0,1)]
	public float centerAlpha = 1;

	public Material material;

	// Use this for initialization
	void Awake () {
		MakeCircle (numberOfVertices);
	}

	public void MakeCircle(int numOfPoints)
	{
		float angle = 360f / numOfPoints;

		List<Vector3> vertices = new List<Vector3> ();
		List<int> triangles = new List<int> ();

		Quaternion rotation = Quaternion.Euler (0, 0, angle);

		vertices.Add (new Vector3 (0, 0, 0));

		vertices.Add (new Vector3 (0, 0.5f, 0));
		vertices.Add (rotation * vertices [1]);

		triangles.Add (0);
		triangles.Add (1);
		triangles.Add (2);

		// Each pass adds a triangle from the center to the newest rim vertex and the vertex about
		// to be added. For 4 points: the angle is 90, the triangles are (0,1,2), (0,2,3), (0,3,4)
		// and (0,4,5), and six vertices result, with vertex 5 landing back on vertex 1 after four
		// turns.
		for (int i = 0; i < numOfPoints-1; i++) {
			triangles.Add (0);
			triangles.Add (vertices.Count-1);
			triangles.Add (vertices.Count);

			vertices.Add (rotation * vertices[vertices.Count-1]);
		}

		Mesh mesh = new Mesh ();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray ();

		Color[] vertexColors = new Color[mesh.vertices.Length];

		for (int i = 0; i < mesh.vertices.Length; i++) {
			if(i == 0)
			{
				vertexColors[i] = new Color(1,1,1, centerAlpha);
			}else{
				vertexColors[i] = new Color(1,1,1, edgeAlpha);

			}
		}

		mesh.colors = vertexColors;
		meshFilter.mesh = mesh;

		meshRenderer.sortingLayerName = sortinLayerName;
		meshRenderer.sortingOrder = sortinLayerID;

		if (material != null) {
			meshRenderer.material = new Material (material);
			meshRenderer.material.SetColor ("_TintColor", GameController.instance.sunScript.moonTextureColor);
		}
	}
}
