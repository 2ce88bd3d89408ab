/*
 * Draws touch feedback on the UI canvas: a marker at the touch start and a direction image that
 * animates toward the current drag point. Screen positions are converted to canvas units with
 * factors recomputed after each orientation change.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TouchVisualization : MonoBehaviour
{
	[SerializeField]
	private Image m_touchImage;
	
	[SerializeField]
	private Image m_touchDirectionImage;
	
	[SerializeField]
	private float m_dragAnimSpeed = 1.0f;
	
	private Vector2 m_touchPosition = Vector2.zero;
	private bool m_dragActive = false;
	
	// Used to translate screen coordinates to canvas coordinates
	private Vector2 m_screenCenter;
	private Vector2 m_scaleFactor;
	private RectTransform m_canvasTransform;
	
	
	void Start()
	{
		m_canvasTransform = FindObjectOfType<CanvasScaler>().GetComponent<RectTransform>();
		
		Game.Instance.deviceOrientationInfo.RegisterOnOrientationChangeEventListener(OnOrientationChange, true);
		// Starting from true lets the next call see a change to false, which disables both images.
		m_dragActive = true;
		UpdateVisualization(false, Vector2.zero, true, true, true);
	}


	void OnOrientationChange(bool isLandscape)
	{
		StartCoroutine("UpdateScreenLayoutParameter");
	}


	IEnumerator UpdateScreenLayoutParameter()
	{
		// Work-around: The resolution won't update until next frame
		yield return null;

		// Gives canvas units per screen pixel; a 1920-wide canvas on a 960-pixel screen gives 2.
		m_scaleFactor = new Vector2(m_canvasTransform.sizeDelta.x / Screen.width, m_canvasTransform.sizeDelta.y / Screen.height);
		m_screenCenter = m_canvasTransform.sizeDelta * .5f;
	}


	public void UpdateVisualization(bool dragActive, Vector2 dragPos, bool relativeDrag, bool inputX, bool inputY)
	{
		dragPos.Scale(m_scaleFactor);
		
		// Runs only when a drag starts or ends: the start point is stored and both images are
		// switched on or off.
		if(m_dragActive != dragActive)
		{
			m_touchPosition = dragPos;
			
			// Activate / deactivate images
			m_touchImage.enabled = dragActive;
			m_touchDirectionImage.enabled = dragActive;

			m_touchImage.rectTransform.anchoredPosition = m_touchPosition;
		}

		if(dragActive)
		{
			// A locked axis keeps the start coordinate, so only the other axis moves.
			if(!inputX) dragPos.x = m_touchPosition.x;
			if(!inputY) dragPos.y = m_touchPosition.y;
			
			if(!relativeDrag)
			{
				// Track the touch position
				m_touchImage.rectTransform.anchoredPosition = dragPos;
				// The factor cycles from 0.5 to 1 every m_dragAnimSpeed seconds, moving the image
				// from halfway between the centre and the touch to the touch itself.
				m_touchDirectionImage.rectTransform.anchoredPosition = Vector2.Lerp(m_screenCenter, dragPos, .5f + .5f * (Time.time % m_dragAnimSpeed) / m_dragAnimSpeed);
			}
			else
			{
				m_touchDirectionImage.rectTransform.anchoredPosition = Vector2.Lerp(m_touchPosition, dragPos, (Time.time % m_dragAnimSpeed) / m_dragAnimSpeed);
			}
		}
		
		m_dragActive = dragActive;
	}
}
