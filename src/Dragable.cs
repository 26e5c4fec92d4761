/*
 * Passes each drag event's pointer movement since the previous event, as a Vector2, to the single
 * callback set last; without one, drags do nothing.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Dragable : Touchable, IDragHandler  {
	private Action<Vector2> actionOnDrag;

	public void SetActionOnDrag(Action<Vector2> action)
	{
		actionOnDrag = action;
	}

    public void OnDrag(PointerEventData eventData)
    {

        
		if(actionOnDrag != null){

			

			Vector2 dragVelo = new Vector2(eventData.delta.x , eventData.delta.y);
			actionOnDrag(dragVelo);
		}
    }

}
