/*
 * Places the camera each LateUpdate at the target's position plus an offset chosen by screen
 * orientation, plus a look-ahead that grows with the target's smoothed speed. SetTarget or Start
 * runs Initialize, and LateUpdate does nothing until it has. After positioning, it hands over to
 * CamShake so that any shake is added to the final position.
 */
using UnityEngine;


/// <summary>
/// Handles camera behaviour, issues: 
/// - setting of offset not only based on the bike transform but also to the angle of the ramp!
/// - camera view need some improvements (more front camera view, when handled properly (define mode))
/// </summary>
public class FollowCamera : MonoBehaviour
{
    [SerializeField]
    Transform m_target;

    [SerializeField]
    AnimationCurve m_lookAhead;

    [SerializeField]
    Vector3 m_portraitOffset;

    [SerializeField]
    Vector3 m_landscapeOffset;

    [SerializeField]
    float m_portraitZoomAmount = 0.5f;

    [SerializeField]
    float m_landscapeZoomAmount = 0.5f;

    float m_zoomAmount = 0.5f;

    Vector3 m_offset;
    Vector3 m_lastTargetPosition;
    Vector3 m_camZoomOut;
    float m_smoothSpeedX;
    float m_smoothSpeedY;
    bool m_initialized;
    CamShake m_camShake;

    public void SetTarget(Transform value)
    {
        m_target = value;
        Initialize();
    }

    void Start()
    {
        Game.Instance.deviceOrientationInfo.RegisterOnOrientationChangeEventListener(OnOrientationChange, true);

        if (m_target != null)
            Initialize();
    }

    void OnOrientationChange(bool isLandscape)
    {
        m_zoomAmount = isLandscape ? m_landscapeZoomAmount : m_portraitZoomAmount;
        m_offset = isLandscape ? m_landscapeOffset : m_portraitOffset;
    }

    void Initialize()
    {
        m_camShake = GetComponent<CamShake>();
        m_lastTargetPosition = m_target.position;
        m_smoothSpeedX = 0;
        m_smoothSpeedY = 0;
        // The camera's backward direction is captured once here, so zooming out always moves along
        // the view direction from initialization.
        m_camZoomOut = -transform.forward;
        m_initialized = true;
    }

    void LateUpdate()
    {
        if (!m_initialized)
            return;

        float currentSpeedX = (m_target.position.x - m_lastTargetPosition.x) / Time.deltaTime;
        // The target's world z movement drives the "Y" speed, which is forward motion on the
        // ground plane.
        float currentSpeedY = (m_target.position.z - m_lastTargetPosition.z) / Time.deltaTime;
        // Using deltaTime as the lerp factor moves about 1/60 of the way toward the current speed
        // per frame at 60 fps, which gives a slow, lagging average.
        m_smoothSpeedX = Mathf.Lerp(m_smoothSpeedX, currentSpeedX, Time.deltaTime);
        m_smoothSpeedY = Mathf.Lerp(m_smoothSpeedY, currentSpeedY, Time.deltaTime);

        float addOffsetX = m_lookAhead.Evaluate(m_smoothSpeedX);
        float addOffsetY = m_lookAhead.Evaluate(m_smoothSpeedY);

        transform.position = m_target.position
                             + m_offset
                             + Vector3.forward * addOffsetY
                             + Vector3.right * addOffsetX * .125f
                             + m_camZoomOut * (addOffsetX + addOffsetY) * m_zoomAmount;

        // This is stored only after the speeds are computed, because the next frame's speed
        // depends on it.
        m_lastTargetPosition = m_target.position;

        if (m_camShake != null)
        {
            m_camShake.UpdateShake();
        }
    }
}
