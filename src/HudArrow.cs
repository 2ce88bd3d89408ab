using UnityEngine;
using System.Collections;

public class HudArrow : MonoBehaviour
{
	[SerializeField]
	private float m_steerScale = 1f;

	[SerializeField]
	private float m_accelerationScale = 1f;

	// How fast the soft values (e.g. softTurn) are converging towards the actual values
	[SerializeField]
	private float m_responsiveness = 4f;

	// Color of the background will be determined based on the acceleration, positive acceleration makes it brighter (orange/yellowish)
	[SerializeField]
	private Gradient m_accelerationColor;

	private ILocomotion m_locomotion;
	private Animator    m_animator;
	private Renderer    m_meshRenderer;
	private Material    m_arrowMaterial;
	private ParentConstraint m_parentConstraint;

	private int m_turnID;
	private int m_speedID;
	private float m_softTurn;
	private float m_softSpeed;

	bool m_active;
	bool m_gameRunning;
	
	// Initialize resources
	IEnumerator Start ()
	{
		m_animator = GetComponent<Animator>();
		m_meshRenderer = GetComponentInChildren<Renderer>();

		m_speedID = Animator.StringToHash("speed");
		m_turnID = Animator.StringToHash("turn");

		m_arrowMaterial = m_meshRenderer.sharedMaterial;

		// Bind this object's transform to be the same as the players (only in regards to position and rotation)
		m_parentConstraint = Helper.Misc.GetComponent<ParentConstraint>(gameObject, true);

		m_meshRenderer.enabled = false;
		m_animator.Play("Blend Tree");

		// Plain assignment, not +=, so this replaces any handler already registered for these
		// notifications.
		Game.Instance.NotifyOnTrackStarted = OnStartGameplay;
		Game.Instance.NotifyOnTrackEnded = OnStopGameplay;

		yield break;
	}


	void OnStartGameplay()
	{
		m_gameRunning = true;
		m_locomotion = Game.Instance.player.locomotion;

		// Track player position and rotation
		m_parentConstraint.SetDriver(Game.Instance.player.transform, false, false, true, false);
		
		// Started by name so the coroutine can be addressed by string; each track start starts
		// another loop, while a previous one still runs if m_gameRunning never went false.
		StartCoroutine("RunningLoop");
	}


	void OnStopGameplay()
	{
		m_gameRunning = false;
	}


	IEnumerator RunningLoop()
	{
		while(m_gameRunning)
		{
			if(m_locomotion.PlayerControlled() && Game.Instance.gameInput.InputActive())
			{
				if(!m_active)
				{
					// Activation - Reset the arrow
					m_meshRenderer.enabled = true;
					// Snap to the current input on activation so the arrow does not ease in from
					// stale values.
					m_softTurn = m_locomotion.InputSteer() * m_steerScale;
					m_softSpeed = m_locomotion.InputAccelerate() * m_accelerationScale;
					m_active = true;
				}

				// Resuming or already active
				m_softSpeed = Mathf.Lerp(m_softSpeed, m_locomotion.InputAccelerate() * m_accelerationScale, Time.deltaTime * m_responsiveness);
				m_softTurn = Mathf.Lerp(m_softTurn, m_locomotion.InputSteer() * m_steerScale, Time.deltaTime * m_responsiveness);

				// Shifts acceleration so 0 samples the gradient middle: -0.5 maps to 0, 0.5 maps
				// to 1 (Evaluate clamps outside).
				m_arrowMaterial.color = m_accelerationColor.Evaluate(m_softSpeed + .5f);

				m_animator.SetFloat(m_turnID, m_softTurn);
				m_animator.SetFloat(m_speedID, m_softSpeed);
			}
			else
			{
				// If active: Deactivate meshrenderer, else: Do nothing
				if(m_active)
				{
					DebuggingOutput.Instance.AddOutput("hudArrow", "Arrow - Speed=#.## Turn=#.##\n\n\n\n\n");
					m_meshRenderer.enabled = false;
					m_active = false;
				}
			}
			// One step per frame; the loop ends on the first frame after OnStopGameplay.
			yield return null;
		}
		m_meshRenderer.enabled = false;
		m_active = false;
	}
}
