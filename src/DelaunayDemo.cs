/*
 * Builds a flat triangulated Unity mesh from 2D polygon colliders. Outline and hole collider
 * points, shifted by each collider's local position, become TriangleNet rings while their shared
 * bounding box is tracked. Optionally a jittered grid of extra points is scattered over that box,
 * keeping only points inside an outline and outside every hole. After triangulation each triangle
 * gets three vertices of its own, so it can carry one flat color, and the mesh is handed to this
 * object's MeshFilter and MeshRenderer. Start builds once, and ProcessMeshCreation can be called
 * again to rebuild.
 */
using System.Collections.Generic;
using TriangleNet.Data;
using TriangleNet.Geometry;
using UnityEngine;

public class DelaunayDemo : MonoBehaviour
{
    public Material material;

    private TriangleNet.Mesh meshRepresentation;

    private InputGeometry geometry;

    public PolygonCollider2D[] outlines;
    public PolygonCollider2D[] holes;
    [Tooltip("Set one of them to 0 to disable additional inner points added")]
    public float boxDistance = 1f;
    public float circleDistance = 0.7f;
    public ColorizeMode colorizeMode = ColorizeMode.ColorEachTriangleRandomColorOfTwo;
    public string sortinLayerName;
    public int sortinLayerID;
    public Color meshColor = new Color(1, 1, 1);
    public Color meshColor2 = new Color(0.8f, 0.8f, 0.8f);

    private Mesh mesh;
    /// <summary>
    /// Kept alongside the input geometry so the interior-point pass can run point-in-polygon tests
    /// against the same offset points.
    /// </summary>
    private UPolygon[] holePolygons = new UPolygon[0];
    private UPolygon[] outlinePolygons = new UPolygon[0];
    private float minX;
    private float minY;
    private float maxX;
    private float maxY;
    /// <summary>
    /// While true, the next CheckBounds call seeds all four bounds from that point instead of
    /// comparing against stale values.
    /// </summary>
    private bool bordersUndefined = true;

    public enum ColorizeMode
    {
        ColorEachTriangleRandomColorOfTwo,
        DontColor
    }

    /// <summary>
    /// Grows the bounding box to include the point; for example, points (2,5) then (-1,3) give minX
    /// -1, maxX 2, minY 3, maxY 5.
    /// </summary>
    public void CheckBounds(Point point)
    {
        if (bordersUndefined)
        {
            minX = (float)point.x;
            maxX = (float)point.x;
            minY = (float)point.y;
            maxY = (float)point.y;
            bordersUndefined = false;
        }

        if (point.x < minX)
        {
            minX = (float)point.x;
        }
        if (point.x > maxX)
        {
            maxX = (float)point.x;
        }
        if (point.y < minY)
        {
            minY = (float)point.y;
        }
        if (point.y > maxY)
        {
            maxY = (float)point.y;
        }
    }

    private void Start()
    {
        ProcessMeshCreation();
    }

    public void ProcessMeshCreation()
    {
        geometry = new InputGeometry();
        // Reset so a rebuild measures only the current colliders, not the previous build's extent.
        bordersUndefined = true;

        outlinePolygons = new UPolygon[outlines.Length];

        for (int i = 0; i < outlines.Length; i++)
        {
            outlinePolygons[i] = new UPolygon();
            outlinePolygons[i].points = new Vector2[outlines[i].points.Length];
            List<Point> pointsList = new List<Point>(outlinePolygons[i].points.Length);
            for (int j = 0; j < outlines[i].points.Length; j++)
            {
                // Only the collider's local position is added, so its transform's rotation and
                // scale do not affect these points.
                outlinePolygons[i].points[j] = outlines[i].points[j] + (Vector2)outlines[i].transform.localPosition;
                Point point = new Point(outlinePolygons[i].points[j]);
                CheckBounds(point);
                pointsList.Add(point);
            }
            geometry.AddRing(pointsList);
        }

        holePolygons = new UPolygon[holes.Length];
        for (int i = 0; i < holes.Length; i++)
        {
            holePolygons[i] = new UPolygon();
            holePolygons[i].points = new Vector2[holes[i].points.Length];
            List<Point> pointsList = new List<Point>(holePolygons[i].points.Length);
            for (int j = 0; j < holes[i].points.Length; j++)
            {
                holePolygons[i].points[j] = holes[i].points[j] + (Vector2)holes[i].transform.localPosition;
                Point point = new Point(holePolygons[i].points[j]);
                CheckBounds(point);
                pointsList.Add(point);
            }
            geometry.AddRingAsHole(pointsList);
        }

        // A zero in either setting skips the extra points, leaving a triangulation of the ring
        // vertices alone.
        if (boxDistance != 0 && circleDistance != 0)
        {
            // Walks the bounding box in steps of boxDistance; with minX 0, maxX 2 and boxDistance
            // 1, cells start at x 0 and 1, giving centres 0.5 and 1.5.
            for (float i = minX; i < maxX;)
            {
                for (float j = minY; j < maxY;)
                {
                    Vector2 origCoord = new Vector2(i, j) + Vector2.one * boxDistance * 0.5f;
                    float angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);
                    // Each candidate lands at a random angle and a random distance up to
                    // circleDistance from its cell centre.
                    float radius = UnityEngine.Random.Range(0f, circleDistance);
                    Vector2 deviation = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
                    deviation += origCoord;
                    bool inAnyContour = false;
                    for (int k = 0; k < outlinePolygons.Length; k++)
                    {
                        if (outlinePolygons[k].PointInPolygon(deviation))
                        {
                            inAnyContour = true;
                            break; // dot it's inside contour
                        }
                    }
                    bool inHole = false;
                    for (int k = 0; k < holes.Length; k++)
                    {
                        if (holePolygons[k].PointInPolygon(deviation))
                        {
                            inHole = true;
                            break;
                        }
                    }
                    // A candidate is kept only if some outline contains it and no hole does.
                    if (inAnyContour && !inHole)
                    {
                        geometry.AddPoint(deviation.x, deviation.y);
                    }
                    j += boxDistance;
                }
                i += boxDistance;
            }
        }

