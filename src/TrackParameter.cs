using UnityEngine;

/// <summary>
/// Holds only the prefab handed in at construction.
/// </summary>
public class TrackParameter {
	public GameObject m_prefab;

	public TrackParameter(GameObject prefab){
		m_prefab = prefab;
	}
}
