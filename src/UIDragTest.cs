/*
 * Logs a fixed message whenever Drag is called with pointer data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDragTest : MonoBehaviour {
    public void Drag(PointerEventData eventData)
    {
	 	Debug.Log("Event");
	}
}
