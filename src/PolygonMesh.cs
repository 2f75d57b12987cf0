/*
 * Turns the outline of a PolygonCollider2D into a filled, rendered mesh. Start reads the
 * collider's points and triangulates them into the mesh, with UVs spread across the outline's
 * bounding box. It then applies the two colours and disables the collider, leaving it only as the
 * source of the drawn shape. AddPointsToMesh creates any missing MeshRenderer or MeshFilter and
 * gives the renderer its own copy of material, and SetColors writes topColor and bottomColor into
 * that copy.
 */
using UnityEngine;
using System.Linq;

public class PolygonMesh : MonoBehaviour
{
    public Material material;
    public string sortinLayerName;
    public int sortinLayerID;
    public Color topColor;
    public Color bottomColor;

    Mesh msh;
    MeshRenderer meshRenderer;
    MeshFilter meshFilter;
    // Use this for initialization
    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();
        if (msh != null)
            msh.Clear();
        AddPointsToMesh(GetComponent<PolygonCollider2D>().points, Vector2.zero);
        SetColors();
        GetComponent<PolygonCollider2D>().enabled = false;
    }

    public void SetColors() {
        // The renderer's own copy takes the colours, so objects sharing material keep theirs.
        Material ownMaterial = GetComponent<MeshRenderer>().material;
        ownMaterial.SetColor("_Color2", topColor);
        ownMaterial.SetColor("_Color", bottomColor);
    }

    void AddPointsToMesh(Vector2[] vertices2D, Vector2 posShift)
    {
        Triangulator tr = new Triangulator(vertices2D);
        int[] indices = tr.Triangulate();

        Vector3[] vertices = new Vector3[vertices2D.Length];
        // The bounds are seeded from the first point, so the outline needs at least one point.
        // They are taken from the points before posShift is added.
        float uvMinX = vertices2D[0].x, uvMinY = vertices2D[0].y, uvMaxX = vertices2D[0].x, uvMaxY = vertices2D[0].y;
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = new Vector3(vertices2D[i].x + posShift.x, vertices2D[i].y + posShift.y, 0);
            if (vertices2D[i].x < uvMinX) {
                uvMinX = vertices2D[i].x;
            }
            if (vertices2D[i].x > uvMaxX) {
                uvMaxX = vertices2D[i].x;
            }
            if (vertices2D[i].y < uvMinY) {
                uvMinY = vertices2D[i].y;
            }
            if (vertices2D[i].y > uvMaxY) {
                uvMaxY = vertices2D[i].y;
            }
        }

        if (msh == null)
            msh = new Mesh();

        // correct triangle numbers
        for (int i = 0; i < indices.Length; i++)
        {
            // Moves the new triangle indices past the vertices already in the mesh: with 4
            // vertices present, a new triangle 0,1,2 becomes 4,5,6.
            indices[i] = indices[i] + msh.vertices.Count();
        }

        // append triangle indices
        msh.vertices = (msh.vertices.Concat(vertices)).ToArray();
        msh.triangles = (msh.triangles.Concat(indices)).ToArray();

        Vector2[] uvs = new Vector2[vertices.Length];
        for (int i = 0; i < uvs.Length; i++) {
            // Each UV is the point's position inside the bounding box. With x running from -2 to
            // 2, a point at x = 0 gets u = 0.5.
            uvs[i] = new Vector2((vertices[i].x - uvMinX) / (uvMaxX - uvMinX), (vertices[i].y - uvMinY) / (uvMaxY - uvMinY));
        }
        msh.uv = uvs;

        msh.RecalculateNormals();
        msh.RecalculateBounds();
        msh.Optimize();

        if (meshRenderer == null)
        {
            this.gameObject.AddComponent(typeof(MeshRenderer));
            meshRenderer = GetComponent<MeshRenderer>();
        }

        if (meshFilter == null)
        {
            meshFilter = this.gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
        }

        meshFilter.mesh = msh;

        meshRenderer.sortingLayerName = sortinLayerName;
        meshRenderer.sortingOrder = sortinLayerID;

        // Each renderer gets a new Material, so different PolygonMesh objects built from the same
        // material never share colours.
        meshRenderer.material = new Material(material);
        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRenderer.receiveShadows = false;
        meshRenderer.useLightProbes = false;
        meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
    }

}
