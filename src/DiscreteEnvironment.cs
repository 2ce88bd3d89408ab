/*
 * Builds a grid of cubes over the attached terrain, spaced every 4 units, each at a quantized
 * terrain height. Start samples heights into a cache and finds the largest height step between
 * neighbours along x. That step becomes every cube's height.
 */
using UnityEngine;

public class DiscreteEnvironment : MonoBehaviour
{
    private Terrain m_terrain;

    void Start()
    {
        m_terrain = GetComponent<Terrain>();
        GenerateBoxes();
    }

    private void GenerateBoxes()
    {
        GameObject source = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Collider collider = source.GetComponent<Collider>();
        collider.enabled = false;
        // Clones are made from this cube, so removing its collider leaves every clone without one.
        DestroyImmediate(collider);

        float grain = 4.0f;
        TerrainData data = m_terrain.terrainData;

        int sizeX = Mathf.RoundToInt(data.heightmapHeight * data.heightmapScale.x / grain);
        int sizeZ = Mathf.RoundToInt(data.heightmapWidth * data.heightmapScale.z / grain);

        float[,] cache = new float[sizeX, sizeZ];
        float maxHeightAbsDiff = 0.0f;
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                cache[x, z] = m_terrain.SampleHeight(new Vector3(x * grain, 0, z * grain));

                if(x > 0)
                {
                    // Only neighbours along x are compared; the result sets the cube height and
                    // its downward offset.
                    maxHeightAbsDiff = Mathf.Max(Mathf.Abs(cache[x, z] - cache[x - 1, z]),maxHeightAbsDiff);
                }
            }
        }

        Vector3 scale = new Vector3(grain, maxHeightAbsDiff, grain);
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                GameObject instance = GameObject.Instantiate(source);
                // A cube centred 0.75 of its height below the quantized height has its top a
                // quarter of that height below it.
                instance.transform.position = new Vector3(x * grain, QuantizeHeight(cache[x, z]) - 0.75f*maxHeightAbsDiff, z * grain);
                instance.transform.localScale = scale;
            }
        }

        Object.Destroy(source);
    }

    float QuantizeHeight(float height)
    {
        float minHeight = 0.0f;     //if needed calculate minimum and maximum from terrain size
        float maxHeight = 150.0f;
        int steps = 60;

        // 150 over 60 steps gives 2.5 per step: height 7.4 gives round(2.96) = 3 steps, returned
        // as 7.5.
        int stepsReached = Mathf.RoundToInt((height - minHeight) * steps / maxHeight);

        float heightInterval = maxHeight / steps;

        return stepsReached * heightInterval + minHeight;
    }
}
