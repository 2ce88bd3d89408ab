/*
 * Holds the track prefabs, and on LoadTrack creates the chosen one, destroys the previous
 * instance, rotates the new one and loads its stored best time. Receivers registered for load
 * notifications are then called. Best times are kept in PlayerPrefs per track name.
 */
using UnityEngine;
using System;

public class GameTracks : MonoBehaviour
{
  [SerializeField]
  Track[] m_trackPrefabs;

  GameObject m_loadedTrackGO;
  int m_loadedTrackNr;
  Action m_trackLoadNotifyReceivers;

  #region properties
  public Track currentTrack { get; private set; }

  public int currentTrackNr { get { return m_loadedTrackNr; } }

	public int totalTrackNr { get { return m_trackPrefabs.Length; } }

  public float bestTime { get; private set; }
  #endregion //properties

  #region public interface
  public void RegisterTrackLoadNotification(Action callback)
  {
    m_trackLoadNotifyReceivers += callback;
  }

  public string GetTrackName(int trackNr)
  {
    if (trackNr >= 0 && trackNr < m_trackPrefabs.Length)
    {
      return m_trackPrefabs[trackNr].name;
    }
    else
    {
      Debug.LogError("Cannot get track name, index out of range!");
      return "N/A";
    }
  }

  public int GetNextTrackNr()
  {
    // Wraps after the last track: with 3 tracks and track 2 loaded, the next is 0.
    if (m_loadedTrackNr < m_trackPrefabs.Length - 1)
    {
      return m_loadedTrackNr + 1;
    }
    else
    {
      return 0;
    }
  }

  public void LoadTrack(int trackNr)
  {
    if (trackNr >= 0 && trackNr < m_trackPrefabs.Length)
    {
      // The new instance is created before the old one is destroyed, so the two briefly exist
      // together.
      GameObject go = Factory.Track(new TrackParameter(m_trackPrefabs[trackNr].gameObject));
      if (m_loadedTrackGO != null)
      {
        Destroy(m_loadedTrackGO);
      }
      m_loadedTrackNr = trackNr;
      m_loadedTrackGO = go;
    }
    else
    {
      Debug.LogWarning("Cannot load track '" + trackNr + "' -> index out of range!");
    }

    if (m_loadedTrackGO != null)
    {
      currentTrack = m_loadedTrackGO.GetComponent<Track>();
    }
    // The track is turned about the world Y axis by its own TrackRotation.
    m_loadedTrackGO.transform.rotation = Quaternion.Euler(0, currentTrack.TrackRotation, 0);

    LoadBestTimeForCurrentTrack();

    // Receivers run after currentTrack and bestTime are set, so they see the new track's data.
    if (m_trackLoadNotifyReceivers != null)
    {
      m_trackLoadNotifyReceivers();
    }
  }
  #endregion //public interface

  #region internal
  private void LoadBestTimeForCurrentTrack()
  {
    // When no time is stored for this track name, the best time is 999.
    bestTime = PlayerPrefs.GetFloat("bestTime_" + currentTrack.name, 999);
  }

  public void StoreBestTime(float time)
  {
    // Only a lower time is written, so finishing slower keeps the old record.
    if (time < bestTime)
    {
      PlayerPrefs.SetFloat("bestTime_" + currentTrack.name, time);
      bestTime = time;
    }
  }
  #endregion //internal
}
