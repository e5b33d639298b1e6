using UnityEngine;

/// <summary>
/// A horizontal drag longer than 50 pixels sends OnSwipeLeft or OnSwipeRight to every receiver
/// still alive. A release counts only after a press that this script saw.
/// </summary>
public class SwipeScript : MonoBehaviour {

	public GameObject[] receivers;

	private Vector3 startPosition;

	private bool pressed;

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			startPosition = Input.mousePosition;
			pressed = true;
		}

		if(Input.GetMouseButtonUp(0) && pressed)
		{
			pressed = false;
			Vector3 delta = Input.mousePosition - startPosition;
			if(Mathf.Abs(delta.x) > 50 && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			{
				string swipe = delta.x > 0 ? "OnSwipeRight" : "OnSwipeLeft";
				foreach(GameObject receiver in receivers)
				{
					if(receiver != null)
						receiver.SendMessage(swipe, null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
