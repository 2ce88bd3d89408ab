/*
 * Shows keyed debug lines on an on-screen panel; each key holds one line that callers overwrite or
 * remove. A dirty flag set by AddOutput and RemoveOutput makes Update rebuild the label text only
 * when something changed and the panel is visible. Changes made while hidden stay pending until it
 * is shown. The F key or ToggleOutputDisplay switches visibility.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DebuggingOutput : MonoBehaviour
{
    public static DebuggingOutput Instance { get; private set; }

    [SerializeField]
    private bool m_hideAtStartup = true;

    private CanvasGroup m_group;
    private Text m_label;
    private bool m_dirty = true;
    private Dictionary<string,string> m_outputMessages;

    public bool IsActive 
    { 
        get 
        {
            return m_label.enabled; 
        }
    }

    public void AddOutput(string key, string value)
    {
        if(m_outputMessages.ContainsKey(key))
        {
            m_outputMessages[key] = value;
        }
        else
        {
            m_outputMessages.Add(key, value);
        }

        m_dirty = true;
    }

    public void RemoveOutput(string key)
    {
        try
        {
            // Remove returns false for an unknown key; the catch only swallows the exception a
            // null key throws.
            m_outputMessages.Remove(key);
        }
        catch
        {
        }

        m_dirty = true;
    }

    void Awake()
    {
        m_outputMessages = new Dictionary<string,string>();
        Instance = this;
        m_label = GetComponentInChildren<Text>();
        m_group = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        if(m_hideAtStartup == true)
        {
            m_label.enabled = false;
            m_group.alpha = 0.0f;
        }
        else
        {
            m_label.enabled = true;
            m_group.alpha = 1.0f;
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.F))
        {
            ToggleOutputDisplay();
        }

        if(m_label.enabled == true && m_dirty == true)
        {
            string outputString = "Debug Info:\n\n";
            foreach(KeyValuePair<string,string> line in m_outputMessages)
            {
                // Only values are shown; keys just identify lines for replacement.
                outputString += line.Value + "\n";
            }

            m_label.text = outputString;
            m_dirty = false;
        }
    }

    public void ToggleOutputDisplay()
    {
        m_label.enabled = !m_label.enabled;
        m_group.alpha = (m_label.enabled == true ? 1.0f : 0.0f);
    }
}
