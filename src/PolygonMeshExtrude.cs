/*
 * Builds a 2D mesh from the outline of the object's polygon or box collider. The mesh can be a
 * flat fill triangulated from the outline, a jagged border strip extruded along each edge, or both
 * merged into one mesh. ProcessMeshCreation runs at Start, also in edit mode, and reads the
 * outline and makes sure a renderer and filter exist. It then picks the builders by the two flags
 * and writes vertex colours and renderer settings onto the filter's shared mesh. CreateExtrudeMesh
 * and CreateMesh each return a separate mesh; combineMeshes merges them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Start also runs in the editor, so the mesh is rebuilt when the scene is opened there.
/// </summary>
[ExecuteInEditMode]
public class PolygonMeshExtrude : MonoBehaviour
{	
    private MeshRenderer meshRenderer;
    private MeshFilter filter;
    public Material material;
    /// <summary>
    /// Range of the border's half-width on each side of an edge, in the collider's local units.
    /// </summary>
    public float extrudeMin;
    public float extrudeMax = 0.2f; 
    public string sortinLayerName;
    public int sortinLayerID;
    /// <summary>
    /// Range of the step length between border vertex pairs along an edge; shorter steps give more,
    /// finer teeth.
    /// </summary>
    public float distanceMin = 0.2f;
    public float distanceMax = 0.5f;
    public bool extrudeMesh = true;
    public bool createBasicMesh = true;
    [Tooltip("If false - will color mesh to meshColor. If true - will color each triangle in random color between meshColor and meshColor2")]
    public bool colorEachTriangleRandomColorOfTwo = false;
    public Color meshColor;
    public Color meshColor2;
    /// <summary>
    /// UsualRandom draws a new width for every step. EachSecondZero sets every second step to zero
    /// width, which gives alternating spikes.
    /// </summary>
    public enum ExtrudeAlgorithms {UsualRandom, EachSecondZero};
    public ExtrudeAlgorithms extrudeAlgorithm;

    void Start()
    { 
        ProcessMeshCreation();
    }

    public void ProcessMeshCreation()
    {
        Collider2D collider = GetComponent<Collider2D>();
        Vector2[] colliderPoints = null;

        // Only the exact collider types match; any other collider type leaves colliderPoints null.
        if (collider != null && collider.GetType() == typeof(PolygonCollider2D))
        {
            colliderPoints = (collider as PolygonCollider2D).points;
        }
        else if (collider != null && collider.GetType() == typeof(BoxCollider2D))
        {
            BoxCollider2D boxCollider = (BoxCollider2D)collider;
            Vector2 size = boxCollider.size;
            Vector2 offset = boxCollider.offset;
            // Example: size (2,1) with offset (0,0.5) gives yTop 1, yBottom 0, xLeft -1, xRight 1.
            float yTop = offset.y + size.y / 2.0f;
            float yBottom = offset.y - size.y / 2.0f;
            float xLeft = offset.x - size.x / 2.0f;
            float xRight = offset.x + size.x / 2.0f;
            Vector3 topLeft = new Vector2(xLeft, yTop);
            Vector3 topRight = new Vector2(xRight, yTop);
            Vector3 bottomLeft = new Vector2(xLeft, yBottom);
            Vector3 bottomRight = new Vector2(xRight, yBottom);
            // The corners are stored in order around the box's edge.
            colliderPoints = new Vector2[4];
            colliderPoints[0] = topLeft;
            colliderPoints[1] = topRight;
            colliderPoints[2] = bottomRight;
            colliderPoints[3] = bottomLeft;
        }

        if (colliderPoints == null)
        {
            Debug.Log("No collider found");
            return;
        }
        
        // A renderer is added only when none exists; the field is then re-read either way, so it
        // refers to the component that is actually on the object.
        if (meshRenderer == null && GetComponent<MeshRenderer>() == null)
        {          
            meshRenderer = gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        }

        meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.material = material;

        if (filter == null && GetComponent<MeshFilter>() == null)
        {
            filter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;       
        }

        filter = GetComponent<MeshFilter>();

        // The fill uses no position shift; with both flags off the filter gets an empty mesh.
        if (extrudeMesh && createBasicMesh)
        {
            List<Mesh> meshes = new List<Mesh>();
            meshes.Add(this.CreateExtrudeMesh(colliderPoints));
            meshes.Add(this.CreateMesh(colliderPoints, new Vector2()));
            filter.mesh = this.combineMeshes(meshes);
        }
        else if (createBasicMesh)
        {
            filter.mesh = this.CreateMesh(colliderPoints, new Vector2());
        }
        else if (extrudeMesh)
        {
            filter.mesh = this.CreateExtrudeMesh(colliderPoints);
        }
        else 
        {
            filter.mesh = new Mesh();     
        }

        // Unwelds the mesh: every triangle index gets its own vertex, so colours do not blend
        // across shared vertices. Example: 2 triangles sharing 2 of 4 vertices (6 indices) become
        // 6 vertices with indices 0..5.
        if (colorEachTriangleRandomColorOfTwo)
        {
            Vector3[] verts = new Vector3[filter.sharedMesh.triangles.Length];
            Vector2[] uvs = new Vector2[filter.sharedMesh.triangles.Length];
            Vector3[] normals = new Vector3[filter.sharedMesh.triangles.Length];
            int[] triangles = new int[filter.sharedMesh.triangles.Length];
            for (int i = 0; i < filter.sharedMesh.triangles.Length; i++)
            {
                verts[i] = filter.sharedMesh.vertices[filter.sharedMesh.triangles[i]];
                // The extruded border sets no uvs, so its vertices keep uv zero.
                if (filter.sharedMesh.uv.Length > 0)
                {
                    uvs[i] = filter.sharedMesh.uv[filter.sharedMesh.triangles[i]];
                }
                normals[i] = filter.sharedMesh.normals[filter.sharedMesh.triangles[i]];
                triangles[i] = i;
            }
            filter.sharedMesh.vertices = verts;
            filter.sharedMesh.uv = uvs;
            filter.sharedMesh.normals = normals;
            filter.sharedMesh.triangles = triangles;

            Color[] colors;
            colors = new Color[filter.sharedMesh.vertices.Length];
            // Steps by three over the unwelded vertices, giving each triangle one colour at a
            // random point between the two colours.
            for(int i = 0; i < filter.sharedMesh.vertices.Length - 2; i += 3)
            {
                Color tempColor =  Color.Lerp(meshColor, meshColor2, Random.Range(0f, 1f));
                colors[i] = tempColor;
                colors[i+1] = tempColor;
                colors[i+2] = tempColor;
            }
            filter.sharedMesh.colors = colors;
            
        }
        else{
            // Without unwelding, all vertices get the single base colour.
            Color[] colors;
            colors = new Color[filter.sharedMesh.vertices.Length];
            for(int i = 0; i < filter.sharedMesh.vertices.Length; i++)
            {
                colors[i] = meshColor;
            }
            filter.sharedMesh.colors = colors;
        }

        filter.sharedMesh.name = "CreatedMesh";
        // Sorting comes from the fields; shadows and light and reflection probes are switched off
        // for a flat 2D shape.
        meshRenderer.sortingLayerName = sortinLayerName; 
        meshRenderer.sortingOrder = sortinLayerID; 
        meshRenderer.material = material;
        meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRenderer.receiveShadows = false;
        meshRenderer.useLightProbes = false;
        meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
    }

    /// <summary>
    /// Combines in the object's own space: the renderer applies the object's position, rotation
    /// and scale, so none of them is baked into the vertices. The position is zeroed while
    /// combining and put back afterwards.
    /// </summary>
    public Mesh combineMeshes(List<Mesh> meshes)
    {
        Vector3 objetPos = gameObject.transform.position;
        gameObject.transform.position = Vector3.zero;

        // Identity matrices keep each mesh in its own local coordinates.
        CombineInstance[] combine = new CombineInstance[meshes.Count];
        int i = 0;
        foreach (Mesh mesh in meshes)
        {
            combine[i].mesh = mesh;
            combine[i].transform = Matrix4x4.identity;
            i++;
        }

        Mesh resultedMesh = new Mesh();
        // mergeSubMeshes true yields a single submesh, so one material covers both parts.
        resultedMesh.CombineMeshes(combine, true, true);

        gameObject.transform.position = objetPos;

        return resultedMesh;
    }

    /// <summary>
    /// Walks each edge, including the closing edge from the last point back to the first, from
    /// start to end in random steps. At each step it adds a vertex pair offset by the current width
    /// to either side of the edge. Each corner gets a zero-width pair, so the strips of
    /// neighbouring edges meet at the outline point.
    /// </summary>
    public Mesh CreateExtrudeMesh(Vector2[] poly)
    {   
        Mesh m = new Mesh();

        List<Vector3> verticesList = new List<Vector3>();
        
        for (int i = 0; i < poly.Length; i++)
        {
            Vector3 xy = poly[i];
            Vector3 xyNext;
            if (i == poly.Length - 1)
            {
                xyNext = poly[0];
            }
            else
            {
                xyNext = poly[i + 1];
            }

            Vector3 vectorLine = xyNext - xy;
            
            // (-y, x) is the left perpendicular; an edge along (1,0) gives up (0,1) and down
            // (0,-1).
            Vector3 vectorLineNormalUp = new Vector3(vectorLine.y * -1, vectorLine.x);
            Vector3 vectorLineNormalDown = new Vector3(vectorLineNormalUp.x * -1, vectorLineNormalUp.y * -1);

            int iterations = 0;
            float randomExtrude = Random.Range(extrudeMin, extrudeMax);

            verticesList.Add(new Vector3(xy.x, xy.y) + vectorLineNormalUp.normalized * 0f);
            verticesList.Add(new Vector3(xy.x, xy.y) + vectorLineNormalDown.normalized * 0f);

            Vector3 prevXY = xy;

            // The first step inside the loop therefore sees iterations 1 (random width) and the
            // next sees 2 (zero width under EachSecondZero).
            iterations++;

            bool lineEnded = false;
            while (!lineEnded)
            {
                float randomDistance = Random.Range(distanceMin, distanceMax);

                if (extrudeAlgorithm == ExtrudeAlgorithms.UsualRandom)
                {
                    randomExtrude = Random.Range(extrudeMin, extrudeMax);
                }
                else if (extrudeAlgorithm == ExtrudeAlgorithms.EachSecondZero)
                {
                    if (iterations % 2 == 0)
                    {
                        randomExtrude = 0;
                    }
                    else
                    {
                        randomExtrude = Random.Range(extrudeMin, extrudeMax);
                    }
                }

                // Steps while the remaining length exceeds the drawn step. Example: edge length 1
                // with steps 0.3 and 0.4 places pairs at 0.3 and 0.7; a next step of 0.35 exceeds
                // the remaining 0.3, so the edge ends at its corner.
                if ((xyNext - prevXY).sqrMagnitude > randomDistance * randomDistance)
                {
                    prevXY = prevXY + vectorLine.normalized * randomDistance;
                    verticesList.Add(prevXY + vectorLineNormalUp.normalized * randomExtrude);
                    verticesList.Add(prevXY + vectorLineNormalDown.normalized * randomExtrude);
                }
                else
                {
                    lineEnded = true;
                    verticesList.Add(new Vector3(xyNext.x, xyNext.y) + vectorLineNormalUp.normalized * 0f);
                    verticesList.Add(new Vector3(xyNext.x, xyNext.y) + vectorLineNormalDown.normalized * 0f);
                }

                iterations++;
            } 
        }

        Vector3[] verticesArray = verticesList.ToArray();
        // n vertices form n/2 pairs and n/2 - 1 quads of 6 indices, which is exactly (n-2)*3.
        // Example: n = 8 gives 18 indices for i = 0, 2, 4.
        int[] triArray = new int[(verticesArray.Length - 2) * 3];

        // Each two pairs of vertices (i, i+1, i+2, i+3) make two clockwise triangles. Pairs from
        // neighbouring edges are joined as well, and they share the same corner point.
        for (int i = 0; i < verticesArray.Length - 3; i += 2)
        {
            triArray[(i * 3) + 0] = i;
            triArray[(i * 3) + 1] = i + 3;
            triArray[(i * 3) + 2] = i + 1;

            triArray[(i * 3) + 3] = i;
            triArray[(i * 3) + 4] = i + 2;
            triArray[(i * 3) + 5] = i + 3;
        }

        m.vertices = verticesArray;
        m.triangles = triArray;
        // Normals and bounds are derived after the vertices and triangles are set.
        m.RecalculateNormals();
        m.RecalculateBounds();
        m.Optimize();

        return m;
    }

    /// <summary>
    /// Fills the outline with triangles from Triangulator. Each vertex is moved by posShift at z 0,
    /// and UVs map the outline's bounding box onto 0..1.
    /// </summary>
    public Mesh CreateMesh(Vector2[] vertices2D, Vector2 posShift)
    {
        // Use the triangulator to get indices for creating triangles
        Triangulator tr = new Triangulator(vertices2D);
        int[] indices = tr.Triangulate();

        // Create the Vector3 vertices
        Vector3[] vertices = new Vector3[vertices2D.Length];

        // The bounds start at the first point and widen over all points in the loop below.
        float leftUvShift = vertices2D[0].x;
        float bottomUvShift = vertices2D[0].y;

        float rightUvShift = vertices2D[0].x;
        float topUvShift = vertices2D[0].y;

        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = new Vector3(vertices2D[i].x + posShift.x, vertices2D[i].y + posShift.y, 0);

            if (vertices2D[i].x < leftUvShift)
            {
                leftUvShift = vertices2D[i].x;
            }
            if (vertices2D[i].x > rightUvShift)
            {
                rightUvShift = vertices2D[i].x;
            }
            if (vertices2D[i].y < bottomUvShift)
            {
                bottomUvShift = vertices2D[i].y;
            }
            if (vertices2D[i].y > topUvShift)
            {
                topUvShift = vertices2D[i].y;
            }
        }
        
        Mesh msh = new Mesh();

        for (int i = 0; i < indices.Length; i++)
        {
            // msh is new and empty here, so the offset is 0 and the indices keep their values.
            indices[i] += msh.vertices.Count();
        }
        msh.vertices = Enumerable.Concat(msh.vertices, vertices).ToArray();
        msh.triangles = Enumerable.Concat(msh.triangles, indices).ToArray();

        Vector2[] tempUv = new Vector2[vertices.Length];
        for (int i = 0; i < tempUv.Length; i++)
        {
            // With the zero shift passed by ProcessMeshCreation and bounds x -1..1, y 0..1, vertex
            // (0, 0.5) gets uv (0.5, 0.5).
            tempUv[i] = new Vector2((vertices[i].x - leftUvShift) / (rightUvShift - leftUvShift), (vertices[i].y - bottomUvShift) / (topUvShift - bottomUvShift));
        }
        msh.uv = tempUv;

        msh.RecalculateNormals();
        msh.RecalculateBounds();
        msh.Optimize();
        
        return msh;
    }
}
