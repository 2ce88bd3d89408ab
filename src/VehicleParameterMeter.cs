/*
 * Shows five vehicle stats as progress bars. On the first UpdateGraphics it clones a hidden
 * template row for each stat. It then writes the vehicle's normalized speed, acceleration,
 * braking, grip and handling values into them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class VehicleParameterMeter : MonoBehaviour
{
	[SerializeField] RectTransform m_rowPrefab;

	ProgressBar m_meterSpeed;
	ProgressBar m_meterAcceleration;
	ProgressBar m_meterBrakes;
	ProgressBar m_meterGrip;
	ProgressBar m_meterHandling;

	bool m_initialized;


	void Initialize()
	{
		// This guard makes repeated UpdateGraphics calls reuse the same five rows instead of
		// cloning more.
		if(m_initialized)
		{
			return;
		}
		
		// Hide the original (and visual debugging) row
		m_rowPrefab.gameObject.SetActive(false);

		// Create needed meters
		m_meterSpeed = CreateRow("Speed");
		m_meterAcceleration = CreateRow("Acceleration");
		m_meterBrakes = CreateRow("Brakes");
		m_meterGrip = CreateRow("Grip");
		m_meterHandling = CreateRow("Handling");

		m_initialized = true;
	}


	// Create a new row with progress meter
	ProgressBar CreateRow(string title)
	{
		RectTransform newRow = Object.Instantiate(m_rowPrefab);
		newRow.gameObject.name = title + "_meter";
		newRow.GetComponentInChildren<Text>().text = title;
		// Passing false keeps the clone's local layout values under the template's parent, where
		// it is added after the rows already there.
		newRow.SetParent(m_rowPrefab.transform.parent, false);

		newRow.gameObject.SetActive(true);

		return newRow.GetComponent<ProgressBar>();
	}


	public void UpdateGraphics(VehicleParameter vp)
	{
		Initialize();
		
		m_meterSpeed.SetValue(vp.NormalizedLocomotionParam.speed);
		m_meterAcceleration.SetValue(vp.NormalizedLocomotionParam.acceleration);
		m_meterBrakes.SetValue(vp.NormalizedLocomotionParam.braking);
		m_meterGrip.SetValue(vp.NormalizedLocomotionParam.grip);
		m_meterHandling.SetValue(vp.NormalizedLocomotionParam.handling);
	}
}
