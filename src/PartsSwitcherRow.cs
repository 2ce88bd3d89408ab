/*
 * Shows a part type and the current part name, with next and previous buttons. Assigning
 * OnNextButton or OnPrevButton adds a listener, so every assignment adds another handler.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PartsSwitcherRow : MonoBehaviour
{
	[SerializeField]
	Text m_typeLabel;

	[SerializeField]
	Text m_partLabel;

	[SerializeField] 
	Button m_nextButton;

	[SerializeField]
	Button m_prevButton;



	public void Initialize(string title)
	{
		m_typeLabel.text = title;
	}

	public void UpdatePartName(string name)
	{
		m_partLabel.text = name;
	}

	public UnityAction OnNextButton
	{
		set { m_nextButton.onClick.AddListener(value); }
	}

	public UnityAction OnPrevButton
	{
		set { m_prevButton.onClick.AddListener(value); }
	}
}
