/*
 * Reports clicks on a UI element to registered callbacks and detects double clicks. A double click
 * is a second click within the time limit and within the pixel distance of the stored click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputUIPushButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private float m_doubleClickTimeDelta = 0.4f;
    [SerializeField]
    private float m_doubleClickMaxPositionDelta = 5f;

    private float m_lastClickTime;
    private Vector2 m_lastClickPos;

    private System.Action m_clickEventReceiver;
    private System.Action m_doubleClickEventReceiver;

	// Use this for initialization
	void Start ()
    {
        // A start time of -1 makes the very first click at least a second away from it, so it can
        // never complete a double click.
        m_lastClickTime = -1f;	
	}

    public void RegisterEventReceiver(System.Action callback, bool singleClick, bool doubleClick)
    {
        if (singleClick)
        {
            m_clickEventReceiver += callback;
        }

        if(doubleClick)
        {
            m_doubleClickEventReceiver += callback;
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        // Clicks are only tracked when a double-click receiver exists. Single-click receivers
        // still fire on every click, including both halves of a double click.
        if (m_doubleClickEventReceiver != null)
        {
            if(Time.time - m_lastClickTime < m_doubleClickTimeDelta)
            {
                if(Vector2.Distance(data.position, m_lastClickPos) < m_doubleClickMaxPositionDelta)
                {
                    m_doubleClickEventReceiver();
                    // Resetting the time makes a third quick click start a new pair rather than
                    // fire again.
                    m_lastClickTime = -1f;
                }
                else
                {
                    StoreClick(data.position);
                }
            }
            else
            {
                StoreClick(data.position);
            }
        }

        if(m_clickEventReceiver != null)
        {
            m_clickEventReceiver();
        }

        data.Use();
    }

    private void StoreClick(Vector2 position)
    {
        m_lastClickPos = position;
        m_lastClickTime = Time.time;
    }
}
