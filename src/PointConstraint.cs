using UnityEngine;
using System.Collections;

public class PointConstraint : MonoBehaviour 
{
	// Attach to this object
	[SerializeField] 
	private Transform m_driver;
	
	// Lookup driver
	[SerializeField]
	private string m_driverName;
	
	[SerializeField]
	private bool m_keepInitialOffset;
	
	Vector3 m_offset;

	// Use this for initialization
	IEnumerator Start () 
	{
		// Lookup driver by name (slow)
		if(m_driver == null && !string.IsNullOrEmpty(m_driverName))
		{
			// Waits indefinitely, one frame per try, until the named object appears.
			while(m_driver == null)
			{
				yield return null;
				GameObject newDriver = GameObject.Find(m_driverName);
				
				if(newDriver != null)
				{
					m_driver = newDriver.transform;
				}
			}
		}

		// With neither driver nor name there is no offset to keep.
		if(m_keepInitialOffset && m_driver != null)
		{
			// Offset is fixed at start; later driver rotation does not turn it.
			m_offset = transform.position - m_driver.position;
		}

		yield break;
	}

	void LateUpdate()
	{
		if(m_driver != null)
		{
			// Adjust the position (either keep the current offset or match driver exactly)
			if(!m_keepInitialOffset)
			{
				transform.position = m_driver.position;
			}
			else
			{
				transform.position = m_driver.position + m_offset;
			}
		}
	}
}
