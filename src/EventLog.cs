/*
 * Appends timestamped event lines to eventLog.txt in the application data folder. Awake writes a
 * separating newline and a start entry. It then starts a coroutine that logs an interval entry at
 * once and again every m_logTimeInterval seconds. Enable, disable and quit are logged too.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class EventLog : MonoBehaviour
{
    private const string LOGPATH = "/eventLog.txt";

    [SerializeField]
    private float m_logTimeInterval = 1800.0f;

	void Awake()
    {
        string path = Application.dataPath + LOGPATH;
        File.AppendAllText(path, "\n");

        LogEvent("Start", "Event log system started");

        StartCoroutine(LogTimeInterval());
	}

    void OnApplicationQuit()
    {
        LogEvent("Quit", "OnApplicationQuit called");
    }

    void OnEnable()
    {
        LogEvent("Enable", "Event log system enabled (OnEnable)");
    }

    void OnDisable()
    {
        LogEvent("Disable", "Event log system disabled (OnDisable)");
    }

    IEnumerator LogTimeInterval()
    {
        while(true)
        {
            LogEvent("Interval Event", "Realtime since startup: " + Time.realtimeSinceStartup.ToString("0.0s"));
            yield return new WaitForSeconds(m_logTimeInterval);
        }
    }

    private void LogEvent(string name, string info)
    {
        System.DateTime currentTime = System.DateTime.Now;
        float gameTime = Time.time;

        // Each entry starts with a newline so entries stay on separate lines; it shows local
        // wall-clock time plus Time.time game time.
        string logString = "\n[" + currentTime.ToShortDateString() + " " + currentTime.ToShortTimeString() + "] Up: " + gameTime.ToString("0.0s") + ": " + name + ": " + info;

        string path = Application.dataPath + LOGPATH;

        File.AppendAllText(path, logString);
    }
}
