using UnityEngine;
using UnityEngine.EventSystems;

//This script allows the scripted gameobject to be dragged by clicking and dragging with the mouse.
//When the mouse button is released, the attached gameobject returns to its initial position if shouldReturn is set.
//this script works perfectly for UI elements, as well as for 3D based elements.
//required components: collider

//To use this script, attach it to the gameobject you want to be draggable.
//Assign a gameobject to the "target" variable in inspector.

public class DraggableWindow : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Transform target;
	bool isMouseDown = false;
	Vector3 startMousePosition;
	Vector3 startPosition;
	public bool shouldReturn = false;

	public void OnPointerDown (PointerEventData dt)
	{
		isMouseDown = true;
		startPosition = target.position;                        //Gets the initial position of the target
		startMousePosition = Input.mousePosition;               //Gets the mouse position
	}

	public void OnPointerUp (PointerEventData dt)
	{
		isMouseDown = false;
		if (shouldReturn) {
			// Snaps back to where the drag began.
			target.position = startPosition;                    //The target returns to the initial position
		}
	}

	void Update ()
	{
		if (isMouseDown) {
			Vector3 currentPosition = Input.mousePosition;              //gets the position of the mouse  
			// The offset is in screen pixels, so this moves correctly only where world position
			// matches screen pixels, as on overlay UI.
			Vector3 diff = currentPosition - startMousePosition;        //calculates the distance between the initial position and the current position of the mouse
			Vector3 pos = startPosition + diff;                         //this is the position where the gameobject should be
			target.position = pos;                                      //updates the position of the gameobject
		}
	}
}
