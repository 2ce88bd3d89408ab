using UnityEngine;
using System.Collections;

public class ParentConstraint : MonoBehaviour 
{
	[SerializeField] 
	private Transform m_driver;

	[SerializeField]
	private string m_driverName;

	[SerializeField]
	private bool m_keepInitialOffset;

	// Track the specified rotations (from driver onto object)
	[SerializeField]
	private bool m_transferRotX;

	[SerializeField]
	private bool m_transferRotY;

	[SerializeField]
	private bool m_transferRotZ;
	
	Vector3 m_posOffset;
	

	// Dynamic assignment of a driver (e.g. player)
	public void SetDriver(Transform driver)
	{
		SetDriver(driver, m_keepInitialOffset, m_transferRotX, m_transferRotY, m_transferRotZ);
	}
	
	
	public void SetDriver(Transform driver, bool keepCurrentOffset, bool rotationX, bool rotationY, bool rotationZ)
	{
		m_keepInitialOffset = keepCurrentOffset;
		m_transferRotX = rotationX;
		m_transferRotY = rotationY;
		m_transferRotZ = rotationZ;
		
		this.m_driver = driver;

		// Offset is taken now so the follower keeps its current distance from the new driver.
		if(m_keepInitialOffset)
		{
			m_posOffset = transform.position - m_driver.position;
		}
	}

	// Use this for initialization
	IEnumerator Start () 
	{
		// Lookup driver by name (slow)
		if(m_driver == null && !string.IsNullOrEmpty(m_driverName))
		{
			// Polls every frame until an object with that name exists; the first check is one
			// frame later.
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
		
		// Without a driver yet, SetDriver takes the offset once one is assigned.
		if(m_keepInitialOffset && m_driver != null)
		{
			m_posOffset = transform.position - m_driver.position;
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
				transform.position = m_driver.position + m_posOffset;
			}
			
			// Adjust the rotation
			if(m_transferRotX && m_transferRotY && m_transferRotZ)
			{
				transform.rotation = m_driver.rotation;
			}
			else
			{
				// Untracked axes are zeroed, not kept from this object's own rotation.
				Vector3 rotation = m_driver.eulerAngles;
				transform.rotation = Quaternion.Euler(
					(m_transferRotX ? rotation.x : 0f),
					(m_transferRotY ? rotation.y : 0f),
					(m_transferRotZ ? rotation.z : 0f));
			}
		}
	}
}
