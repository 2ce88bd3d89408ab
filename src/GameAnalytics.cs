/*
 * Sends analytics for track starts, track finishes and crashes, which Game calls, and for periodic
 * bike positions, which start when GameTime resumes play. Crashes and positions go out as heatmap
 * events with position, track time and yaw. Starts and finishes go out as custom events. Each
 * event fills a reused dictionary keyed by a track ID string. The AnalysisPoints methods estimate
 * how many data points these events use for a given track count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.CrashLog;
using UnityAnalyticsHeatmap;


public class GameAnalytics : MonoBehaviour
{
    #region Constants

    const string EVENT_BIKEPATH = "bikePath";
    const string EVENT_CRASH = "bikeCrashed";
    const string EVENT_TRACK_STARTED = "levelStarted";
    const string EVENT_TRACK_FINISHED = "levelFinished";
    const string PARAM_TRACK = "level";
    const string PARAM_TIME = "time";
    const string PARAM_CRASHREASON = "reason";
    #endregion //Constants

    #region members

    //track bikePath
    [SerializeField]
    bool m_trackPlayerPosition;

    [SerializeField]
    bool m_enableUnityAnalytics = true;

    [SerializeField]
    bool m_enableUnityPerformance = true;

    [SerializeField]
    float m_trackPlayerPositionInterval = 4f;

    /// <summary>
    /// The dictionaries are reused for every event instead of being allocated each time. The track
    /// dictionary is shared by start and path events.
    /// </summary>
    Dictionary<string, object> m_trackDict = new Dictionary<string, object>(1);
    Dictionary<string, object> m_crashDict = new Dictionary<string, object>(3);
    Dictionary<string, object> m_completeDict = new Dictionary<string, object>(2);
    #endregion //members

    #region MonoBehaviours
    void Start()
    {
        //		UnityAnalytics
        Debug.Log(m_enableUnityAnalytics ? "UnityAnalytics active!" : "UnityAnalytics included but script not enabled!");

        //		Unity Performance reporting
        if (m_enableUnityPerformance)
        {
            // Crash reporting starts with an app ID and the build's full version.
            CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID", Version.FullVersion, string.Empty);
        }
        else
        {
            Debug.LogWarning("UnityPerformance CrashReporting is diabled!");
        }
    }
    #endregion //MonoBehaviours


    #region analytics estimations
    /// <summary>
    /// Calculates the expected analysis points for the number of levels and gamemodes in regard to the heatmap.
    /// see http://docs.unity3d.com/Documentation/Manual/UnityAnalyticsHeatmap.html
    /// </summary>
    /// <returns>The levels.</returns>
    /// <param name="levelCount">Level count.</param>
    int AnalysisPointsForLevelCount(int levelCount)
    {
        // Worked example: with 5 tracks and 3 crash reasons, crash gives 5+3+3+1+1=13, finish
        // gives 6 and start gives 5, for 24 in total.
        return
            AnalysisPointsOnCrash(levelCount)
            + AnalysisPointsOnTrackFinish(levelCount)
            + AnalysisPointsOnTrackStart(levelCount);
    }

    #endregion //analytics estimations


    #region event trigger

    public void OnCrash()
    {
        m_crashDict[PARAM_TRACK] = GetCurrentTrackIDString();
        // The crash reason and position come from the locomotion's record of its last crash.
        m_crashDict[PARAM_CRASHREASON] = Game.Instance.player.locomotion.LastCrashReason().ToString();

        Debug.Log("Logging crash (heatmap) -> " + m_crashDict[PARAM_CRASHREASON]);

        if (m_enableUnityAnalytics)
        {
            HeatmapEvent.Send(EVENT_CRASH,
                              Game.Instance.player.locomotion.LastCrashPosition(),
                              Game.Instance.gameTime.trackTime,
                              Game.Instance.player.transform.eulerAngles.y,
                              m_crashDict);
        }
        else
        {
            // With analytics off, crashes still log the payload they would have sent, which track
            // start and finish do not.
            Debug.Log(
                  "Would send Heatmap:\n"
                + "Pos " + Game.Instance.player.locomotion.LastCrashPosition() + "\n"
                + "Time " + Game.Instance.gameTime.trackTime + "\n"
                + "Rotation " + Game.Instance.player.transform.eulerAngles.y + "\n"
                + "Track " + m_crashDict[PARAM_TRACK] + "\n"
                + "Reason " + m_crashDict[PARAM_CRASHREASON]);
        }


    }

    int AnalysisPointsOnCrash(int levelCount)
    {
        int result = 0;
        result += levelCount;                               //for # levels
        // GetFields on an enum also returns its value__ backing field, so subtracting one leaves
        // the number of named crash reasons.
        result += typeof(CrashReason).GetFields().Length - 1;//for # types of crash
        result += 3;                                        //for x,y,z position of bike
        result += 1;                                        //for chained analysis events
        result += 1;                                        //tracking bike angle, not needed when bike crashes always off or on track
        return result;
    }

    public void OnTrackStart()
    {
        // With analytics off, the dictionary is not updated either.
        if (!m_enableUnityAnalytics)
            return;

        m_trackDict[PARAM_TRACK] = GetCurrentTrackIDString();
        Analytics.CustomEvent(EVENT_TRACK_STARTED, m_trackDict);
    }

    int AnalysisPointsOnTrackStart(int levelCount)
    {
        int result = 0;
        result += levelCount;//for # levels
        return result;
    }

    public void OnTrackFinish()
    {
        if (!m_enableUnityAnalytics)
            return;
        m_completeDict[PARAM_TRACK] = GetCurrentTrackIDString();
        m_completeDict[PARAM_TIME] = Game.Instance.gameTime.trackTime;
        Analytics.CustomEvent(EVENT_TRACK_FINISHED, m_completeDict);
    }

    int AnalysisPointsOnTrackFinish(int levelCount)
    {
        int result = 0;
        result += levelCount;//for # levels
        result += 1;//for time
        return result;
    }

    public void StartTrackingPosition()
    {
        if (m_trackPlayerPosition)
        {
            // Started by name, so the sampler still running from before a pause is stopped by
            // name and only one runs.
            StopCoroutine("TrackPlayerPath");
            // Does nothing unless position tracking is enabled in the inspector.
            StartCoroutine("TrackPlayerPath");
        }
    }

    IEnumerator TrackPlayerPath()
    {
        GameTime time = Game.Instance.gameTime;
        // Playing is checked only after each sample is sent, so sampling ends within one interval
        // of a pause.
        while (Game.Instance.gameTime.playing)
        {
            // The interval is measured in track time: with 4 s at track time 10, the next sample
            // goes at 14. Frozen track time during a pause stalls the wait.
            float next = time.trackTime + m_trackPlayerPositionInterval;
            while (time.trackTime < next)
            {
                yield return null;
            }
            SendPlayerPosition();
            yield return null;
        }
        yield break;
    }

    void SendPlayerPosition()
    {
        if (!m_enableUnityAnalytics)
            return;

        m_trackDict[PARAM_TRACK] = GetCurrentTrackIDString();
        Debug.Log("Send Heatmap: '" + EVENT_BIKEPATH + "'");
        HeatmapEvent.Send(EVENT_BIKEPATH,
                          Game.Instance.player.transform.position,
                          Game.Instance.gameTime.trackTime,
                          Game.Instance.player.transform.eulerAngles.y,
                          m_trackDict);
    }

    string GetCurrentTrackIDString()
    {
        // Formatting with "000" pads to three digits, so track 7 gives "t007" and track 1234 gives
        // "t1234".
        return "t" + Game.Instance.gameTracks.currentTrackNr.ToString("000");
    }
    #endregion //event trigger
}
