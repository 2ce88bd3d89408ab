/*
 * Base for GUI windows. ShowWindow pauses game time, remembers whether time was playing and makes
 * the CanvasGroup visible and clickable. HideWindow reverses this and resumes play only if it was
 * playing, and Start hides each window at launch.
 */
using UnityEngine;

namespace CustomGUI
{
	// GUI-Window base class
	public class Window : MonoBehaviour
	{
		[SerializeField]
		protected CanvasGroup m_windowGroup;

		protected bool m_windowVisible;
		bool m_playModeBeforeOpen;

		protected void ShowWindow()
		{
			// Pause if game is unpaused
			m_playModeBeforeOpen = Game.Instance.gameTime.playing || m_playModeBeforeOpen;
			Game.Instance.gameTime.Pause();
			
			m_windowVisible = true;
			m_windowGroup.alpha = 1f;
			m_windowGroup.blocksRaycasts = true;
			m_windowGroup.interactable = true;
		}


		protected void HideWindow()
		{
			// Restore play/pause mode
			if(m_playModeBeforeOpen)
			{
				Game.Instance.gameTime.Play();
			}
			
			m_windowVisible = false;
			m_windowGroup.alpha = 0f;
			m_windowGroup.blocksRaycasts = false;
			m_windowGroup.interactable = false;
			// Reset so that the next ShowWindow samples the play state afresh.
			m_playModeBeforeOpen = false;
		}


		void Start()
		{
			HideWindow();
		}
	}
}
