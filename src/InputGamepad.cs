/*
 * Reads the Horizontal and Vertical axes into low-pass-filtered steering and acceleration, which
 * callers poll through GetInput. It calls one registered callback on the Jump button.
 */
using UnityEngine;
using System;

public class InputGamepad : InputMethod
{
    [SerializeField] float m_filterStrength = 10.0f;

    float m_filteredSteer;
    float m_filteredAcceleration;
    Action m_jumpCallback;

    #region MonoBehaviour
    void Update()
    {
        // The lerp factor is 10·dt, so about 0.17 per frame at 60 fps. Lerp clamps factors above
        // 1, so frames longer than 0.1 s jump straight to the raw value.
        m_filteredSteer = Mathf.Lerp(m_filteredSteer, Input.GetAxis("Horizontal"), m_filterStrength * Time.deltaTime);
        m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, Input.GetAxis("Vertical"), m_filterStrength * Time.deltaTime);

        if (m_jumpCallback != null && Input.GetButtonDown("Jump"))
        {
            m_jumpCallback();
        }
    }
    #endregion //MonoBehaviour

    #region public interface
    public override void GetInput(out float steering, out float acceleration)
    {
        steering = m_filteredSteer;
        acceleration = m_filteredAcceleration;
    }

    public override void RegisterJumpEventReceiver(Action callback)
    {
        // Only one callback is kept, and registering again replaces it.
        m_jumpCallback = callback;
    }

    public override bool InputActive()
    {
        // The 0.01 threshold ignores the filter's slow decay toward zero.
        return Mathf.Abs(m_filteredSteer) > 0.01f || Mathf.Abs(m_filteredAcceleration) > 0.01f;
    }

    protected override void OnAwake()
    {
    }
    #endregion //public interface
}
