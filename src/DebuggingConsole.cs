/*
 * Shows recent Unity log messages in an on-screen text panel. Awake subscribes HandleLog to
 * Application.logMessageReceived, so messages are collected even while the panel is hidden. The F
 * key toggles the panel, and hiding it clears the collected messages. While visible, Update
 * rebuilds the label text from the list every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DebuggingConsole : MonoBehaviour
{
    public static DebuggingConsole Instance { get; private set; }

    private CanvasGroup m_group;
    private Text m_label;
    private List<string> m_outputMessages;

    public bool IsActive { get { return m_label.enabled; } }

    public void AddOutput(string value)
    {
        m_outputMessages.Add(value);

        // Caps the list at 44 entries: the 45th message pushes out the oldest.
        if(m_outputMessages.Count > 44)
        {
            m_outputMessages.RemoveAt(0);
        }
    }

    void Awake()
    {
        m_outputMessages = new List<string>();
        Instance = this;
        m_label = GetComponentInChildren<Text>();
        m_group = GetComponent<CanvasGroup>();
        Application.logMessageReceived += HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        AddOutput(logString);
    }

    void Start()
    {
        // Starts hidden whatever the label's initial state.
        m_label.enabled = false;
        m_group.alpha = 0.0f;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            m_label.enabled = !m_label.enabled;
            m_group.alpha = (m_label.enabled == true ? 1.0f : 0.0f);

            if (m_label.enabled == false)
                m_outputMessages.Clear();
        }

        if(m_label.enabled == true)
        {
            string outputString = "Debug Log:\n\n";
            for (int i = 0; i < m_outputMessages.Count; i++)
            {
                outputString += m_outputMessages[i] + "\n";
            }

            m_label.text = outputString;
        }

    }
}
