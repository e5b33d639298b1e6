/*
 * Shows an animated high-score screen that waits three seconds after each enable, then on a mouse
 * release asks the object tagged "OtherManager" to run ShowOutScreen and destroys itself. Start
 * sets up the scene once, and each physics step scrolls the background.
 */
using UnityEngine;

public class ShowHighScore : MonoBehaviour
{

	bool checkForTap = false;
	Transform roadTransform;
	Transform thisTransform;
	
	void Awake ()
	{
		thisTransform = transform; 
	}
	
	void OnEnable ()
	{
		// Releases in the first three seconds are ignored, so an early tap cannot skip the screen.
		Invoke ("SetCheckForTap", 3.0f);
	}
	
	void SetCheckForTap ()
	{
		checkForTap = true;
	}
	
	void Start ()
	{
		thisTransform.GetChild(2).localEulerAngles = Vector3.up * 180.0f;
		roadTransform = thisTransform.Find ("Background");
		Transform middle = thisTransform.GetChild(thisTransform.childCount-1);
		Animation middleAnim1 = middle.GetChild (0).GetComponent <Animation> ();
		Animation middleAnim2 = middle.GetChild (1).GetComponent <Animation> ();
		// Clip names are the child's name plus a suffix; half speed doubles each clip's length.
		middleAnim1[middle.GetChild (0).name + "LiftingBikeFront"].speed = 0.5f;
		middleAnim2[middle.GetChild (1).name + "LiftingBikeFront"].speed = 0.5f ;
		middleAnim1.Play(middle.GetChild (0).name + "LiftingBikeFront");
		middleAnim2.Play(middle.GetChild (1).name + "LiftingBikeFront");
		middleAnim2.PlayQueued (middle.GetChild (1).name + "MiddleIdle");
		middleAnim1.PlayQueued (middle.GetChild (0).name + "TiresRotate");
	}
	
	void FixedUpdate ()
	{
		if (checkForTap)
		{
			if (Input.GetMouseButtonUp(0))
			{
				GameObject.FindGameObjectWithTag("OtherManager").SendMessage("ShowOutScreen");
				Destroy(gameObject);
			}
		}

		// Moves one unit per fixed step along this object's z axis; past local z 110 it snaps back
		// to zero, looping the road.
		roadTransform.Translate(0,0,1,transform);
		if (roadTransform.localPosition.z > 110.0f)
			roadTransform.localPosition = Vector3.zero;
	}
}
