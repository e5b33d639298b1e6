using UnityEngine;

/// <summary>
/// Hides the object two real-time seconds after deactiveTime, which the caller stamps with
/// Time.realtimeSinceStartup when showing it.
/// </summary>
public class DeactiveWithDelay : MonoBehaviour {

	[HideInInspector]
	public float deactiveTime;

	void Update()
	{
		if(Time.realtimeSinceStartup - deactiveTime > 2f)
		{
			gameObject.SetActive(false);
		}
	}
}
