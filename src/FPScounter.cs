/*
 * Shows frames per second averaged over the last m_sampleCount frames, which are kept in a ring
 * buffer with a running sum.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPScounter : MonoBehaviour
{
    [SerializeField]
    private int m_sampleCount = 10;

    private float[] m_frameTimes;
    private int m_arrayIndex;
    private float m_sum;

    private float m_lastRealTime;
    private Text m_text;

    void Start()
    {
        m_frameTimes = new float[m_sampleCount];
        m_lastRealTime = Time.realtimeSinceStartup;
        m_text = GetComponent<Text>();
    }

    void Update()
    {
        float current = Time.realtimeSinceStartup - m_lastRealTime;
        m_lastRealTime = Time.realtimeSinceStartup;

        // Subtracting the overwritten slot keeps m_sum equal to the buffer total without re-adding
        // every slot each frame.
        m_sum -= m_frameTimes[m_arrayIndex];
        m_frameTimes[m_arrayIndex] = current; 
        m_sum += m_frameTimes[m_arrayIndex];

        m_arrayIndex++;

        if(m_arrayIndex >= m_frameTimes.Length)
        {
            m_arrayIndex = 0;
        }

        if(m_text != null)
        {
            // Ten frames of 0.02 s give 10 / 0.2 = 50; until the buffer fills, empty slots count
            // as 0 and the reading runs high.
            m_text.text = string.Format("FPS: {0}", (m_sampleCount / m_sum).ToString("0"));
        }
    }
}
