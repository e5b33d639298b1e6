/*
 * Moves a pooled obstacle along the shared path points held by GameThings. It starts at the last
 * point and steps one index each time it arrives, in a direction chosen at random, while its first
 * child carries a random sideways offset. Arriving at index 0 schedules deactivation two seconds
 * later. ActionMovie replaces this path-following with the MoveBack coroutine, which hops the
 * child upward along later points and then deactivates the object. OnDisable stops that coroutine
 * and any iTween on the child.
 */
using UnityEngine;
using System.Collections;

public class Obstacle : MonoBehaviour 
{
	int direction;
	Vector3 targetPathPoint;
	float moveSpeed;
	Transform child;
	
	[HideInInspector]
	public bool finish;

	Transform thisTransform;

	void Awake()
	{
		thisTransform = transform;
	}

	void OnEnable()
	{
		finish = false;
		child = thisTransform.GetChild(0);
		child.localPosition = Vector3.zero;
		child.localEulerAngles = Vector3.zero;
		thisTransform.eulerAngles = Vector3.zero;
		moveSpeed = 20f;
		direction = 1;
		// Random.value is above 0.65 about 35% of the time, so that share of obstacles walks
		// toward higher indices.
		if(Random.value > 0.65f)
		{
			direction *= -1;
		}
		child.Translate(Random.Range(-4.5f, -1f), 0f, 0f);
		targetPathPoint = Singleton<GameThings>.Instance.pathPoints[Singleton<GameThings>.Instance.pathPoints.Count - 1];
	}

	void FixedUpdate()
	{
		// ActionMovie sets direction to 0 so that MoveBack alone controls the object.
		// Forward-moving obstacles also stay idle while their target's index is above 50.
		if ((direction == 1 && Singleton<GameThings>.Instance.pathPoints.IndexOf(targetPathPoint) > 50) || direction == 0)
		{
			return;
		}

		if(IsInvoking("Disable"))
		{
			return;
		}

		if(Vector3.Distance(thisTransform.position, targetPathPoint) < 1f)
		{
			int currentIndex = Singleton<GameThings>.Instance.pathPoints.IndexOf(targetPathPoint);
			if(currentIndex - 1 < 0)
			{
				Invoke("Disable", 2f);
				return;
			}
			targetPathPoint = Singleton<GameThings>.Instance.pathPoints[currentIndex + direction];
		}
		thisTransform.position = Vector3.MoveTowards(thisTransform.position, targetPathPoint, Time.deltaTime * moveSpeed);
		Vector3 targetDirection = targetPathPoint - thisTransform.position;
		// The turn limit is moveSpeed / 10 = 2 radians per step and is not scaled by deltaTime, so
		// the facing catches up almost at once.
		Vector3 newDirection = Vector3.RotateTowards(thisTransform.forward, targetDirection, moveSpeed / 10, 0.0F);
		thisTransform.rotation = Quaternion.LookRotation(newDirection);
	}

	void Disable()
	{
		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		StopAllCoroutines();
		iTween.Stop(child.gameObject);
	}

	public void ActionMovie()
	{
		direction = 0;
		StartCoroutine(MoveBack());
	}

	IEnumerator MoveBack()
	{
		int currentIndex = Singleton<GameThings>.Instance.pathPoints.IndexOf(targetPathPoint);
		// This resolves to the current target itself, and the loop then advances one index per
		// hop. Each hop raises the child by 0.75.
		Vector3 next = Singleton<GameThings>.Instance.pathPoints[currentIndex];
		float timeNow = Time.time;
		float pos = thisTransform.position.y;
		while (Time.time - timeNow < 2)
		{
			currentIndex = Singleton<GameThings>.Instance.pathPoints.IndexOf(next);
			currentIndex++;
			next = Singleton<GameThings>.Instance.pathPoints[currentIndex];
			pos += 0.75f;
			iTween.MoveTo(child.gameObject, new Vector3(next.x, pos, next.z), 0.035f);
			iTween.RotateBy(child.gameObject, Vector3.up * 22.5f, 0.035f);
			yield return new WaitForSeconds(0.035f);
		}
		gameObject.SetActive(false);
	}
}
