/*
 * Polls the screen every frame, treats it as landscape when width exceeds height, and on a change
 * calls every registered callback with the new flag and stores the screen size ordered to match.
 * Awake sets the initial state, so callbacks registered before it run once at that point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DeviceOrientationInfo tracks the orientation of the device and notifies any interested reader.
/// </summary>
public class DeviceOrientationInfo : MonoBehaviour
{
    public bool m_isLandscape { get; private set; }
    public Vector2 m_screenResolution { get; private set; }

    private List<Action<bool>> m_onOrientationChangeEventListener = new List<Action<bool>>();

    /// <summary>
    /// A callback already in the list is not added a second time, but invokeAtOnce still calls it
    /// straight away with the current flag.
    /// </summary>
    public void RegisterOnOrientationChangeEventListener(Action<bool> callback, bool invokeAtOnce)
    {
        if (!m_onOrientationChangeEventListener.Contains(callback))
        {
            m_onOrientationChangeEventListener.Add(callback);
        }

        if (invokeAtOnce)
        {
            callback.Invoke(m_isLandscape);
        }
    }

    void Awake()
    {
        SetNewOrientation(IsLandscape());
    }

    void Update()
    {
        bool isNowLandscape = IsLandscape();
        if (m_isLandscape != isNowLandscape)
        {
            Debug.Log("Orientation change...");
            SetNewOrientation(isNowLandscape);
        }
    }

    private bool IsLandscape()
    {
        // A square screen counts as portrait.
        return Screen.width > Screen.height;
    }

    private void SetNewOrientation(bool isLandscape)
    {
        m_isLandscape = isLandscape;
        // Listeners run before m_screenResolution is updated below, so reading it inside a
        // callback gives the previous size.
        for (int i = 0; i < m_onOrientationChangeEventListener.Count; i++)
        {
            m_onOrientationChangeEventListener[i].Invoke(m_isLandscape);
        }

        var maxResolution = Screen.width > Screen.height ? Screen.width : Screen.height;
        var minResolution = Screen.width < Screen.height ? Screen.width : Screen.height;

        if (isLandscape)
        {
            m_screenResolution = new Vector2(maxResolution, minResolution);
        }
        else
        {
            m_screenResolution = new Vector2(minResolution, maxResolution);
        }
    }
}
