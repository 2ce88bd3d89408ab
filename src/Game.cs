using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Game controller
/// handles loading/starting a track, references to the UI, the Input, the Player, some config stuff
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// Multicast delegates filled through the write-only properties below; assigning adds a
    /// listener instead of replacing the existing ones.
    /// </summary>
    Action m_notifyOnStartedTrack;
    Action m_notifyOnEndedTrack;

    public static Game Instance { get; private set; }
    public GameTime gameTime { get; private set; }
    public InputMethod gameInput { get; set; }
    public GameUI gameUI { get; private set; }
    public GameTracks gameTracks { get; private set; }
    public Player player { get; private set; }
    public GameAnalytics gameAnalytics { get; private set; }
    public FollowCamera followCamera { get; private set; }
    public DeviceOrientationInfo deviceOrientationInfo { get; private set; }

    public Action NotifyOnTrackStarted
    {
        set
        {
            m_notifyOnStartedTrack += value;
        }
    }

    public Action NotifyOnTrackEnded
    {
        set
        {
            m_notifyOnEndedTrack += value;
        }
    }

    #region player injection
    public void RestartTrack()
    {
        PlayTrack(gameTracks.currentTrackNr);
    }

    public void ContinueToNextTrack()
    {
        PlayTrack(gameTracks.GetNextTrackNr());
    }

    public void GotoTrack(int trackNr)
    {
        PlayTrack(trackNr);
    }
    #endregion //player injection


    #region MonoBehaviour

    void Awake()
    {
        // A second instance only logs an error and then overwrites Instance, so the latest Awake
        // wins.
        if (Instance != null)
        {
            Debug.LogErrorFormat(
                this,
                "Another Game instance is already registered, no singleton! Name of other instance: {0}",
                Instance.gameObject.name);
        }

        Instance = this;

        // Caps the frame rate at 60, which sets the ceiling for the fps check in
        // AdjustQualityLevel.
        Application.targetFrameRate = 60;

        gameTime = Helper.Misc.GetComponent<GameTime>(gameObject, true);
        gameUI = FindObjectOfType<GameUI>();
        gameTracks = Helper.Misc.GetComponent<GameTracks>(gameObject, true);
        gameAnalytics = Helper.Misc.GetComponent<GameAnalytics>(gameObject, true);
        deviceOrientationInfo = gameObject.AddComponent<DeviceOrientationInfo>();
        followCamera = FindObjectOfType<FollowCamera>();
        Helper.Misc.GetComponent<Version>(gameObject, true);
        Helper.Misc.GetComponent<GameAnalytics>(gameObject, true);
    }

    IEnumerator Start()
    {
        // Waits briefly before creating the player so TrackObject finds its target, as the side
        // note describes.
        yield return new WaitForSeconds(0.1f);//see desciption on side note

        StartCoroutine(AdjustQualityLevel());

        // The player exists only after this delay, so any PlayTrack call that comes earlier runs
        // against a null player.
        player = new Player();
        gameUI.inGameMenu.OnShowBikeSelection();// loads menu after track has been loaded
    }

    IEnumerator AdjustQualityLevel()
    {
        yield return new WaitForSeconds(5f);//wait till game is loaded
        float t0 = Time.realtimeSinceStartup;
        int count = 60;
        for (int i = 0; i < count; i++)
        {
            yield return null;//wait for one frame
        }
        // Averages over 60 frames; for example 60 frames in 1.0 s gives 60 fps, which is above 50,
        // so quality goes up one level.
        float fps = count / (Time.realtimeSinceStartup - t0);
        if (fps > 50)
        {
            Debug.Log("Increasing quality level!");
            QualitySettings.IncreaseLevel();
        }
        else
        {
            Debug.Log("Not increasing quality - FPS: " + fps);
        }
        yield break;
    }

    void PlayTrack(int trackNr)
    {
        // The player must exist before the track loads, and the track must load before StartTrack
        // places the player at its start transform.
        PreparePlayerInstance();

        LoadTrackInstance(trackNr);

        StartTrack();
    }

    void PreparePlayerInstance()
    {
        player.CreateOrUpdateInstance();
    }

    void LoadTrackInstance(int trackNr)
    {
        gameTracks.LoadTrack(trackNr);
    }

    void StartTrack()
    {
        gameTracks.currentTrack.Reset();
        player.transform.position = gameTracks.currentTrack.StartTransform.position;
        player.transform.rotation = gameTracks.currentTrack.StartTransform.rotation;

        player.locomotion.Run();
        gameTime.Play();
        gameTime.TimeTrackingStart();
        gameUI.SetRestartButton(false);
        gameUI.SetFinishButton(false);

        gameAnalytics.OnTrackStart();

        if (m_notifyOnStartedTrack != null)
        {
            m_notifyOnStartedTrack();
        }
    }

    public void OnCrash()
    {
        // Crash listeners run before the analytics call, which reads the crash reason from
        // locomotion.
        TrackEnd();
        gameAnalytics.OnCrash();
        gameUI.SetRestartButton(true);
    }

    public void OnTrackFinish()
    {
        Debug.Log("FINISH!");
        TrackEnd();
        player.locomotion.OnFinish();
        // Stopping freezes trackTime, so the best time and the finish event below both use the
        // same value.
        gameTime.TimeTrackingStop();
        gameUI.SetFinishButton(true);
        gameTracks.StoreBestTime(gameTime.trackTime);
        gameAnalytics.OnTrackFinish();
    }

    void TrackEnd()
    {
        if (m_notifyOnEndedTrack != null)
        {
            m_notifyOnEndedTrack();
        }
    }
    #endregion //MonoBehaviour
}
/* SIDE NOTE
 *
 * 	Awaiting '0.1f' after Player.Instantiate() avoids target missing error in TrackObject
 * 	currentl TrackObjects are players that have a bool set to store current track
 *      this raises the question if it is no more useful to have a component that is capable to store tracks the player overrans
 *      and at the end return the number of tracks the player hit
 * 	This could (sloppy imho) be solved with registering every TriggerObject in a stack, don't think it's better
 *
 * 	Other possible solutions: http://stackoverflow.com/questions/10357453/waiting-for-a-frame-end
 */
