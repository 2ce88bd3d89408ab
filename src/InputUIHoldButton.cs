/*
 * Gives a digital pressed state and an analog value that ramps up while a UI button is held and
 * back down after release. Update moves the analog value by the rise or fall speed per second and
 * keeps it within 0 to 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputUIHoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private float m_riseSpeed = 0.5f;
    [SerializeField]
    private float m_fallSpeed = 1f;

    private bool m_holdActive = false;
    private float m_holdValue = 0f;

	// Use this for initialization
	void Start ()
    {
        m_holdValue = 0f;	
	}

    public void OnPointerDown(PointerEventData data)
    {
        // Each new press restarts the ramp from 0, even if the value had not fallen back yet. With
        // the default rise of 0.5, it takes 2 seconds to reach 1.
        m_holdValue = 0f;
        m_holdActive = true;
        data.Use();
    }

    public void OnPointerUp(PointerEventData data)
    {
        m_holdActive = false;
        data.Use();
    }

    void Update()
    {
        if(m_holdActive)
        {
            if(m_holdValue < 1f)
            {
                m_holdValue += Time.deltaTime * m_riseSpeed;
                m_holdValue = Mathf.Min(m_holdValue, 1f);
            }
        }
        else
        {
            if(m_holdValue > 0f)
            {
                m_holdValue -= Time.deltaTime * m_fallSpeed;
                m_holdValue = Mathf.Max(0f, m_holdValue);
            }
        }
    }

    public bool GetDigitalPress()
    {
        return m_holdActive;
    }

    public float GetAnalogPress()
    {
        return m_holdValue;
    }
}
