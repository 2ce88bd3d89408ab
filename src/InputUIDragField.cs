/*
 * Tracks one pointer over a UI rect and exposes its drag state. It keeps a drag total scaled to
 * the rect's size, the start position and the latest screen position. Pointer down and up call the
 * begin and end drag handlers, so isDragging turns true on touch, before any movement. Every
 * handler marks its event as used.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputUIDragField : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
     private Vector2 m_dragSum;
     private Vector2 m_dragStart;
     private Vector2 m_dragPosition;
     private Vector2 m_normalizeFactor;
     private bool m_dragActive;

    void Start()
    {
        RectTransform rect = GetComponent<RectTransform>();
        m_normalizeFactor = Vector2.zero;
        // Reciprocals of the rect size make the drag total a fraction of the field. For example,
        // 100 px across a 400 px wide field adds 0.25.
        m_normalizeFactor.x = 1f / rect.rect.width;
        m_normalizeFactor.y = 1f / rect.rect.height;
    }

	public void OnInitializePotentialDrag(PointerEventData data) 
	{
        m_dragSum = Vector2.zero;
        data.Use();
	}

	public void OnBeginDrag(PointerEventData data) 
	{
        m_dragPosition = data.position;
        m_dragStart = m_dragPosition;
        m_dragActive = true;
        data.Use();
    }

	public void OnDrag(PointerEventData data) 
	{
        m_dragSum += NormalizeDrag(data.delta);
		m_dragPosition = data.position;
        data.Use();
    }

	public void OnEndDrag(PointerEventData data) 
	{
        // The total resets on release, so GetCurrentDragX reads 0 between drags, while the last
        // position stays stored.
        m_dragSum = Vector2.zero;
		m_dragActive = false;
        data.Use();
    }

	public void OnPointerDown(PointerEventData data)
	{
        OnBeginDrag(data);
        data.Use();
    }

	public void OnPointerUp(PointerEventData data)
	{
		OnEndDrag(data);
        data.Use();
    }

    private Vector2 NormalizeDrag(Vector2 dragInPixel)
    {
        return Vector2.Scale(dragInPixel, m_normalizeFactor);        
    }

    public float GetCurrentDragX()
    {
        return m_dragSum.x;
    }

    public float GetCurrentDragY()
    {
        return m_dragSum.y;
    }

    public Vector2 GetCurrentDrag()
    {
        return m_dragSum;
    }

    public Vector2 GetCurrentPosition()
    {
        return m_dragPosition;
    }

    public Vector2 GetDragStartPosition()
    {
        return m_dragStart;
    }

    public bool isDragging { get { return m_dragActive; } }
}
