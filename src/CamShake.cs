/*
 * Jitters the camera each frame by a random offset on all three axes. The offset's strength fades
 * linearly from the requested value to zero over the requested duration. FollowCamera calls
 * UpdateShake after it places the camera in LateUpdate, so each jitter sits on top of that frame's
 * follow position.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(FollowCamera))]
public class CamShake : MonoBehaviour
{
    bool m_shakeActive;
    float m_currentStrength;
    float m_strength;
    float m_duration;

    public void UpdateShake()
    {
        if (m_shakeActive)
        {
            transform.Translate(
                Random.Range(-1f, 1f) * m_currentStrength,
                Random.Range(-1f, 1f) * m_currentStrength,
                Random.Range(-1f, 1f) * m_currentStrength);
        }
    }

    public void Shake(float strength, float duration)
    {
        m_strength = strength;
        m_duration = duration;
        // Started by name, so a shake still running is stopped by name and the new one runs to its
        // end.
        StopCoroutine("Shake");
        StartCoroutine("Shake");
    }

    IEnumerator Shake()
    {
        m_shakeActive = true;

        // Progress goes from 0 to 1 over the duration: with duration 2, strength is half the start
        // value after 1 second.
        float invDuration = 1f / m_duration;
        float progress = 0;
        while (progress < 1)
        {
            m_currentStrength = m_strength * (1f - progress);
            yield return null;
            progress += Time.deltaTime * invDuration;
        }
        m_currentStrength = 0;

        // One more frame passes with strength 0 before the flag clears.
        yield return null;
        m_shakeActive = false;
    }
}
