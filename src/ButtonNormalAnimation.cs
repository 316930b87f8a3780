/*
 * Gives a softer press effect than the bouncing variant: pointer down shrinks the element to 0.96,
 * and pointer up grows it back to exactly 1 with no overshoot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonNormalAnimation : MonoBehaviour, IPointerUpHandler, IPointerDownHandler{
	public void OnPointerUp(PointerEventData eventData){
		// Without a Button component, or while it is not interactable, neither press nor release
		// animates; GetComponent runs on every event.
		if(GetComponent<Button>() != null && GetComponent<Button>().interactable ){
			StopCoroutine("UIZoomOutAnimation");
			StartCoroutine("UIZoomInAnimation");
		}
	}
	public void OnPointerDown(PointerEventData eventData){
		if(GetComponent<Button>() != null && GetComponent<Button>().interactable ){
			StopCoroutine("UIZoomInAnimation");
			StartCoroutine("UIZoomOutAnimation");
		}
	}
	IEnumerator UIZoomInAnimation(){
		RectTransform rect = GetComponent<RectTransform>();
		float speed = 0.4f;
		// At 0.4 per second, going from 0.96 back to 1 takes about 0.1 s; the closing assignment
		// removes the last frame's overshoot.
		while(rect.localScale.x<1f){
			rect.localScale = new Vector2(rect.localScale.x+speed*Time.deltaTime, rect.localScale.y+speed*Time.deltaTime);
			yield return null;
		}
		rect.localScale = new Vector2(1, 1); 
	}
	IEnumerator UIZoomOutAnimation(){
		RectTransform rect = GetComponent<RectTransform>();
		float speed = 1.4f;
		while(rect.localScale.x>0.96f){
			rect.localScale = new Vector2(rect.localScale.x-speed*Time.deltaTime, rect.localScale.y-speed*Time.deltaTime);
			yield return null;
		}
		rect.localScale = new Vector2(0.96f, 0.96f);
	}
}
