/*
 * Logs a message whenever this object receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TestEventData : MonoBehaviour, IPointerClickHandler{
	public void OnPointerClick(PointerEventData eventData){
		Debug.Log("Click");
	}
}
