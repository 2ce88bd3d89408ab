/*
 * Holds a track's settings. On Awake it finds the start marker, the finish line and every
 * BikeTrigger among its children, then applies the lighting. The three ambient colors become a
 * trilight ambient setup, and a normalized sum of all four colors is published to shaders as
 * _OverallLight. Reset resets each trigger it found, so it depends on Awake having run first.
 */
using System;
using UnityEngine;

public class Track : MonoBehaviour
{
	
    [SerializeField]
    string m_name;
    [SerializeField]
    float m_trackRotation;


    // Lights.
    [SerializeField]
	Color m_sunLight;
	[SerializeField]
	Color m_ambientLightHigh;
	[SerializeField]
	Color m_ambientLightMid;
	[SerializeField]
	Color m_ambientLightLow;
	[SerializeField]
	float m_ambientIntensity = 1.0f;

	[SerializeField]
	GameObject m_terrain;

	TrackStartPosition m_startPosition;
	
	TrackFinishLine m_finishLine;

	BikeTrigger[] m_bikeTrigger;

	/// <summary>
	/// Callbacks are combined with +=, so registering the same one twice adds it twice.
	/// </summary>
	System.Action m_notifyOnFinish;

	public float TrackRotation
    {
        get { return m_trackRotation; }
    }

    public Transform StartTransform
    {
        get { return m_startPosition.transform; }
    }

    public Transform FinishTransform
    {
        get { return m_finishLine.transform; }
    }

    /// <summary>
    /// Returns the serialized m_name, not the GameObject's own name.
    /// </summary>
    public string name
    {
        get { return m_name; }
    }


	public GameObject terrain
	{
		get{ return m_terrain; }
		set{ m_terrain = value; }
	}

	public Color sunLight
	{
		get{ return m_sunLight; }

	}

	public Color ambientLightHigh
    {
		get{ return m_ambientLightHigh; }
	}

	public Color ambientLightMid
    {
		get{ return m_ambientLightMid; }
	}

	public Color ambientLightLow
    {
		get{ return m_ambientLightLow; }
	}

	public float ambientIntensity
	{
		get { return m_ambientIntensity; }
	}

	public void RegisterFinishCallback(System.Action callback){
		m_notifyOnFinish += callback;
	}

	public void Reset(){
		for(int i = 0; i < m_bikeTrigger.Length; ++i){
			m_bikeTrigger[i].Reset ();
		}
	}

	void Awake()
    {
		m_startPosition = GetComponentInChildren<TrackStartPosition>();
		m_finishLine = GetComponentInChildren <TrackFinishLine>();

		m_bikeTrigger = GetComponentsInChildren<BikeTrigger> ();


		// Set up lights
		RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
		RenderSettings.ambientSkyColor = m_ambientLightHigh;
		RenderSettings.ambientEquatorColor = m_ambientLightMid;
		RenderSettings.ambientGroundColor = m_ambientLightLow;
		RenderSettings.ambientIntensity = m_ambientIntensity;

		// Each channel sums the sun color and the three ambient colors; dividing by the largest
		// channel brings the brightest to 1, so sums of (2, 1, 0.5) become (1, 0.5, 0.25).
		Color sun = new Color ((sunLight.r + ambientLightHigh.r + ambientLightMid.r + ambientLightLow.r), (sunLight.g + ambientLightHigh.g + ambientLightMid.g + ambientLightLow.g), (sunLight.b + ambientLightHigh.b + ambientLightMid.b + ambientLightLow.b), 1.0f);
		sun = sun / sun.maxColorComponent;
		// The division also scaled alpha, so alpha is set back to 1.
		sun.a = 1.0f;
		Shader.SetGlobalColor ("_OverallLight", sun);
	}

	
}
