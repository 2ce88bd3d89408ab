using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RiggedMeshCreatorTest : MonoBehaviour {

	[SerializeField] private SkinnedMeshRenderer[] m_partMeshes;
	
	//converts bone indices of rendereres to new list
	private List<Dictionary<int, int>> m_boneLookUp;

	void Start(){
		GameObject newChassis = CreateMergedSkinnedMeshRenderer(m_partMeshes);
		newChassis.transform.parent = transform;
		newChassis.transform.localPosition = Vector3.zero;
		newChassis.transform.localRotation = Quaternion.identity;
		newChassis.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Merges the parts into one skinned mesh that shares one bone list. Vertex attributes are
	/// padded so all the arrays line up.
	/// </summary>
	private GameObject CreateMergedSkinnedMeshRenderer(SkinnedMeshRenderer[] sources) {
		List<Vector3> vertexList = new List<Vector3>();
		List<int>	  indexList  = new List<int>();

		List<Vector2> uvList1 = new List<Vector2>();
		List<Vector2> uvList2 = new List<Vector2>();

		List<Vector3> normalList = new List<Vector3>();
		List<Color>   colorList  = new List<Color>();
		List<BoneWeight> boneWeightList = new List<BoneWeight>();
		
		List<Matrix4x4>	bindPoses  = new List<Matrix4x4>();
		
		List<Transform>	targetBoneList  = new List<Transform>();

		
		
		m_boneLookUp = new List<Dictionary<int, int>>();
		
		// Loop over all sources to create a single list
		// (due to how Unity API works there is no other way...)
		for(int i = 0; i < sources.Length; i++) {
			
			// add all main bones to the list and a look up table
			Dictionary<int, int> newLookUp = CreateBoneList( sources[i].bones, 
															sources[i].sharedMesh.bindposes, 
															ref targetBoneList, ref bindPoses);
			m_boneLookUp.Add(newLookUp); // for each source mesh
		}
		
		//for creating the final mesh, the source lists need to have the same structure. 
		//Check if each source mesh has the needed data. If not fill it with null values and add it.
		//Only attributes needed by other objects are processed.
		
		bool dataUV 	= false;
		bool dataUV2 	= false;
		bool dataColors = false;
		bool dataNormals= false;
		
		//check usage of each attribute in every mesh
		for(int i = 0; i < sources.Length; i++) {
			// An attribute is kept if any source mesh has it. Meshes without it get zero-filled
			// entries.
			dataUV 		= dataUV		|| (sources[i].sharedMesh.uv.Length > 0);
			dataUV2 	= dataUV2		|| (sources[i].sharedMesh.uv2.Length > 0);
			dataColors 	= dataColors	|| (sources[i].sharedMesh.colors.Length > 0);
			dataNormals = dataNormals	|| (sources[i].sharedMesh.normals.Length > 0);
		}
		
		// only index offset has to be saved.
		int indexOffset = 0;
		for(int i = 0; i < sources.Length; i++) {
			
			Mesh m = sources[i].sharedMesh;
			
			vertexList.AddRange(m.vertices);
			
			for (int n = 0; n < m.vertexCount; n++) { 
				// The weights are remapped from each source's bone indices to indices in the
				// shared list.
				boneWeightList.Add(TransferBoneWeights(m.boneWeights[n], i)); 
			}
			
			for(int n = 0; n < m.triangles.Length; n++) {
				indexList.Add(m.triangles[n] + indexOffset);
			}
			
			// Every later mesh's triangle indices are shifted by the vertices added before it.
			// With meshes of 100 and 50 vertices, the second starts at 100.
			indexOffset += m.vertexCount; 
			
			if(dataUV){
				if(m.uv.Length == m.vertexCount){
					uvList1.AddRange(m.uv);
				} else {
					uvList1.AddRange(new Vector2[m.vertexCount]);
				}
			}
			
			if(dataUV2){
				if(m.uv2.Length == m.vertexCount){
					uvList2.AddRange(m.uv2);
				} else {
					uvList2.AddRange(new Vector2[m.vertexCount]);
				}
			}
			
			if(dataColors){
				if(m.colors.Length == m.vertexCount){
					colorList.AddRange(m.colors);
				} else {
					colorList.AddRange(new Color[m.vertexCount]);
				}
			}
			
			if(dataNormals){
				if(m.normals.Length == m.vertexCount){
					normalList.AddRange(m.normals);
				} else {
					normalList.AddRange(new Vector3[m.vertexCount]);
				}
			}
		}
		
		// Create the final mesh and populate the vertex data arrays
		Mesh mergedMesh = new Mesh();
		mergedMesh.name = "MergedMesh";
		mergedMesh.vertices = vertexList.ToArray();
		mergedMesh.triangles = indexList.ToArray();
		
		mergedMesh.boneWeights = boneWeightList.ToArray();
		mergedMesh.bindposes = bindPoses.ToArray();

		if(dataColors){
			mergedMesh.colors = colorList.ToArray();
		}
		if(dataNormals){
			mergedMesh.normals = normalList.ToArray();
		}
		if(dataUV){
			mergedMesh.uv = uvList1.ToArray();
		}
		if(dataUV2){
			mergedMesh.uv2 = uvList2.ToArray();
		}

		// Normals are recalculated after the copy, so the normals copied from the sources are
		// overwritten.
		mergedMesh.Optimize();
		mergedMesh.RecalculateBounds();
		mergedMesh.RecalculateNormals();

		// Create the GameObject to host the renderer and transfer the SkinnedMeshRenderer BoneWeight[] bones list over
		GameObject mergedGO = new GameObject("mergedMesh");
		mergedGO.layer = gameObject.layer;
		
		SkinnedMeshRenderer	renderer = mergedGO.AddComponent<SkinnedMeshRenderer>();

		//transfer bones (not only one source - we need the whole lists)
		renderer.bones = targetBoneList.ToArray();
	
		// Set root bone
		renderer.rootBone = FindBoneByName(transform, sources[0].rootBone.name);
		renderer.sharedMesh = mergedMesh;
		// Only the first source's material is used for the whole merged mesh.
		renderer.material = sources[0].sharedMaterial;

		renderer.localBounds = mergedMesh.bounds;
		
		Animator anim = GetComponent<Animator>();
		anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;


		return mergedGO;
	}

	//shared Usage of bones between different skinned meshes is not allowed. Create a new bone list. 
	//Lookup is necassary to transfer bone connections.
	/// <summary>
	/// Creates the bone list.
	/// </summary>
	/// <returns>
	/// look up for bone indices. Example[0] = 1, means first entry of source bone list now points to 
	/// </returns>
	Dictionary<int, int> CreateBoneList(Transform[] inputBones, Matrix4x4[] inputBindPoses, ref List<Transform> targetBoneList, ref List<Matrix4x4> targetBindPoses){

		Dictionary<int, int> lookUpBoneIDsToSharedArray = new Dictionary<int, int>();

		for(int i = 0; i < inputBones.Length; i++){
			// Bones are merged by name. The first occurrence wins, and later duplicates reuse its
			// index and bind pose.
			int targetIndex = targetBoneList.FindIndex(t => t.name == inputBones[i].name);
			
			if(targetIndex < 0){
				//bones within the scene hierarchy are not transferred properly. search list for matching objects instead
				targetBoneList.Add(FindBoneByName(transform, inputBones[i].name));
				
				Debug.Log("Found bone: " + inputBones[i].name, targetBoneList[targetBoneList.Count -1]);
				
				// The bind pose is added in step with the bone, so the two lists keep matching
				// indices.
				targetBindPoses.Add(inputBindPoses[i]);
				targetIndex = targetBoneList.Count - 1;
			}
			
			//for bone indices, Add if difference, increment output, etc.
			lookUpBoneIDsToSharedArray.Add(i, targetIndex);
		}
		
		return lookUpBoneIDsToSharedArray;
	}
	
	/// <summary>
	/// Depth-first search by name through all descendants. Returns null if nothing matches.
	/// </summary>
	Transform FindBoneByName(Transform root, string name){
	
		Transform bone = root.Find(name);
		
		if(bone != null){
			return bone;
		} else {
			for(int i = 0; i<root.childCount; i++){
				bone = FindBoneByName(root.GetChild(i), name);
				
				if(bone != null){
					return bone;
				}
			}
		}
		return null;
	}

	BoneWeight TransferBoneWeights(BoneWeight sourceWeight, int sourceIndex){
		BoneWeight output = new BoneWeight {
			boneIndex0 = m_boneLookUp[sourceIndex][sourceWeight.boneIndex0],
			boneIndex1 = m_boneLookUp[sourceIndex][sourceWeight.boneIndex1],
			boneIndex2 = m_boneLookUp[sourceIndex][sourceWeight.boneIndex2],
			boneIndex3 = m_boneLookUp[sourceIndex][sourceWeight.boneIndex3],
			
			weight0 = sourceWeight.weight0,
			weight1 = sourceWeight.weight1,
			weight2 = sourceWeight.weight2,
			weight3 = sourceWeight.weight3
		};
		
		return output;
	}

	void OnDrawGizmos(){
		SkinnedMeshRenderer r = GetComponentInChildren<SkinnedMeshRenderer>();
		if(r == null){
			return;
		}
		Bounds bounds = r.bounds;

		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(bounds.center, bounds.size);
	}
}
