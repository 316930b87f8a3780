/*
 * Gives a UI element a press-and-release scale effect. Pointer down shrinks it to 0.8. Pointer up
 * grows it past 1.14, back below 0.9, then settles at exactly 1. The coroutines are started by
 * name so each handler can stop the opposite one before starting its own, which keeps the two from
 * fighting over localScale.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class ButtonAnimation : MonoBehaviour, IPointerUpHandler, IPointerDownHandler{
	public void OnPointerUp(PointerEventData eventData){
		StopCoroutine("UIZoomOutAnimation");
		StartCoroutine("UIZoomInAnimation");
	}
	public void OnPointerDown(PointerEventData eventData){
		StopCoroutine("UIZoomInAnimation");
		StartCoroutine("UIZoomOutAnimation");
	}
	IEnumerator UIZoomInAnimation(){
		RectTransform rect = GetComponent<RectTransform>();
		float speed = 3.4f;
		// Both axes change by the same amount but only x is tested, so this assumes a uniform
		// scale; from 0.8 at 3.4 per second the overshoot takes about 0.1 s.
		while(rect.localScale.x<1.14f){
			rect.localScale = new Vector2(rect.localScale.x+speed*Time.deltaTime, rect.localScale.y+speed*Time.deltaTime);
			yield return null;
		}
		speed = 2.2f;
		while(rect.localScale.x>0.9f){
			rect.localScale = new Vector2(rect.localScale.x-speed*Time.deltaTime, rect.localScale.y-speed*Time.deltaTime);
			yield return null;
		}
		speed = 1.6f;
		while(rect.localScale.x<1f){
			rect.localScale = new Vector2(rect.localScale.x+speed*Time.deltaTime, rect.localScale.y+speed*Time.deltaTime);
			yield return null;
		}
		rect.localScale = new Vector2(1, 1);
	}
	IEnumerator UIZoomOutAnimation(){
		RectTransform rect = GetComponent<RectTransform>();
		float speed = 3f;
		while(rect.localScale.x>0.8f){
			rect.localScale = new Vector2(rect.localScale.x-speed*Time.deltaTime, rect.localScale.y-speed*Time.deltaTime);
			yield return null;
		}
		rect.localScale = new Vector2(0.8f, 0.8f);
	}
}
