// Stands in for Unity's standard SmoothFollow camera script (without damping).
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;
	public float height = 5f;

	// Keeps the camera distance behind the target (along its heading) and height above it, looking at it.
	void LateUpdate()
	{
		if (target == null) return;
		Vector3 behind = Quaternion.Euler(0f, target.eulerAngles.y, 0f) * Vector3.forward * distance;
		transform.position = target.position - behind + Vector3.up * height;
		transform.LookAt(target);
	}
}
