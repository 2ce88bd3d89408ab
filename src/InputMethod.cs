/*
 * Base class for input devices. On Awake each one registers itself as the game's input, so the one
 * that wakes last is used, then it runs the subclass's OnAwake hook.
 */
using UnityEngine;
using System;

public abstract class InputMethod : MonoBehaviour
{
  Camera m_mainCamera;

  public abstract void GetInput(out float steering, out float acceleration);
  public abstract void RegisterJumpEventReceiver(Action callback);
  public abstract bool InputActive();
  protected abstract void OnAwake();

  #region MonoBehaviour
  void Awake()
  {
    Game.Instance.gameInput = this;
    OnAwake();
  }
  #endregion //MonoBehaviour

  #region properties
  protected Camera mainCamera
  {
    get
    {
      if (m_mainCamera == null)
      {
        // The camera is looked up on first use and then cached.
        m_mainCamera = Game.Instance.followCamera.GetComponent<Camera>();
      }
      return m_mainCamera;
    }
  }
  #endregion //properties
}