        meshRepresentation = new TriangleNet.Mesh();
        meshRepresentation.Triangulate(geometry);

        // Every vertex gets z 0, so the resulting mesh lies flat in the XY plane.
        Dictionary<int, float> zByVertexId = new Dictionary<int, float>();
        foreach (KeyValuePair<int, Vertex> item in meshRepresentation.vertices)
        {
            zByVertexId.Add(item.Key, 0);
        }

        int nextVertexNumber = 0;
        // Vertices are not shared between triangles: each triangle appends three new ones, so the
        // vertex count is three times the triangle count.
        List<Vector3> verticesList = new List<Vector3>(meshRepresentation.triangles.Count * 3);
        List<int> trianglesIndicesList = new List<int>(meshRepresentation.triangles.Count * 3);
        foreach (KeyValuePair<int, Triangle> item in meshRepresentation.triangles)
        {
            Triangle tri = item.Value;
            Vertex vert0 = tri.GetVertex(0);
            Vertex vert1 = tri.GetVertex(1);
            Vertex vert2 = tri.GetVertex(2);
            Vector3 vector0 = new Vector3((float)vert0.x, (float)vert0.y, zByVertexId[vert0.id]);
            Vector3 vector1 = new Vector3((float)vert1.x, (float)vert1.y, zByVertexId[vert1.id]);
            Vector3 vector2 = new Vector3((float)vert2.x, (float)vert2.y, zByVertexId[vert2.id]);
            verticesList.Add(vector0);
            verticesList.Add(vector1);
            verticesList.Add(vector2);

            // Indices are added in reverse order, which reverses each triangle's winding and so
            // which side Unity treats as the front face.
            trianglesIndicesList.Add(nextVertexNumber + 2);
            trianglesIndicesList.Add(nextVertexNumber + 1);
            trianglesIndicesList.Add(nextVertexNumber + 0);
            nextVertexNumber += 3;
        }

        // A rebuild frees the mesh it replaces.
        if (mesh != null)
        {
            Destroy(mesh);
        }
        mesh = new Mesh();
        mesh.vertices = verticesList.ToArray();
        int[] tri2 = trianglesIndicesList.ToArray();
        mesh.triangles = tri2;

        if (colorizeMode == ColorizeMode.ColorEachTriangleRandomColorOfTwo)
        {
            // The color array matches the vertex count because each triangle owns exactly three
            // consecutive vertices.
            Color[] cols = new Color[tri2.Length];
            for (int i = 0; i < tri2.Length - 2;)
            {
                // One random blend per triangle; a value of 0.25 gives a color three quarters
                // meshColor and one quarter meshColor2, shared by all three vertices.
                Color c = Color.Lerp(meshColor, meshColor2, UnityEngine.Random.Range(0.0f, 1.0f));
                cols[i + 0] = c;
                cols[i + 1] = c;
                cols[i + 2] = c;
                i += 3;
            }
            mesh.colors = cols;
        }

        // Requires a MeshFilter and a MeshRenderer on the same GameObject.
        GetComponent<MeshFilter>().mesh = mesh;
        MeshRenderer mr = GetComponent<MeshRenderer>();
        // The renderer's sorting layer and order come from the inspector fields, controlling draw
        // order against other 2D renderers.
        mr.sortingLayerName = sortinLayerName;
        mr.sortingOrder = sortinLayerID;
        mr.material = material;
        mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mr.receiveShadows = false;
        mr.useLightProbes = false;
        mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
    }


}
