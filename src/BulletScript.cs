using UnityEngine;

/// <summary>
/// A missile from GameManager's pool: flies to target (the obstacle's child), then blasts the
/// obstacle and goes back to the pool.
/// </summary>
public class BulletScript : MonoBehaviour {

	[HideInInspector]
	public Transform target;

	void FixedUpdate()
	{
		if(target == null)
			return;

		transform.position = Vector3.MoveTowards(transform.position, target.position, 150 * Time.deltaTime);

		if(Vector3.Distance(transform.position, target.position) < 1)
		{
			GameObject blastEffect = Singleton<GameThings>.Instance.blastEffect;
			blastEffect.transform.position = target.position;
			// Off and on again replays the effect.
			blastEffect.SetActive(false);
			blastEffect.SetActive(true);
			target.parent.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}
	}
}
