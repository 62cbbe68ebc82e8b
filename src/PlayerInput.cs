/*
 * Forwards UI pointer down and up events from the EventSystem to the player's press handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerInput : MonoBehaviour,
								 IPointerDownHandler, IPointerUpHandler 
{

	public Player Player;

	public void OnPointerDown(PointerEventData eventData)
	{
		Player.HandleMouseDown();
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		Player.HandleMouseUp();
	}
}
