/*
 * Turns a press-and-drag with mouse button 0 into steering and acceleration. The drag is measured
 * from the press point and scaled so that a drag of the configured share of screen width equals 1.
 * Each frame it converts that drag by the chosen mode, either linear or rotated and squared, and
 * low-pass filters the result for GetInput. It also calls one registered callback on the Jump
 * button.
 */
using UnityEngine;
using System;

public class InputTouch : InputMethod
{
    public enum TouchControlMode
    {
        Thumb,
        DirectionalDrag,
    }

    [SerializeField] TouchControlMode m_thumbMode = TouchControlMode.DirectionalDrag;
    [SerializeField] float m_filterStrength = 10.0f;
    [SerializeField]
    /// <summary>
    /// share of screen width in which the player is allowed to drag (at this points the guns are fired)
    /// </summary>
    float m_maxDragWidth = 0.33f;

    float m_filteredSteer;
    float m_filteredAcceleration;

    Vector3 m_touchPos;
    bool m_touchActive;
    Vector3 m_drag;
    Vector3 m_invScreenSize;
    Action m_jumpCallback;

    #region MonoBehaviour
    void Start()
    {
        m_drag.x = 0;
        m_drag.y = 0;

        // Example: on a 1200 px wide screen with share 0.33, a drag of 396 px gives 1.0 on either
        // axis.
        float scale = 1f / (Screen.width * m_maxDragWidth);
        m_invScreenSize = new Vector3(scale, scale, 1);
        Debug.Log("TODO: LERP TOUCHPOS towards current center... ");
    }

    void Update()
    {
        if (m_jumpCallback != null && Input.GetButtonDown("Jump"))
        {
            m_jumpCallback();
        }

        // The press point is kept for the whole drag and not reset while held.
        if (Input.GetMouseButtonDown(0) && !m_touchActive)
        {
            m_touchPos = Input.mousePosition;
            m_touchActive = true;
        }

        if (m_touchActive)
        {
            // Drag is start minus current, so moving right or up gives negative values.
            m_drag = Vector3.Scale(m_touchPos - Input.mousePosition, m_invScreenSize);
        }

        // Releasing zeroes the drag, and the filter then eases the outputs back to zero.
        if (Input.GetMouseButtonUp(0) && m_touchActive)
        {
            m_drag.x = 0;
            m_drag.y = 0;
            m_touchActive = false;
        }

        switch (m_thumbMode)
        {
            case TouchControlMode.Thumb:
                CalculateThumbMode();
                break;
            case TouchControlMode.DirectionalDrag:
                CalculateDirectionalDragMode();
                break;
        }
    }

    void CalculateThumbMode()
    {
        // Thumb mode maps drag directly to steering and acceleration, clamped to ±1.
        float steer = Mathf.Clamp(m_drag.x, -1f, 1f);
        float acc = Mathf.Clamp(m_drag.y, -1f, 1f);
        m_filteredSteer = Mathf.Lerp(m_filteredSteer, steer, m_filterStrength * Time.deltaTime);
        m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, acc, m_filterStrength * Time.deltaTime);
    }

    void CalculateDirectionalDragMode()
    {
        // The screen drag, with screen y used as z, is turned into this object's local space, so
        // its rotation changes which drag direction steers.
        Vector3 drag = transform.InverseTransformDirection(m_drag.x, 0, m_drag.y);
        // Squaring while keeping the sign softens small drags: 0.5 becomes 0.25 and -0.5 becomes
        // -0.25.
        float steer = Mathf.Clamp(drag.x * drag.x * Mathf.Sign(drag.x), -1f, 1f);
        float acc = Mathf.Clamp(drag.z * drag.z * Mathf.Sign(drag.z), -1f, 1f);
        m_filteredSteer = Mathf.Lerp(m_filteredSteer, steer, m_filterStrength * Time.deltaTime);
        m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, acc, m_filterStrength * Time.deltaTime);
    }

    #endregion //MonoBehaviour

    #region pubic interface
    public override void GetInput(out float steering, out float acceleration)
    {
        steering = m_filteredSteer;
        acceleration = m_filteredAcceleration;
    }

    public override void RegisterJumpEventReceiver(Action callback)
    {
        m_jumpCallback = callback;
    }

    public override bool InputActive()
    {
        // Input counts as active only while the button is held, even while the filtered values are
        // still decaying.
        return m_touchActive;
    }

    protected override void OnAwake()
    {
    }
    #endregion //public interface
}
