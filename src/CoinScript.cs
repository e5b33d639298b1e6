using UnityEngine;

/// <summary>
/// Magnetism sets magnetFlag; the coin then moves toward the player until it is taken.
/// </summary>
public class CoinScript : MonoBehaviour {

	[HideInInspector]
	public bool magnetFlag;

	void OnEnable()
	{
		magnetFlag = false;
	}

	void FixedUpdate()
	{
		if(magnetFlag)
		{
			transform.position = Vector3.MoveTowards(transform.position, Singleton<GameThings>.Instance.playerObject.position, 40 * Time.deltaTime);
		}
	}
}
