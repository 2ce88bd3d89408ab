/*
 * Replaces a Unity terrain with a faceted mesh: heights are sampled on a jittered grid, each cell
 * is split into two triangles along a random diagonal, and every triangle gets its own vertices so
 * normals and colors stay flat per face. Colors come from the first splat texture or from raycast
 * occlusion. UpdateMesh is the entry point; it calls Initialize, compares a hash of the height
 * data with the last build, and regenerates only when they differ.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// Terrain: Low Poly Terrain script

[RequireComponent(typeof(Terrain))]
public class LowPolyTerrain : MonoBehaviour 
{
    [SerializeField]
    private Material m_lowPolyMaterial = null;

    [SerializeField]
    private int m_seed;

    /// <summary>
    /// Spacing of grid points in terrain units; with the terrain size it sets the grid resolution,
    /// which is limited to 16000 points in CreateMeshData.
    /// </summary>
    [Range(2f, 20f)]
    [SerializeField]
    private float m_gridWidth = 5.0f;

    /// <summary>
    /// Largest random offset of a grid point as a fraction of the cell width; 0.05 with width 5
    /// moves points up to 0.25 units on x and z.
    /// </summary>
    [Range(0f, 0.5f)]
    [SerializeField]
    private float m_gridNoise = 0.05f;

    [HideInInspector]
    [SerializeField]
    private float m_quantizeStep = 0.1f;

    [HideInInspector]
    [SerializeField]
    private bool m_quantizeHeight = false;

    /// <summary>
    /// Chooses between one splat color per triangle and per-vertex occlusion from raycasts.
    /// </summary>
    [SerializeField]
    private VertexColorMode m_vertexColorMode = VertexColorMode.SplatColor;

    [SerializeField]
    private float m_ambientOcclusionDist = 10f;

    /// <summary>
    /// Exponent applied to the unblocked fraction; values above 1 darken partly blocked vertices.
    /// </summary>
    [SerializeField]
    private float m_ambientOcclusionPower = 1.5f;

    /// <summary>
    /// The darkest result is 1 minus this value, so 0.9 keeps every channel at or above 0.1.
    /// </summary>
    [SerializeField]
    private float m_ambientOcclusionMax = 0.9f;

    /// <summary>
    /// Sampled per ring of rays from straight up (0) to near horizontal (1); its color weights each
    /// ring's share.
    /// </summary>
    [SerializeField]
    private Gradient m_ambientGradient = null;

    [SerializeField]
    private LayerMask m_aoCollisionLayerMask = default(LayerMask);

    TerrainData m_terrainData;

    /// <summary>
    /// Serialized so the generated object stays linked after a reload, while the cached component
    /// fields below are not serialized and must be fetched again.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    GameObject m_lowPolyTerrain;

    [HideInInspector]
    public bool autoUpdateMode = true;

    MeshFilter m_lowMeshFilter;
    MeshRenderer m_lowMeshRenderer;
    MeshCollider m_lowMeshCollider;

    /// <summary>
    /// One Mesh assigned to both the filter and the collider.
    /// </summary>
    Mesh m_lowMesh;

    int m_groundLayer;

    /// <summary>
    /// Height hash of the last build; zero makes the next comparison differ unless the current hash
    /// is also zero.
    /// </summary>
    int m_lastTerrainHash = 0;

    bool m_initialized = false;

    public enum VertexColorMode
    {
        SplatColor = 0,
        AmbientOcclusion = 1
    }

    public bool HasTerrainChanged
    {
        get { return true; }
    }

    public Mesh LowPolyMesh
    {
        get
        {
            if (m_initialized)
            {
                return m_lowMesh;
            }

            return null;
        }
    }

    public TerrainData GetTerrainData
    {
        get
        {
            return m_terrainData;
        }
    }

    void Start () 
    {
        	
	}

    /// <summary>
    /// Caches the terrain data and the Ground layer and disables the Terrain component so that only
    /// the generated mesh shows.
    /// </summary>
    void Initialize()
    {
        if (m_initialized && m_terrainData != null) return;

        // Store Ground layer
        m_groundLayer = LayerMask.NameToLayer("Ground");
       
        // Store reference to Terrain data
        Terrain currentTerrain = GetComponent<Terrain>();
        m_terrainData = currentTerrain.terrainData;

        // Disable real terrain, since we don't use it
        currentTerrain.enabled = false;

        // Disable self collider when playing (only needed for mesh generation in edit mode)
        if (Application.isPlaying)
        {
            GetComponent<Collider>().enabled = false;
        }

        m_initialized = true;
    }

    /// <summary>
    /// Returns whether the mesh was rebuilt. Initialize always leaves m_initialized true, so the
    /// decision rests on the hash comparison alone, and the hash is stored even when generation
    /// stops at the vertex limit.
    /// </summary>
    public bool UpdateMesh(bool previewQuality)
    {
        Initialize();
             
        // When creating a final mesh, reset last terrain hash code, since demands for quality are higher
        if (!previewQuality)
        {
            // Zeroing the stored hash makes a final-quality call rebuild even when the heights are
            // unchanged since a preview build.
            m_lastTerrainHash = 0;
        }

        // Check if we have any changes on the terrain (height)
        int currentTerrainHash = GetTerrainHeightHashCode();

        bool recreateMesh = !m_initialized || m_lastTerrainHash != currentTerrainHash;

        if (recreateMesh)
        {
            ProcessTerrainData(previewQuality);
            m_lastTerrainHash = currentTerrainHash;
        }
            
        return recreateMesh;
    }

    /// <summary>
    /// Makes a new object when none exists or the cached filter has lost its mesh (&amp;&amp; binds
    /// tighter than ||), otherwise re-fetches references that were not serialized. Generation
    /// always passes sameResolution false, so the grid follows m_gridWidth.
    /// </summary>
    void ProcessTerrainData(bool previewQuality)
    {
        // If we don't have a low poly terrain object, create one
        if (m_lowPolyTerrain == null || m_lowMeshFilter != null && m_lowMeshFilter.sharedMesh == null)
        {
            CreateLowPolyTerrainObject();
        }

        // Get mesh references, should be on gameObject
        else if (m_lowMeshFilter == null || m_lowMesh == null)
        {
            GetLowPolyTerrainObjectReferences();
        }

        // Generate the mesh
        CreateMeshData(false, previewQuality);
    }

    /// <summary>
    /// The object takes the terrain's position and rotation, so vertices computed in terrain space
    /// line up with the original terrain; its layer is the one Initialize cached.
    /// </summary>
    void CreateLowPolyTerrainObject()
    {
        // Low poly terrain gameobject is our centerpoint
        m_lowPolyTerrain = new GameObject(this.name + "_LowPoly");

        m_lowPolyTerrain.layer = m_groundLayer;

        // Only have hierarchy changes when in play mode
        if (Application.isPlaying)
        {
            m_lowPolyTerrain.transform.parent = this.transform;
        }
        else
        {
            m_lowPolyTerrain.transform.parent = null;
        }
        m_lowPolyTerrain.transform.position = transform.position;
        m_lowPolyTerrain.transform.rotation = transform.rotation;

        m_lowMeshFilter = Helper.Misc.GetComponent<MeshFilter>(m_lowPolyTerrain.gameObject, true);
        m_lowMeshRenderer = Helper.Misc.GetComponent<MeshRenderer>(m_lowPolyTerrain.gameObject, true);
        m_lowMeshCollider = Helper.Misc.GetComponent<MeshCollider>(m_lowPolyTerrain.gameObject, true);

        m_lowMesh = new Mesh();
        m_lowMeshFilter.sharedMesh = m_lowMesh;
        m_lowMeshCollider.sharedMesh = m_lowMesh;

        m_lowMeshRenderer.sharedMaterial = m_lowPolyMaterial;
    }

    void GetLowPolyTerrainObjectReferences()
    {
        m_lowMeshFilter = Helper.Misc.GetComponent<MeshFilter>(m_lowPolyTerrain.gameObject, true);
        m_lowMeshRenderer = Helper.Misc.GetComponent<MeshRenderer>(m_lowPolyTerrain.gameObject, true);
        m_lowMeshCollider = Helper.Misc.GetComponent<MeshCollider>(m_lowPolyTerrain.gameObject, true);

        m_lowMesh = m_lowMeshFilter.sharedMesh;
        m_lowMeshRenderer.sharedMaterial = m_lowPolyMaterial;
    }

    /// <summary>
    /// Vertices are stored at index = x * resolutionZ + z; each quad takes its corners from the
    /// current and previous row and column, and each triangle then gets three copies of its corners
    /// with a color and a UV.
    /// </summary>
    void CreateMeshData(bool sameResolution, bool previewQuality)
    {
        // Cleared first, so an early return at the vertex limit leaves the mesh empty.
        m_lowMesh.Clear();

        // Safe: Width cannot be 0
        if (m_gridWidth < 0.1f)
        {
            m_gridWidth = 0.1f;
        }

        // Heightmap samples are heightmapScale apart, so resolution minus one intervals give the
        // size; a 513 heightmap with scale 1 spans 512 units.
        float terrainSizeX = m_terrainData.heightmapScale.x * (m_terrainData.heightmapResolution - 1);
        float terrainSizeZ = m_terrainData.heightmapScale.z * (m_terrainData.heightmapResolution - 1);
        int resolutionX;
        int resolutionZ;

        float gridPosX;
        float gridPosZ;
        float gridPosY;

        float gridScaleX;
        float gridScaleZ;

        // Determine grid resolution
        if (sameResolution)
        {
            resolutionX = m_terrainData.heightmapResolution;
            resolutionZ = m_terrainData.heightmapResolution;
            gridScaleX = m_terrainData.heightmapScale.x;
            gridScaleZ = m_terrainData.heightmapScale.z;
        }
        else
        {
            // With size 512 and width 5, CeilToInt(102.4) - 1 gives 102 points per axis, 10404 in
            // all; width 4 gives 127 per axis and 16129 points, which exceeds the limit.
            resolutionX = Mathf.CeilToInt(terrainSizeX / m_gridWidth) - 1;
            resolutionZ = Mathf.CeilToInt(terrainSizeZ / m_gridWidth) - 1;
            gridScaleX = m_gridWidth;
            gridScaleZ = m_gridWidth;
        }

        int gridSize = resolutionX * resolutionZ;


        // Don't allow too many vertices.
        if (gridSize > 16000)
        {
            Debug.LogError("Cannot create mesh. Grid width too low, too many triangles!");
            return;
        }    

        // Set seed
        UnityEngine.Random.seed = m_seed;
  
        // Create initial vertex positions
        Vector3[] vertices = new Vector3[gridSize];
        // The fixed seed repeats jitter and diagonal choices for the same settings; SimpleAO draws
        // from the same random stream only at final quality, so in occlusion mode later diagonals
        // differ between preview and final builds.
        for (int x = 0; x < resolutionX; x++)
        {
            for (int z = 0; z < resolutionZ; z++)
            {
                int index = x * resolutionZ + z;
             
                // Find grid position
                gridPosX = x * gridScaleX;
                gridPosZ = z * gridScaleZ;
                
                // Add some random offset
                gridPosX += UnityEngine.Random.Range(-m_gridNoise, m_gridNoise) * gridScaleX;
                gridPosZ += UnityEngine.Random.Range(-m_gridNoise, m_gridNoise) * gridScaleZ;

                // Get height
                gridPosY = m_terrainData.GetInterpolatedHeight(gridPosX / terrainSizeX, gridPosZ / terrainSizeZ);

                // Heights are sampled at normalized coordinates by dividing the jittered position
                // by terrain size. Quantizing removes the remainder, so 3.27 with step 0.1 becomes
                // about 3.2.
                if (m_quantizeHeight)
                {
                    gridPosY -= gridPosY % m_quantizeStep;
                }
               
                // Create position at index, multiply x and z with heightmap scale.
                vertices[index] = new Vector3(gridPosX, gridPosY, gridPosZ);
            }
        }

        // Each of the (resolutionX - 1) * (resolutionZ - 1) quads adds six unshared vertices and
        // six indices, so this is the exact final length of every list below.
        int amountOfTriangles = (resolutionX - 1) * (resolutionZ - 1) * 6;

        // New vertices		
        List<Vector3> myVectorList = new List<Vector3>(amountOfTriangles);

        // Triangles		
        List<int> myTriangles = new List<int>(amountOfTriangles);

        // UV of the newly generated vertices
        List<Vector2> newUV = new List<Vector2>(amountOfTriangles);

        // Vertex colors
        List<Color> ambient = new List<Color>(amountOfTriangles);

        // Temporary int array
        int[] tempTriangles = new int[6] { 0, 1, 2, 3, 4, 5 };
        int dataIndex;

        // Vertex color
        Color vertexColor = Color.magenta;

        // Create triangles by looping the mesh vertices (avoid first and last row)
        for (int xIndex = 1; xIndex < resolutionX; xIndex++)
        {
            // Starting at 1 gives every quad a previous row and column; dataIndex is the quad's
            // corner at (x, z).
            for (int zIndex = 1; zIndex < resolutionZ; zIndex++)
            {
                dataIndex = xIndex * resolutionZ + zIndex;

                /* Two possible ways of splitting a quad into triangles:
                 * 
                 * A---B		C-B
                 * | \ |      |/|
                 * with C <-> or  A-C
                 * D---C		D-B
                */

                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    // Diagonal from (x-1, z-1) to (x, z); with resolutionZ 4 and dataIndex 5 the
                    // triangles are 0,1,5 and 5,4,0.
                    tempTriangles[0] = dataIndex - resolutionZ - 1;
                    tempTriangles[1] = dataIndex - resolutionZ;
                    tempTriangles[2] = dataIndex;
                    tempTriangles[3] = dataIndex;
                    tempTriangles[4] = dataIndex - 1;
                    tempTriangles[5] = dataIndex - resolutionZ - 1;
                }
                else
                {
                    // Diagonal from (x-1, z) to (x, z-1); in the same example the triangles are
                    // 0,1,4 and 4,1,5.
                    tempTriangles[0] = dataIndex - resolutionZ - 1;
                    tempTriangles[1] = dataIndex - resolutionZ;
                    tempTriangles[2] = dataIndex - 1;
                    tempTriangles[3] = dataIndex - 1;
                    tempTriangles[4] = dataIndex - resolutionZ;
                    tempTriangles[5] = dataIndex;
                }

                // For two triangles (quad)
                for (int i = 0; i < 2; i++)
                {
                    if (m_vertexColorMode == VertexColorMode.SplatColor)
                    {                      
                        // Summing the corners, then scaling x and z by 1/(3 * size) and y by zero,
                        // gives the triangle centroid in 0..1 terrain coordinates, so the whole
                        // triangle gets one splat color.
                        Vector3 averagePosition = vertices[tempTriangles[i * 3]] + vertices[tempTriangles[i * 3 + 1]] + vertices[tempTriangles[i * 3 + 2]];
                        averagePosition.Scale(new Vector3(1f / (3f * terrainSizeX), 0f, 1f / (3f * terrainSizeZ)));

                        // Get color from coordinates
                        vertexColor = GetColorFromCoordinates(averagePosition);
                    }

                    // For three vertices
                    for (int j = 0; j < 3; j++)
                    {
                        int vertexQuadIndex = i * 3 + j;
                        int index = tempTriangles[vertexQuadIndex];
                        myVectorList.Add(vertices[index]);

                        // Set color onto each vertex		
                        if (m_vertexColorMode == VertexColorMode.AmbientOcclusion)
                        {
                            // Each vertex copy is raycast on its own, so a grid corner is computed
                            // once for every triangle that touches it.
                            vertexColor = SimpleAO(vertices[index], previewQuality);
                        }

                        ambient.Add(vertexColor);

                        newUV.Add(new Vector2(vertices[index].x / terrainSizeX, vertices[index].z / terrainSizeZ));              
                    }
                }

                // These refer to the six vertices just appended for this quad.
                myTriangles.Add(myVectorList.Count - 6);
                myTriangles.Add(myVectorList.Count - 5);
                myTriangles.Add(myVectorList.Count - 4);
                myTriangles.Add(myVectorList.Count - 3);
                myTriangles.Add(myVectorList.Count - 2);
                myTriangles.Add(myVectorList.Count - 1);
            }
        }

        m_lowMesh.SetVertices(myVectorList);
        m_lowMesh.SetTriangles(myTriangles, 0);
        m_lowMesh.SetColors(ambient);
        m_lowMesh.SetUVs(0, newUV);
        // Since no vertex is shared, the recalculated normals are per face, which gives the flat
        // shading.
        m_lowMesh.RecalculateNormals();
        m_lowMesh.RecalculateBounds();
        m_lowMesh.Optimize();
        Debug.Log("Mesh generated");
    }

    /// <summary>
    /// Black when the terrain has no splat textures.
    /// </summary>
    Color GetColorFromCoordinates(Vector3 normalizedPosition)
    {
        // Do we have textures?
        if (m_terrainData.alphamapTextures.Length > 0)
        {
            return m_terrainData.alphamapTextures[0].GetPixelBilinear(normalizedPosition.x, normalizedPosition.z);
        }

        return Color.black;
    }

    /* RAYCAST AO */

    Color SimpleAO(Vector3 vertexPosition, bool previewQuality)
    {
        // If in preview quality, we don't process AO (save time)
        if (previewQuality) return Color.white;

        // Rays are cast on rings from straight up toward 89 degrees, each ring weighted by the
        // gradient, and the weighted share of unblocked rays is shaped by power and a floor; the
        // origin is first raised half a unit.
        vertexPosition += Vector3.up * 0.5f;

        RaycastHit info;

        // Quality!
        int horizontalSpheres = previewQuality ? 3 : 9;
        // At final quality rings are 89/9, about 9.9 degrees apart, and rings other than straight
        // up have 9 rays 40 degrees apart.
        int verticalSpheres = previewQuality ? 2 : 9;

        // Hide underground, assume max 89 since texture lookup issues...
        int verticalRange = 89;

        // Horizontal spacing
        float horizontalSpacing = 360f / horizontalSpheres;

        // Vertical Spacing
        float verticalSpacing = (float)verticalRange / verticalSpheres;
        Color vertexColor = Color.magenta;

        Vector3 colorVectorMax = Vector3.zero;
        Vector3 colorVectorMin = Vector3.zero;

        Vector3 colorTotal = Vector3.zero;

        Vector3 rayDirection = Vector3.zero;
        float xzPlaneLength;
        float radians;
        float radiansHorizontal;

        int setColor = 0;

        // Rays actually cast in a ring: 1 straight up, horizontalSpheres otherwise.
        int sphereSide = horizontalSpheres;

        float horizontalOffset = 0;

        // Create rays in 2 dimensions (spread in x/z axis, and rotate them in y axis
        // The ray pointing straight up is cast once, others in 360 degrees (not evenly spread, but random offset)
        for (float verticalAngle = 0; verticalAngle <= verticalRange; verticalAngle += verticalSpacing)
        {
            radians = verticalAngle * Mathf.Deg2Rad;

            xzPlaneLength = Mathf.Sin(radians);

            // The vertical angle is measured from straight up: y is its cosine and the horizontal
            // length is its sine.
            rayDirection.y = Mathf.Cos(radians);

            if (previewQuality)
            {
                colorTotal.x = 1f;
                colorTotal.y = colorTotal.x;
                colorTotal.z = colorTotal.x;
            }
            else
            {
                // Get color
                Color col = m_ambientGradient.Evaluate(verticalAngle / verticalRange);
                colorTotal.x = col.r;
                colorTotal.y = col.g;
                colorTotal.z = col.b;
            }

            // Straight up: 1 ray, otherwise 360 degrees
            sphereSide = (verticalAngle > 0) ? horizontalSpheres : 1;

            setColor = 0;

            // Random horizontal offset
            horizontalOffset = UnityEngine.Random.Range(0, horizontalSpacing * 0.25f);

            // Cast rays at 360 degrees horizontal
            for (float horizontalAngle = 0; horizontalAngle < (verticalAngle > 0 ? 360 : 1); horizontalAngle += horizontalSpacing)
            {
                // The random offset, up to a quarter of the spacing (10 degrees at 40), rotates
                // the whole ring.
                radiansHorizontal = (horizontalAngle + horizontalOffset) * Mathf.Deg2Rad;

                rayDirection.x = Mathf.Sin(radiansHorizontal) * xzPlaneLength;
                rayDirection.z = Mathf.Cos(radiansHorizontal) * xzPlaneLength;

                // Check for collision with the environment
                if (Physics.Raycast(vertexPosition - rayDirection * 2f, rayDirection, out info, m_ambientOcclusionDist, m_aoCollisionLayerMask, QueryTriggerInteraction.Ignore))
                {
                    // A ray starts two units behind the point along its own direction and counts
                    // as blocked if it hits a collider in the mask within m_ambientOcclusionDist,
                    // triggers ignored.
                    setColor++;
                }
            }

            Vector3 totalColor = colorTotal * (sphereSide - setColor);


            colorVectorMax += totalColor;

            colorVectorMin += colorTotal * sphereSide;
        }

        // Final color, black -> white
        colorVectorMax.x *= 1f / colorVectorMin.x;
        // The maximum sums weight times unblocked rays and the minimum sums weight times all rays,
        // so each channel becomes the weighted unblocked fraction, 0 when all are blocked and 1
        // when none are.
        colorVectorMax.y *= 1f / colorVectorMin.y;
        colorVectorMax.z *= 1f / colorVectorMin.z;

        // Half open with power 1.5 gives 0.5^1.5, about 0.354, which stays above the floor 1 - 0.9
        // = 0.1; fully blocked gives 0 and is raised to 0.1.
        colorVectorMax.x = Mathf.Max(1f - m_ambientOcclusionMax, Mathf.Pow(colorVectorMax.x, m_ambientOcclusionPower));
        colorVectorMax.y = Mathf.Max(1f - m_ambientOcclusionMax, Mathf.Pow(colorVectorMax.y, m_ambientOcclusionPower));
        colorVectorMax.z = Mathf.Max(1f - m_ambientOcclusionMax, Mathf.Pow(colorVectorMax.z, m_ambientOcclusionPower));
        
        vertexColor = new Color(colorVectorMax.x, colorVectorMax.y, colorVectorMax.z);
        return vertexColor;
    }

    /// <summary>
    /// Maps linearly so that (1 - maxPercentage) * 180 goes to 0 and (1 - minPercentage) * 180 goes
    /// to 180; with min 1 and max 0 it returns 180 minus the angle.
    /// </summary>
    float BringInRange(float vAngle, float minPercentage, float maxPercentage)
    {
        minPercentage = (1f - minPercentage) * 180f;
        maxPercentage = (1f - maxPercentage) * 180f;

        float dAngle = (-maxPercentage + vAngle) * 180 / (minPercentage - maxPercentage);

        return dAngle;
    }

    /* Returns an unique value that is only the same for the given terrain, when the terrain has not manually been altered */
    int GetTerrainHeightHashCode()
    {
        if (m_terrainData == null) return 0;

        // Resolution and scale fold into one number, so a change in terrain size normally changes
        // the hash.
        int tsHashCode = Mathf.RoundToInt(m_terrainData.heightmapResolution + m_terrainData.heightmapScale.x * 59f + m_terrainData.heightmapScale.y * 3209f - m_terrainData.heightmapScale.z * 17489f);

        int hmHashCode = 0;
        float[,] heightMap = m_terrainData.GetHeights(0, 0, m_terrainData.heightmapWidth, m_terrainData.heightmapHeight);
        for (int x = 0; x < heightMap.GetLength(0); x++)
        {
            for (int z = 0; z < heightMap.GetLength(1); z++)
            {
                // Normalized heights lie in 0..1, so each sample adds floor(height * 100), from 0
                // to 100; edits below a hundredth of the range, or ones that cancel in the sum,
                // can leave the hash unchanged.
                hmHashCode += Mathf.FloorToInt((heightMap[x, z] * 100) % 10000);
            }
        }

        return tsHashCode + hmHashCode;
    }
}
