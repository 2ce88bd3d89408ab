/*
 * Connects the scene's UI objects to the game: it exposes the dialogs and in-game menu, shows or
 * hides the restart and finish buttons, and writes the current and best track times each frame.
 * Its public handlers open the menu, quit, reset saved settings and toggle debug output.
 */
using UnityEngine;
using CustomGUI;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
  [SerializeField]
  GameObject m_restartButton;

  [SerializeField]
  GameObject m_finishButton;

  [SerializeField]
  InGameMenu m_inGameMenu;

  [SerializeField]
  Dialog m_dialog_Confirm;

  [SerializeField]
  Dialog m_dialog_Message;

  [SerializeField]
  Text m_timeDisplay;

  #region properties
  public Dialog dialogConfirm { get; private set; }
  public Dialog dialogMessage { get; private set; }
  public InGameMenu inGameMenu { get; private set; }
  #endregion //properties

  #region MonoBehaviour
  void Awake()
  {
    dialogConfirm = m_dialog_Confirm;
    dialogMessage = m_dialog_Message;
    inGameMenu = m_inGameMenu;

    // Both buttons start hidden, and Game shows them after a crash or a finish.
    SetRestartButton(false);
    SetFinishButton(false);
    m_timeDisplay.text = string.Empty;
  }

  void Update()
  {
    // The text is rebuilt every frame with two decimals. A track with no stored best time shows
    // 999.00.
    m_timeDisplay.text = string.Format(
        "Time: {0}\nBest: {1}",
          Game.Instance.gameTime.trackTime.ToString("0.00"),
          Game.Instance.gameTracks.bestTime.ToString("0.00"));
  }
  #endregion //MonoBehaviour

  #region public interface
  public void SetRestartButton(bool active)
  {
    m_restartButton.SetActive(active);
  }

  public void SetFinishButton(bool active)
  {
    m_finishButton.SetActive(active);
  }

  public void OnMenuButton()
  {
    m_inGameMenu.Show();
  }

  /// <summary>
  /// Unity also calls a method with this name when the application is quitting.
  /// </summary>
  public void OnApplicationQuit()
  {
    Application.Quit();
  }

  public void OnResetUserSettings()
  {
    Debug.LogWarning("Resetting PlayerPrefs... more elegant way needed!");
    // This deletes every saved preference, including all best track times.
    PlayerPrefs.DeleteAll();
  }

  public void OnToggleDebugView()
  {
    // Does nothing when no debug output object is in the scene.
    var output = FindObjectOfType<DebuggingOutput>();
    if (output != null)
    {
      output.ToggleOutputDisplay();
    }
  }

  #endregion //public interface
}
