/*
 * Obstacle that adds visual feedback to a hit. Awake parents a copy of the particle prefab under
 * the obstacle. Each accepted hit first reports the obstacle hit through the base class, then can
 * rock a duplicate of the mesh and fire a burst of particles sized by the impact force. OnReset
 * straightens the duplicate, stops the shake and clears the particles, then the base makes the
 * collider solid again.
 */
using UnityEngine;
using System.Collections;

public class TrackObstacleWithFeedback : TrackObstacle
{
	[SerializeField]
	bool m_shakeOnCrash;

	[SerializeField]
	float m_shakeStrength = 0.5f;
	[SerializeField]
	float m_shakeDuration = 0.75f;
	[SerializeField]
	float m_shakeFrequency = 3.0f;

    [SerializeField]
	GameObject m_particlePrefab;

	[SerializeField]
	float m_emissionCount = 2.0f;

	private ParticleSystem m_particleSystem;
	private bool m_initialized;
	private Transform m_shakeTransform;

	Renderer m_renderer;

	protected override void OnAwake()
	{
		Initialize();

		base.OnAwake();
	}

	public void Initialize()
	{
		m_renderer = GetComponent<Renderer>();
		if (m_particlePrefab != null)
        {
           	GameObject ps = GameObject.Instantiate(m_particlePrefab);
            // Setting parent keeps the world pose, so the prefab's own local position, rotation
            // and scale are saved first and reapplied relative to the obstacle.
            Vector3 pos = ps.transform.localPosition;
            Quaternion rotation = ps.transform.localRotation;
            Vector3 scale = ps.transform.localScale;
            ps.transform.parent = transform;
            ps.transform.localPosition = pos;
            ps.transform.localRotation = rotation;
            ps.transform.localScale = scale;
			m_particleSystem = ps.GetComponent<ParticleSystem>();
		}

		m_initialized = true;
	}

	protected override void OnReset()
	{
		if(m_initialized)
		{	
			if(m_shakeOnCrash)
			{
				if(m_shakeTransform != null)
				{
					m_shakeTransform.localRotation = Quaternion.identity;
				}
				StopCoroutine("Shake");
			}

            if(m_particleSystem != null)
            {
                m_particleSystem.Clear();
            }
		}
		
		base.OnReset();
	}

	/// <summary>
	/// Builds the duplicate only once, sharing the obstacle's mesh and material, then shows it and
	/// hides the original renderer, so the shake rotates a child while the obstacle's own transform
	/// and collider stay put.
	/// </summary>
	void CreateOrActivateShakeTransform(){
		if(m_shakeTransform == null){
			GameObject g = new GameObject("shakeMesh");
			m_shakeTransform = g.transform;
			m_shakeTransform.parent = transform;
			m_shakeTransform.localPosition = Vector3.zero;
			m_shakeTransform.localRotation = Quaternion.identity;
			m_shakeTransform.localScale = Vector3.one;
			MeshFilter mf = g.AddComponent<MeshFilter> ();
			MeshRenderer mr = g.AddComponent<MeshRenderer> ();
			mf.sharedMesh = GetComponent<MeshFilter> ().sharedMesh;
			mr.sharedMaterial = m_renderer.sharedMaterial;
		}
		m_shakeTransform.gameObject.SetActive (true);
		m_renderer.enabled = false;
	}

	public override void OnBikeEnter(bool isCollision){
		base.OnBikeEnter (isCollision);
		if(m_shakeOnCrash)
		{
			CreateOrActivateShakeTransform ();
			// Stopping any running shake first leaves only one coroutine writing the rotation.
			StopCoroutine ("Shake");
			StartCoroutine ("Shake", m_impact);
		}

		if(m_particleSystem != null)
        {
            m_particleSystem.transform.rotation = Quaternion.LookRotation(m_impact.speed, Vector3.up);
            // With force 16 and the default emission count of 2, particles start at speed 1.6 and
            // the burst emits 32 of them at time 0.
            m_particleSystem.startSpeed = m_impact.force * 0.1f;
            ParticleSystem.Burst burst = new ParticleSystem.Burst(0.0f, (short)(m_emissionCount * m_impact.force));
            m_particleSystem.emission.SetBursts(new ParticleSystem.Burst[]{ burst }, 1);
            m_particleSystem.Play();
		}
	}

	IEnumerator Shake(Impact impact)
    {
		// progress runs from 0 to 1 over m_shakeDuration seconds; the angle in degrees is
		// sin(progress × frequency × duration) × strength × force × (1 − progress)², so the
		// defaults with force 16 give an 8-degree envelope that fades to 0.
		float invDuration = 1.0f / m_shakeDuration;
		float progress = 0.0f;
		float frequencyMultiplier = m_shakeFrequency * m_shakeDuration;
		float shakeStrength = m_shakeStrength * impact.force;
		float randomOffset = Random.Range (0.0f, 3.14f);
        Vector2D dV = impact.speed.normalized;
        // This axis lies flat and at right angles to the travel direction, so the mesh tips along
        // the line of the hit.
        Vector3 rotationAxis = new Vector3(dV.z, 0.0f, -dV.x);
		float revProgress = 1.0f;
		while(progress < 1.0f){
			// Resetting before each RotateAround keeps the angles from adding up from frame to
			// frame.
			m_shakeTransform.localRotation = Quaternion.identity;
			m_shakeTransform.RotateAround(m_shakeTransform.position, rotationAxis, Mathf.Sin(progress * (frequencyMultiplier)) * shakeStrength * revProgress * revProgress);
			yield return null;
			progress += Time.deltaTime * invDuration;
			revProgress = (1.0f - progress);
		}
		m_shakeTransform.localRotation = Quaternion.identity;
	}
}
