/*
 * Drives a pooled opponent along GameThings' shared path points toward higher indices at a random
 * speed. Its first child is held at a random sideways offset that OpponentChild later shifts.
 * Reaching index 0 deactivates the opponent two seconds later.
 */
using UnityEngine;

public class Opponent : MonoBehaviour 
{
	[HideInInspector]
	public bool speedFlag;
	[HideInInspector]
	public Vector3 targetPathPoint;
	[HideInInspector]
	public float moveSpeed;
	[HideInInspector]
	public float defaultSpeed;
	Transform child;
	Transform thisTransform;

	void Awake()
	{
		thisTransform = transform;
	}

	void OnEnable()
	{
		if(Random.value > 0.5f) // 50 %
		{
			speedFlag = true;
		}
		else
		{
			speedFlag = false;
		}
		child = thisTransform.GetChild(0);
		child.localPosition = Vector3.zero;
		child.localEulerAngles = Vector3.zero;
		thisTransform.eulerAngles = Vector3.zero;
		child.GetComponent<OpponentChild>().checkForSide = false;		

		// The int overload of Random.Range excludes its maximum, so speed is a whole number from
		// 30 to 59. defaultSpeed keeps that value while OpponentChild divides moveSpeed on hits.
		moveSpeed = Random.Range(30,60);
		defaultSpeed = moveSpeed;
		child.Translate(Random.Range(-4.5f, -1f), 0f, 0f);

		targetPathPoint = Singleton<GameThings>.Instance.pathPoints[Singleton<GameThings>.Instance.pathPoints.Count - 1];
	}

	void FixedUpdate()
	{
		// IndexOf is looked up again on every step. A target that is no longer in the list gives
		// -1, passes this gate, and then schedules Disable below.
		if(Singleton<GameThings>.Instance.pathPoints.IndexOf(targetPathPoint) > 50)
		{
			return;
		}

		if(IsInvoking("Disable"))
		{
			return;
		}

		if(Vector3.Distance(thisTransform.position, targetPathPoint) < 1.5f)
		{
			int index = Singleton<GameThings>.Instance.pathPoints.IndexOf(targetPathPoint);
			if(index - 1 < 0)
			{
				Invoke("Disable", 2f);
				return;
			}
			targetPathPoint = Singleton<GameThings>.Instance.pathPoints[index + 1];
		}
		thisTransform.position = Vector3.MoveTowards(thisTransform.position, targetPathPoint, Time.deltaTime * moveSpeed);
		Vector3 targetDirection = targetPathPoint - thisTransform.position;
		Vector3 newDirection = Vector3.RotateTowards(thisTransform.forward, targetDirection, Time.deltaTime * 10, 0.0F);
		thisTransform.rotation = Quaternion.LookRotation(newDirection);
	}

	void Disable()
	{
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}
}
