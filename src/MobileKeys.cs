using UnityEngine;

public class MobileKeys : MonoBehaviour {

    private bool m_quitDialogVisible;

	void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            // This only tracks Escape presses; closing the dialog another way leaves the flag out
            // of step.
            m_quitDialogVisible = !m_quitDialogVisible;
            if(m_quitDialogVisible)
            {
                Game.Instance.gameUI.dialogConfirm.Show("Quit", "Current progress will be lost!", Application.Quit, null);
            }
            else
            {
                Game.Instance.gameUI.dialogConfirm.Hide();
            }
        }
	}
}
