/*
 * Shows a heading and description with OK and Cancel buttons and stores the two callbacks given to
 * Show. A button press runs the matching callback, then hides the dialog and clears both.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace CustomGUI
{
	// A basic OK/Cancel Dialog window
	public class Dialog : Window
	{
		Action m_okAction;
		Action m_cancelAction;

		[SerializeField]
		Text m_dialogHeading;
		
		[SerializeField]
		Text m_dialogDescription;

		// Simple alternative with just OK button
		public void Show(string heading, string description, Action okAction)
		{
			// Cancel runs the same action as OK.
			Show(heading, description, okAction, okAction);
		}


		public void Show(string heading, string description, Action okAction, Action cancelAction)
		{
			m_okAction = okAction;
			m_cancelAction = cancelAction;

			m_dialogHeading.text = heading;
			m_dialogDescription.text = description;
			
			ShowWindow();
		}


		public void Hide()
		{
			m_okAction = null;
			m_cancelAction = null;
			HideWindow();
		}


		public void OnButton(bool positive)
		{
			if(positive)
			{
				if(m_okAction != null)
				{
					m_okAction();
				}
			}
			else
			{
				if(m_cancelAction != null)
				{
					m_cancelAction();
				}
			}
			// Hide comes after the callback, so HideWindow restores the play state only once the
			// action has run.
			Hide();
		}
	}
}
