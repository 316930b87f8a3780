/*
 * Grid cell input component that stores its row (Y) and column (X) and, on pointer press, passes
 * both to the shared Manager instance.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapBlockhandler : MonoBehaviour, IPointerUpHandler ,IPointerDownHandler
{
	int y;
	int x;
	public int Y
	{
		get{ return y;}
		set{ y = value;}
	}
	public int X
	{
		get{ return x;}
		set{ x = value;}
	}
    public void OnPointerUp(PointerEventData eventData)
	{
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Holding left Control while pressing chooses the delete call; otherwise the set call
		// receives the same row and column.
		if (Input.GetKey (KeyCode.LeftControl)) {
			Manager.Instance.SetMapBlockNumberDelete (y, x);
		} else {
			Manager.Instance.SetMapBlockNumber (y, x);
		}
	}
}
