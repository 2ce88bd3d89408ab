/*
 * Runs the pause menu. Show pauses the game, binds the input toggles and opens the main page. Each
 * page switch activates exactly one of five child objects, while other handlers hide the menu and
 * hand off to the game or to a confirmation dialog. Input choices are written straight into the
 * game input, cast to InputUI, and the page's highlights are then refreshed from it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CustomGUI
{
	// The ingame pause-menu
	public class InGameMenu : Window
	{
		[SerializeField]
		Text m_versionLabel;

		[SerializeField]
		GameObject m_mainMenu;
		
		[SerializeField]
		GameObject m_levelSelection;
		
		[SerializeField]
		GameObject m_inputSelection;

		[SerializeField]
		GameObject m_bikeSelection;
		
		[SerializeField]
		GameObject m_developmentSettings;

		[SerializeField]
		Image m_input1Background;
		
		[SerializeField]
		Image m_input2Background;

		[SerializeField]
		Image m_input3Background;

		[SerializeField]
		Image m_input4Background;

		[SerializeField]
		Toggle m_toggleBrake;

		[SerializeField]
		Toggle m_toggleAccelerate;


		/// <summary>
		/// Set on every Show, so the input handlers rely on Show having run first.
		/// </summary>
		InputUI m_input;
		
		
		public void OnRestartButton()
		{
			// The menu hides first and restores play, and the dialog then pauses again while it is
			// open; cancelling only hides the dialog.
			Hide();
			Dialog confirm = Game.Instance.gameUI.dialogConfirm;
			confirm.Show("Restart?", "Restart current run?", Game.Instance.RestartTrack, confirm.Hide);
		}


		public void OnShowLevelSelection()
		{
			SwitchToLevelSelection();
		}
		
	
		public void OnSelectLevel(int levelNr)
		{
			Hide();
			Game.Instance.GotoTrack(levelNr);
		}
		
		
		public void OnShowBikeSelection()
		{
			SwitchToBikeSelection();
		}

		public void OnInputSettings()
		{
			SwitchToInputSettings();
		}
		
		public void OnInputDragSelection(int inputMode)
		{
			// The int from the UI button is cast straight to the mode enum, so buttons must pass 0
			// to 3 to match the four highlight backgrounds.
			m_input.InputMode = (InputUI.UIControlMode) inputMode;
			
			UpdateInputHighlights();
		}
		
		public void OnInputAccelerateSelection(bool useButton)
		{
			m_input.AccelerateButton = useButton;
		}
		
		public void OnInputBrakeSelection(bool useButton)
		{
			m_input.BrakeButton = useButton;
		}
		
		public void OnShowDevelopmentSettings()
		{
			SwitchToDevSettings();
		}
		
		
		public void OnQuitButton()
		{
			Hide();
			
			Game.Instance.gameUI.dialogConfirm.Show("Quit?", "Really leave game?", Application.Quit, Game.Instance.gameUI.dialogConfirm.Hide);
		}
		
		
		public void Show()
		{
			m_input = (InputUI) Game.Instance.gameInput;
			m_versionLabel.text = "Version: " + Version.FullVersion;

			// Clearing first keeps repeated Show calls from stacking duplicate listeners.
			m_toggleBrake.onValueChanged.RemoveAllListeners();
			m_toggleBrake.onValueChanged.AddListener(OnInputBrakeSelection);
			
			m_toggleAccelerate.onValueChanged.RemoveAllListeners();
			m_toggleAccelerate.onValueChanged.AddListener(OnInputAccelerateSelection);

			// ShowWindow sets the visible flag before SwitchToMainMenu checks it, so that check
			// does not call Show again.
			ShowWindow();
			SwitchToMainMenu();
		}


		public void Hide()
		{
			HideWindow();
		}


		void SwitchToMainMenu()
		{
			// Each page switch opens the window first if it is hidden.
			if(!m_windowVisible)
			{
				Show();
			}
			
			m_mainMenu.SetActive(true);
			m_levelSelection.SetActive(false);
			m_developmentSettings.SetActive(false);
			m_inputSelection.SetActive(false);
			m_bikeSelection.SetActive(false);
		}
		
		
		void SwitchToLevelSelection()
		{
			if(!m_windowVisible)
			{
				Show();
			}
			
			m_mainMenu.SetActive(false);
			m_levelSelection.SetActive(true);
			m_developmentSettings.SetActive(false);
			m_inputSelection.SetActive(false);
			m_bikeSelection.SetActive(false);
		}
		
		
		void SwitchToDevSettings()
		{
			if(!m_windowVisible)
			{
				Show();
			}
			
			m_mainMenu.SetActive(false);
			m_levelSelection.SetActive(false);
			m_developmentSettings.SetActive(true);
			m_inputSelection.SetActive(false);
			m_bikeSelection.SetActive(false);
		}
		
		
		void SwitchToInputSettings()
		{
			if(!m_windowVisible)
			{
				Show();
			}
			
			m_mainMenu.SetActive(false);
			m_levelSelection.SetActive(false);
			m_developmentSettings.SetActive(false);
			m_inputSelection.SetActive(true);
			m_bikeSelection.SetActive(false);
			
			UpdateInputHighlights();
		}
		
		
		void SwitchToBikeSelection()
		{
			if(!m_windowVisible)
			{
				Show();
			}
			
			m_mainMenu.SetActive(false);
			m_levelSelection.SetActive(false);
			m_developmentSettings.SetActive(false);
			m_inputSelection.SetActive(false);
			m_bikeSelection.SetActive(true);
			
			// The parts switcher is set up with the active vehicle's parameters each time the bike
			// page opens.
			PartsSwitcher switcher = m_bikeSelection.GetComponentInChildren<PartsSwitcher>();
			VehicleParameterMeter meter = m_bikeSelection.GetComponentInChildren<VehicleParameterMeter>();

			VehicleParameter vp = Game.Instance.player.activeVehicleParams;
			switcher.Setup(meter, vp);
		}
		
		
		void UpdateInputHighlights()
		{
			m_toggleAccelerate.isOn = m_input.AccelerateButton;
			m_toggleBrake.isOn = m_input.BrakeButton;
			
			int currentMode = (int) m_input.InputMode;

			// Update Backgrounds
			Color highlightColor = new Color(1f, .5f, 0f);
			// Only the background of the current mode gets the orange highlight, and the others go
			// white.
			m_input1Background.color = currentMode == 0 ? highlightColor : Color.white;
			m_input2Background.color = currentMode == 1 ? highlightColor : Color.white;
			m_input3Background.color = currentMode == 2 ? highlightColor : Color.white;
			m_input4Background.color = currentMode == 3 ? highlightColor : Color.white;

			// The accelerate toggle is shown only for modes 2 and 3.
			m_toggleAccelerate.gameObject.SetActive(currentMode > 1);
		}
	}
}
