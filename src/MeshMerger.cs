/*
 * Combines several skinned meshes found under this object into one skinned mesh on a new child.
 * CreateMeshes gathers the base meshes plus named children of m_meshGroup, and
 * CreateMergedSkinnedMeshRenderer concatenates their vertices, triangles and optional channels
 * while merging bones by name. A per-source lookup from local to merged bone index is built into
 * m_boneLookUp first and then read by TransferBoneWeights, so it must be complete before any
 * weights are copied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeshMerger : MonoBehaviour
{
    // --------------------- Members
    //
    [SerializeField]
    private SkinnedMeshRenderer[] m_basePartMeshes;

    [SerializeField]
    private Transform m_meshGroup;

    /// <summary>
    /// One dictionary per source, in source order, from that source's bone index to the merged bone
    /// index; rebuilt on every merge.
    /// </summary>
    List<Dictionary<int, int>> m_boneLookUp;

    // ------------------- Methods
    //
    public void CreateMeshes(string[] names)
    {
        // Base meshes come first, so source 0, whose root bone and material the merged renderer
        // takes, is the first base mesh when any exist.
        List<SkinnedMeshRenderer> allMeshes = new List<SkinnedMeshRenderer>(m_basePartMeshes);
        for (int nameIndex = 0; nameIndex < names.Length; ++nameIndex)
        {
            try
            {
                // A name matching no child makes meshObject null, so GetComponent throws; the
                // catch logs the name, skips that mesh and the merge continues.
                Transform meshObject = m_meshGroup.Find(names[nameIndex].Trim());
                SkinnedMeshRenderer smr = meshObject.GetComponent<SkinnedMeshRenderer>();
                allMeshes.Add(smr);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.NullReferenceException("Invalid mesh name '" + names[nameIndex].Trim() + "'.", e), this);
            }
        }

        var meshObj = CreateMergedSkinnedMeshRenderer(allMeshes.ToArray());

        // An identity local transform keeps the merged mesh aligned with this object, whose
        // hierarchy holds the bones.
        meshObj.transform.parent = transform;
        meshObj.transform.localPosition = Vector3.zero;
        meshObj.transform.localRotation = Quaternion.identity;
        meshObj.transform.localScale = Vector3.one;
    }


    GameObject CreateMergedSkinnedMeshRenderer(SkinnedMeshRenderer[] sources)
    {

        List<Vector3> combinedVertices = new List<Vector3>();
        List<int> combinedTriangles = new List<int>();
        List<Vector2> combinedUv = new List<Vector2>();
        List<Vector2> combinedUv2 = new List<Vector2>();
        List<Vector3> combinedNormals = new List<Vector3>();
        List<Color> combinedColors = new List<Color>();
        List<BoneWeight> combinedBoneWeights = new List<BoneWeight>();
        List<Matrix4x4> combinedBindPoses = new List<Matrix4x4>();
        List<Transform> combinedBones = new List<Transform>();

        // create look-up of bones to bone indices in merged mesh 
        m_boneLookUp = new List<Dictionary<int, int>>();
        for (int source_i = 0; source_i < sources.Length; ++source_i)
        {
            Dictionary<int, int> boneLookUp = CreateBoneList(
               sources[source_i].bones,
               sources[source_i].sharedMesh.bindposes,
               ref combinedBones,
               ref combinedBindPoses
               );
            m_boneLookUp.Add(boneLookUp);
        }

        bool hasUv = false;
        bool hasUv2 = false;
        bool hasColors = false;
        bool hasNormals = false;
        for (int source_i = 0; source_i < sources.Length; ++source_i)
        {
            hasUv = hasUv || sources[source_i].sharedMesh.uv.Length > 0;
            hasUv2 = hasUv2 || sources[source_i].sharedMesh.uv2.Length > 0;
            hasColors = hasColors || sources[source_i].sharedMesh.colors.Length > 0;
            hasNormals = hasNormals || sources[source_i].sharedMesh.normals.Length > 0;
        }

        int index_0 = 0;
        for (int source_i = 0; source_i < sources.Length; ++source_i)
        {
            Mesh sourceMesh = sources[source_i].sharedMesh;
            combinedVertices.AddRange(sourceMesh.vertices);
            for (int vertex_i = 0; vertex_i < sourceMesh.vertexCount; ++vertex_i)
            {
                // Weights are remapped through this source's lookup so their indices refer to the
                // merged bone list.
                combinedBoneWeights.Add(TransferBoneWeights(sourceMesh.boneWeights[vertex_i], source_i));
            }

            for (int triangle_i = 0; triangle_i < sourceMesh.triangles.Length; ++triangle_i)
            {
                // Indices are offset by the vertices of earlier sources: if the first has 100
                // vertices, index 0 of the second becomes 100.
                combinedTriangles.Add(sourceMesh.triangles[triangle_i] + index_0);
            }
            index_0 += sourceMesh.vertexCount;

            // When any source has a channel, every source adds exactly vertexCount entries to it,
            // padding with defaults (zero UVs and normals, transparent black colors) so channels
            // stay aligned with the vertices.
            if (hasUv)
            {
                if (sourceMesh.uv.Length == sourceMesh.vertexCount)
                {
                    combinedUv.AddRange(sourceMesh.uv);
                }
                else
                {
                    combinedUv.AddRange(new Vector2[sourceMesh.vertexCount]);
                }
            }
            if (hasUv2)
            {
                if (sourceMesh.uv2.Length == sourceMesh.vertexCount)
                {
                    combinedUv2.AddRange(sourceMesh.uv2);
                }
                else
                {
                    combinedUv2.AddRange(new Vector2[sourceMesh.vertexCount]);
                }
            }
            if (hasColors)
            {
                if (sourceMesh.colors.Length == sourceMesh.vertexCount)
                {
                    combinedColors.AddRange(sourceMesh.colors);
                }
                else
                {
                    combinedColors.AddRange(new Color[sourceMesh.vertexCount]);
                }
            }
            if (hasNormals)
            {
                if (sourceMesh.normals.Length == sourceMesh.vertexCount)
                {
                    combinedNormals.AddRange(sourceMesh.normals);
                }
                else
                {
                    combinedNormals.AddRange(new Vector3[sourceMesh.vertexCount]);
                }
            }
        }

        Mesh combinedMesh = new Mesh();
        combinedMesh.name = "MergedMesh";
        combinedMesh.vertices = combinedVertices.ToArray();
        // Vertices are set first so these indices refer to existing vertices; all triangles form
        // one submesh, which takes the first source's material.
        combinedMesh.triangles = combinedTriangles.ToArray();
        combinedMesh.boneWeights = combinedBoneWeights.ToArray();
        combinedMesh.bindposes = combinedBindPoses.ToArray();
        if (hasColors)
        {
            combinedMesh.colors = combinedColors.ToArray();
        }
        if (hasNormals)
        {
            combinedMesh.normals = combinedNormals.ToArray();
        }
        if (hasUv)
        {
            combinedMesh.uv = combinedUv.ToArray();
        }
        if (hasUv2)
        {
            combinedMesh.uv2 = combinedUv2.ToArray();
        }

        combinedMesh.Optimize();
        combinedMesh.RecalculateBounds();
        // Only recalculated when no source had normals; padded zero normals are otherwise kept.
        if (!hasNormals)
        {
            combinedMesh.RecalculateNormals();
        }


        GameObject gameObject = new GameObject("mergedMesh");
        gameObject.layer = this.gameObject.layer;

        SkinnedMeshRenderer r = gameObject.AddComponent<SkinnedMeshRenderer>();
        // This order matches the merged indices in boneWeights and the bind poses, which were
        // collected alongside.
        r.bones = combinedBones.ToArray();
        // The root bone is looked up by the first source's root bone name within this object's
        // hierarchy.
        r.rootBone = FindBoneByName(transform, sources[0].rootBone.name);
        r.sharedMesh = combinedMesh;
        r.material = sources[0].sharedMaterial;
        r.localBounds = combinedMesh.bounds;

        // Merged mesh should always be animated, even when culled
        var animator = GetComponent<Animator>();
        animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

        return gameObject;
    }


    /// <summary>
    /// Appends each input bone not yet present by name, using the same-named transform under this
    /// object and the input's bind pose. Example: [Hip, Spine] maps 0 to 0 and 1 to 1; a later
    /// [Spine, Head] maps 0 to 1 and 1 to 2, with Spine keeping the first bind pose.
    /// </summary>
    private Dictionary<int, int> CreateBoneList(Transform[] inputBones, Matrix4x4[] inputBindPoses, ref List<Transform> targetBoneList, ref List<Matrix4x4> targetBindPoses)
    {
        Dictionary<int, int> boneLookUp = new Dictionary<int, int>();
        for (int i = 0; i < inputBones.Length; ++i)
        {
            // find bone in targetBoneList
            int boneIndex = targetBoneList.FindIndex(t => t != null && t.name == inputBones[i].name);

            // A bone not found under this object is stored as null, and since the search skips
            // nulls, a later source with that name adds another entry.
            if (boneIndex < 0)
            {
                targetBoneList.Add(FindBoneByName(transform, inputBones[i].name));
                targetBindPoses.Add(inputBindPoses[i]);
                boneIndex = targetBoneList.Count - 1;
            }
            boneLookUp.Add(i, boneIndex);
        }
        return boneLookUp;
    }

    /// <param name="root">Root transform that should be searched in</param>
    /// <param name="name">Name of bone object in hierarchy</param>
    private Transform FindBoneByName(Transform root, string name)
    {
        // Transform.Find checks the direct children; otherwise the search goes depth first and
        // returns the first match, so root itself is never returned.
        Transform result = root.Find(name);
        if (result != null)
        {
            return result;
        }

        Transform child;
        for (int i = 0; i < root.childCount; ++i)
        {
            child = root.GetChild(i);
            result = FindBoneByName(child, name);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }


    /// <param name="sourceMeshIndex">Index of mesh where the sourceWeight came from</param>
    private BoneWeight TransferBoneWeights(BoneWeight sourceWeight, int sourceMeshIndex)
    {
        // All four slots are remapped, zero-weight ones too, so each index must be a key in the
        // lookup or the dictionary indexer throws KeyNotFoundException.
        BoneWeight targetWeight = new BoneWeight
        {
            boneIndex0 = m_boneLookUp[sourceMeshIndex][sourceWeight.boneIndex0],
            boneIndex1 = m_boneLookUp[sourceMeshIndex][sourceWeight.boneIndex1],
            boneIndex2 = m_boneLookUp[sourceMeshIndex][sourceWeight.boneIndex2],
            boneIndex3 = m_boneLookUp[sourceMeshIndex][sourceWeight.boneIndex3],
            weight0 = sourceWeight.weight0,
            weight1 = sourceWeight.weight1,
            weight2 = sourceWeight.weight2,
            weight3 = sourceWeight.weight3
        };

        return targetWeight;
    }


    void OnDrawGizmos()
    {
        // GetComponentInChildren also checks this object; the box uses the renderer's world-space
        // bounds.
        var mesh = GetComponentInChildren<SkinnedMeshRenderer>();
        if (mesh == null) return;

        Bounds bounds = mesh.bounds;
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }
}
