/*
 * Shows a quit confirmation on Escape, and hides it on the next Escape. Confirming quits the
 * application.
 */
using UnityEngine;

public class MobileKeys : MonoBehaviour {

    private bool m_quitDialogVisible;

	void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape toggles the dialog; its Cancel button clears the flag too.
            m_quitDialogVisible = !m_quitDialogVisible;
            if(m_quitDialogVisible)
            {
                // Confirming calls Application.Quit; the cancel callback keeps the flag in step
                // with the dialog.
                Game.Instance.gameUI.dialogConfirm.Show("Quit", "Current progress will be lost!", Application.Quit, () => m_quitDialogVisible = false);
            }
            else
            {
                Game.Instance.gameUI.dialogConfirm.Hide();
            }
        }
	}
}
