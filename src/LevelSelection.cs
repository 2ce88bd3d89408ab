/*
 * Fills the level list by cloning the template button once for each track after the first. The
 * template itself is reused for track 0, and each button is wired to select its track in the
 * in-game menu.
 */
using UnityEngine;
using UnityEngine.UI;

// Create all necessary level selection buttons
public class LevelSelection : MonoBehaviour
{
	[SerializeField]
	GameObject m_levelSelectionButton;
	
	private void Start ()
	{
		int trackNr = Game.Instance.gameTracks.totalTrackNr;
		
		for(int levelNr = 1; levelNr < trackNr; levelNr++)
		{
			GameObject obj = Object.Instantiate(m_levelSelectionButton);
			obj.transform.SetParent(m_levelSelectionButton.transform.parent, false);
			obj.transform.localScale = Vector3.one;

			ConfigureButton(obj, levelNr);
		}

		ConfigureButton(m_levelSelectionButton, 0);
	}


	void ConfigureButton(GameObject newButton, int levelNr)
	{
		Button button = newButton.GetComponent<Button>();
		
		// Button Action
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
		{
			Game.Instance.gameUI.inGameMenu.OnSelectLevel(levelNr);
		});
		
		Text label = newButton.GetComponentInChildren<Text>();
		// Labels count from one, so track 0 shows as "1. " followed by its name.
		label.text = (1+levelNr) + ". " + Game.Instance.gameTracks.GetTrackName(levelNr);
	}
}
