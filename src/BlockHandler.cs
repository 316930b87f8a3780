/*
 * Holds y and x, which other code sets, and on pointer release, while
 * BlockController.Instance.isGameTouch is true, passes them to CheckWaveOder as (y, x).
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BlockHandler : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {
	int y;
	int x;

	public int Y{ get{return y;}set{y=value;} }
	public int X{ get{return x;}set{x=value;} }

	public void OnPointerUp(PointerEventData eventData){
		if( BlockController.Instance.isGameTouch ){
			BlockController.Instance.CheckWaveOder(y,x);
		}
	}

	public void OnPointerDown(PointerEventData eventData){
	}
}
