using UnityEngine;
using UnityEngine.EventSystems;

// Lo stick a schermo: deltaX è lo scostamento laterale del dito dallo stick mentre lo si trascina, 0 quando lo si lascia
public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler
{
	public float deltaX;

	public void OnDrag(PointerEventData eventData)
	{
		deltaX=eventData.position.x-transform.position.x;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		deltaX=0;
	}
}
