using UnityEngine;
using System.Collections;
using System;
using Helper;

/// <summary>
/// Scales game time between paused and playing and keeps track time, which excludes paused periods.
/// </summary>
public class GameTime : MonoBehaviour
{
    #region events
    public event EventHandler PauseEvent;
    public event EventHandler PlayEvent;
    #endregion //events

    #region members
    [SerializeField]
    float m_playPauseTransitionTime = 0.25f; // transition time for changing between play and pause mode--=

    bool m_playFullSpeed;
    float m_trackTimeStart;
    float m_trackTimePrepause;
    bool m_timeTrackingActive;
    /// <summary>
    /// Initial guess of 20 ms for the frame time; it is only refined while playing at full speed.
    /// </summary>
    float m_customSmoothDT = .02f;
    #endregion //members

    #region properties
    public float TimeScale { get; private set; }

    public float deltaTime { get { return Time.deltaTime * TimeScale; } }

    public float fixedDeltaTime { get { return Time.fixedDeltaTime * TimeScale; } }

    public bool playing { get; private set; }

    public float trackTime
    {
        get
        {
            // While paused or after a stop, the frozen value is returned; a value of exactly 0
            // counts as not frozen.
            if (m_trackTimePrepause > 0)
                return m_trackTimePrepause;
            return Time.time - m_trackTimeStart;
        }
    }
    #endregion //properties 

    #region mode switch
    public void Play()
    {
        ChangeMode(true);
    }

    public void Pause()
    {
        ChangeMode(false);
    }

    void ChangeMode(bool play)
    {
        playing = play;
        // Stops a running fade so two fades do not write TimeScale at the same time.
        StopCoroutine("FadeTime");
        StartCoroutine("FadeTime", play);
    }
    #endregion //mode switch

    #region time tracking
    public void TimeTrackingStart()
    {
        m_trackTimeStart = Time.time;
        m_timeTrackingActive = true;
        m_trackTimePrepause = 0;
    }

    public void TimeTrackingStop()
    {
        m_timeTrackingActive = false;
        m_trackTimePrepause = Time.time - m_trackTimeStart;
    }
    #endregion //time tracking

    #region MonoBehaviour
    void Awake()
    {
        ChangeMode(false);
    }

    void Update()
    {
        if (m_playFullSpeed)
        {
            m_customSmoothDT = Mathf.Lerp(m_customSmoothDT, Time.deltaTime, .5f);
        }
    }

    IEnumerator FadeTime(bool play)
    {
        // if we're being asked to pause, fire a pre-pause event -- 
        // it's a final wake-up call before we hit the brakes-and-lights
        if (!play)
        {
            if (PauseEvent != null)
                PauseEvent(this, null);

            if (m_timeTrackingActive)
            {
                // trackTime keeps a value still frozen by a resume that was cut short.
                m_trackTimePrepause = trackTime;
            }
        }

        m_playFullSpeed = false;

        //
        // We will scale the time on an alternating square-curved basis. 
        // 
        // The assumption is that, in the future, we will end up tying a lot of things 
        // to the physics() method call, which we'd only be able to do in FixedUpdate() 
        // callbacks (which, most likely, happen 50 times per second).
        //
        // So, we scale the time on every Update() callback, which happens every frame, 
        // and settle on a smoothed curve that takes approximately +/- 1/3 of a second to 
        // hit the end.
        //
        // The alternating curve in question is:
        // 
        // x = Input; y = Output; in the below, when I say 'x' I mean the TimeScale while
        // we are in the process of changing modes (paused->play, or play->paused):
        //
        // y = x^2    0.00, 0.04, 0.16, 0.36, 0.64, 1.00
        // y = x^0.5  0.00, 0.32, 0.55, 0.71, 0.84, 1.00
        //
        // so basically you can see, we want to scale up the x/y curve from 0 to 1 
        // gradually, only the output has an Nth root attached to it while we're playing
        // we want to make the numbers ease in with an x^2 retardation curve while we're
        // pausing.
        //

        float timeScale = TimeScale;
        // Pausing aims at a tiny value instead of 0, so anything that divides by TimeScale never
        // divides by zero.
        float target = (play) ? 1.0f : 0.000001f;
        float clampedDeltaTime = Mathf.Clamp(m_customSmoothDT, .005f, .05f);    // In case DT is weird, clamp it.
        // With the default 0.25 s and a 20 ms frame this gives 13 steps; the clamp limits it to
        // between 5 and 50 steps.
        float steps = Mathf.Ceil(m_playPauseTransitionTime / clampedDeltaTime);
        float stepWidth = (target - timeScale) / steps;

        for (int i = 0; i < steps; ++i)
        {
            timeScale += stepWidth;
            // Easing outward uses the fourth root when playing and the square when pausing; at the
            // end of the loop TimeScale is set to the exact target.
            TimeScale = play ? Mathf.Pow(timeScale, 1f / 4f) : timeScale * timeScale;
            yield return null;
        }

        TimeScale = target;

        if (play)
        {
            // Waits one more frame before full speed, and then the pause time is shifted out of
            // track time.
            yield return null;
            m_playFullSpeed = true;

            Game.Instance.gameAnalytics.StartTrackingPosition();

            if (PlayEvent != null)
                PlayEvent(this, null);

            if (m_timeTrackingActive)
            {
                // Moves the start forward so the paused interval is excluded; for example a 3 s
                // freeze paused at 10 s resumes with trackTime still 3.
                m_trackTimeStart = Time.time - m_trackTimePrepause;
                m_trackTimePrepause = 0;
            }

        }

    }
    #endregion //MonoBehaviours

    #region helper for later
    public void CallDelayed(Action action, float delay)
    {
        StartCoroutine(DelayedCall(action, delay));
    }

    IEnumerator DelayedCall(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (action != null)
        {
            action();
        }
    }
    #endregion //helper
}
