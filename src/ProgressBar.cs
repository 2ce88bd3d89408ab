/*
 * Moves the bar's right anchor to value, so 0.5 ends the bar mid-parent.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	[SerializeField]
	RectTransform m_bar;

	public void SetValue(float value)
	{
		m_bar.anchorMax = new Vector2(value, 1);
	}
}
