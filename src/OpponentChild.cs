/*
 * Handles the visible rider of an opponent. Every two seconds, when checkForSide is set, it
 * records which side of the player it is on and drifts sideways in the matching direction. A
 * trigger on layer 18 knocks it sharply aside for 0.25 s, plays a hurt clip, slows the parent
 * Opponent and awards coins. Sideways motion is written into localPosition.x, limited to the range
 * -5 to 5.
 */
using UnityEngine;
using System.Collections;

public class OpponentChild : MonoBehaviour 
{
	Animation riderAnim;
	bool isAnimationPlaying;

	[HideInInspector]
	public bool outOfControl;
	[HideInInspector]
	public bool checkForSide;
	[HideInInspector]
	public int hitDirection;

	int outDirection;
	Transform thisTransform;

	void Awake()
	{
		thisTransform = transform;
	}

	void Start()
	{
		hitDirection = 0;
		outDirection = 0;
		outOfControl = false;
		isAnimationPlaying = false;
		// The rider's Animation is taken from the second-to-last child, so the child order in the
		// prefab matters.
		riderAnim = thisTransform.GetChild(thisTransform.childCount - 2).GetComponent<Animation>();
	}

	void OnEnable()
	{
		InvokeRepeating("CheckSideMethod", 0f, 2f);
	}

	void CheckSideMethod()
	{
		if(checkForSide)
		{
			Vector3 playerRight = Singleton<GameThings>.Instance.playerObject.TransformDirection(Vector3.right);
			Vector3 between = thisTransform.position - Singleton<GameThings>.Instance.playerObject.position;
			// A negative dot product means the rider lies on the opposite side of the player's
			// right axis, which gives hitDirection 1.
			if(Vector3.Dot(playerRight, between) < 0)
			{
				hitDirection = 1;
			}
			else
			{
				hitDirection = -1;
			}
		}
	}

	public IEnumerator PlayAnimation(string animString)
	{
		if(!isAnimationPlaying)
		{
			isAnimationPlaying = true;
			GameObject moveObject = null;
			// Only non-hurt animations show a named descendant object, and that object is hidden
			// again after the 0.5 s wait.
			if(!animString.Contains("Hurt"))
			{
				moveObject = Singleton<Manager>.Instance.FindTransform(riderAnim.transform, animString).gameObject;
				moveObject.SetActive(true);
			}
			string hitString = riderAnim.name + animString;
			if (riderAnim[hitString] == null)
			{
				// Clips are loaded on first use. The folder name drops the last four characters of
				// the Animation object's name.
				AnimationClip clipToAdd = (AnimationClip)Resources.Load("Animations/" + riderAnim.name.Substring(0, riderAnim.name.Length - 4) + "/Char/" + hitString);
				riderAnim.AddClip(clipToAdd, hitString);
			}
			if(!hitString.Contains("Fatguy"))
			{
				riderAnim[hitString].speed = 0.5f;
			}
			riderAnim.Play(hitString);
			yield return new WaitForSeconds(0.5f);
			if(moveObject != null)
			{
				moveObject.SetActive(false);
			}
			isAnimationPlaying = false;
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.layer == 18)
		{
			outOfControl = true;
			hitDirection = 0;
			if(col.name.Contains("Left"))
			{
				outDirection = -1;
			}
			else
			{
				outDirection = 1;
			}
			Invoke("WaitAMoment", 0.25f);
			StartCoroutine(PlayAnimation(col.name + "Hurt"));
			SoundManager.instance.PlayHitSound();
			// Each hit divides speed by 1.75, so 42 becomes 24, and repeated hits compound.
			thisTransform.parent.GetComponent<Opponent>().moveSpeed /= 1.75f;
			StartCoroutine(GameObject.FindGameObjectWithTag("OtherManager").GetComponent<LatestGameScript>().DisplayText("+10 coins"));
			Singleton<Manager>.Instance.currentCoins += 10;
		}
	}

	void WaitAMoment()
	{
		outOfControl = false;
	}

	void FixedUpdate()
	{
		if(outOfControl)
		{
			float posX = thisTransform.localPosition.x;
			posX = Mathf.Clamp(posX + Time.deltaTime * 30 * outDirection, -5f, 5f);
			// Assigning Vector3.right * posX also zeroes the local y and z on every step.
			thisTransform.localPosition = Vector3.right * posX;
		}
		else if (hitDirection != 0)
		{
			float posX = thisTransform.localPosition.x;
			posX = Mathf.Clamp(posX + Time.deltaTime * 4 * hitDirection, -5f, 5f);
			thisTransform.localPosition = Vector3.right * posX;
		}
	}

	void OnDisable()
	{
		// Also cancels a pending WaitAMoment, and the coroutines stop here too, so their flags are
		// cleared for the next enable.
		CancelInvoke();
		outOfControl = isAnimationPlaying = false;
	}
}
