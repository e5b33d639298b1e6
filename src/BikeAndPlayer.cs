/*
 * Spawns the rider and bike models picked by the "Rider" and "Bike" PlayerPrefs indexes under this
 * object, loads their animation clips from Resources, and drives their lean, hover and animations.
 * Start names both models from Manager's BikeName, because every clip is later played by that name
 * plus a suffix. FixedUpdate reads the parent's SimpleController input on each physics step to
 * tilt the models and pick lean or idle clips, unless animationPlaying or doingStunt blocks it.
 * Flight, crash and respawn are public calls that share state with other scripts through
 * Singleton<GameThings> (flying, relaxing, nearByOpponents). The swipe handlers start short hit
 * coroutines and, when opponents are near, sometimes a delayed look-back stunt.
 */
using UnityEngine;
using System.Collections;

public class BikeAndPlayer : MonoBehaviour {
	
	//ARRAYS TO HOLD PLAYER, BIKE AND RAGDOLL OBJECTS
	public GameObject[] ridersArray;
	public GameObject[] bikesArray;
	public GameObject[] ragdollsArray;
	
	private GameObject bike;
	private GameObject rider;
	
	//ANIMATION REFERENCES
	private Animation riderAnim;
	private Animation bikeAnim;
	
	//BOOLS TO CONTROL ANIMATION
	private bool animationPlaying;
	private bool doingStunt = false;
	
	//CLONE OF DIE ANIMATION
	private GameObject ragdollClone;
	
	private SmoothFollow cameraScript;
	
	private string[] hitAnimations;
	
	private GameManager gameManagerInstance;
	
	[HideInInspector]
	public	Transform 	thisTransform;

	public Transform cloneParent;
	
	private SimpleController playerController;

	void Awake () 
	{
		// thisTransform is public and is set in Awake, so other scripts can read it in their own
		// Start.
		thisTransform = transform;
	}
	
	// Use this for initialization
	void Start () {
	    // The parent must carry a SimpleController, because FixedUpdate reads its inputValue on
	    // every step.
	    playerController = thisTransform.parent.GetComponent<SimpleController> ();
	    
	    gameManagerInstance = GameObject.FindGameObjectWithTag ("Manager").GetComponent<GameManager> ();
	    
	    // The shared opponent list is replaced with an empty one on each Start, so OpponentCame
	    // and OpponentGone must not run before this.
	    Singleton<GameThings>.Instance.nearByOpponents = new System.Collections.Generic.List<Transform> ();
	    
	    // Indexes 0–1 are left moves and 2–3 are right moves. The swipe handlers use
	    // Random.Range(0,2) or (2,4), whose upper bound is exclusive.
	    hitAnimations = new string[4]{"LeftPunch","LeftKick","RightPunch","RightKick"};
	    
	    cameraScript = Camera.main.GetComponent<SmoothFollow> ();
	    //SET PLAYERPREF FOR TESTING
	    PlayerPrefs.SetInt ("Bike", PlayerPrefs.GetInt ("Bike"));
	    PlayerPrefs.SetInt ("Rider", PlayerPrefs.GetInt ("Rider"));


	    //ASSIGN RIDER AND BIKE
	    rider = Instantiate (ridersArray [PlayerPrefs.GetInt ("Rider")], Vector3.zero, Quaternion.identity) as GameObject;
	    bike = Instantiate (bikesArray [PlayerPrefs.GetInt ("Bike")], Vector3.zero, Quaternion.identity) as GameObject;
	    
	    
	    //ASSIGN ANIMATIONS
	    riderAnim = rider.GetComponent<Animation> ();
	    bikeAnim = bike.GetComponent<Animation> ();
	    
	    //ADD THEM INTO THIS FOLLOW OBJECT
	    bike.transform.parent = transform;
	    rider.transform.parent = transform;
	    
	    // Both models sit at this object's origin with no rotation, and ReBirthMethod restores
	    // this same pose.
	    bike.transform.localPosition = Vector3.zero;
	    bike.transform.localEulerAngles = Vector3.zero;
	    
	    rider.transform.localPosition = Vector3.zero;
	    rider.transform.localEulerAngles = Vector3.zero;
	    
	    //RENAME RIDER AND BIKE FOR EASY TRACE
	    string bikeStr = Singleton<Manager>.Instance.BikeName ();
	    // For example, a bikeStr of "X" names the rider "XChar", so the idle clip must be named
	    // "XCharMiddleIdle".
	    bike.name = bikeStr + "Bike";
	    rider.name = bikeStr + "Char";
	    
	    //STORE ANIMATIONS TO PLAY DURING GAMEPLAY
	    //RESOURCE FOLDER PATH
	    string resourcePathStr = "Animations/" + bikeStr + "/Char/";

	    //LOAD ALL ANIMATIONS RELATED TO CHARACTER
	    Object[] allAnim = Resources.LoadAll (resourcePathStr, typeof(AnimationClip));
	    
	    //LOOP THROUGH ALL OF THEM
	    foreach (Object g in allAnim) {
		AnimationClip 	clip = g as AnimationClip;
		// Each clip is stored under its asset name, so the asset files must already carry the
		// model-name prefix for the Play calls to find them.
		riderAnim.AddClip (clip, clip.name);
	    }
	    
	    //RESOURCE FOLDER PATH
	    resourcePathStr = "Animations/" + bikeStr + "/Bike/";
	    
	    //LOAD ALL ANIMATIONS RELATED TO BIKE
	    allAnim = Resources.LoadAll (resourcePathStr, typeof(AnimationClip));
	    
	    //LOOP THROUGH ALL OF THEM
	    foreach (Object g in allAnim) {
		AnimationClip 	clip = g as AnimationClip;
		bikeAnim.AddClip (clip, clip.name);
	    }
	    
	    //SLOW DOWN THE BIKE ANIMATION A LITTLE
	    foreach (AnimationState state in bikeAnim) {
		state.speed = 0.55f;
	    }
	    
	    //SLOW DOWN THE RIDER ANIMATION as well like bike
	    foreach (AnimationState state in riderAnim) {
		state.speed = 0.55f;
	    }
	    
	    //SETUP THE ANIMATION
	    bikeAnim.Play (bike.name + "TiresRotate");
	    riderAnim.Play (rider.name + "MiddleIdle");
	    
	    //CREATE CLONE OF BIKE AND RIDER TO MAKE SMOOTH WHEEL SPRITE ANIMATION AND ROAD ANIMATION
	    GameObject 	charClone = Instantiate (rider, Vector3.zero, Quaternion.identity) as GameObject;
	    GameObject 	bikeClone = Instantiate (bike, Vector3.zero, Quaternion.identity) as GameObject;
	    
	    charClone.transform.parent = bikeClone.transform.parent = cloneParent;
	    charClone.transform.localPosition = bikeClone.transform.localPosition = Vector3.zero;

	    charClone.name = rider.name;
	    bikeClone.name = bike.name;

	    bikeClone = null;
	    charClone = null;

	    resourcePathStr=null;
	}
	
	void FixedUpdate () {
		float yPosValue = thisTransform.localPosition.y;
		
	    if (Singleton<GameThings>.Instance.flying) {
			// y eases toward 4 at a rate of 3×deltaTime. For example, starting at 0 with deltaTime
			// 0.02, the first step gives 0.24. The early return skips the lean and clip choice
			// below.
			yPosValue = Mathf.Lerp(yPosValue, 4f, Time.deltaTime * 3f);			
			thisTransform.localPosition = new Vector3(thisTransform.localPosition.x, yPosValue, 0f);
			
			return;			
		}
		
		if (yPosValue != 0f) {
			yPosValue = Mathf.Lerp(yPosValue, 0f, Time.deltaTime * 3f);
		}
		
		// Vector3.up times y also sets x and z back to 0, so this object never drifts sideways.
		thisTransform.localPosition = Vector3.up * yPosValue;
		
		float inPutValue = playerController.inputValue;
		
		Vector3 angles = thisTransform.localEulerAngles;
	    // A full input of 1 targets a roll of −25° and a yaw of 18°. LerpAngle takes the short way
	    // round, so a wrapped value such as 350° does not spin back through 0.
	    angles.z = Mathf.LerpAngle (angles.z, -inPutValue * 25f, 10f * Time.deltaTime);
		angles.y = Mathf.LerpAngle (angles.y, inPutValue * 18f, 10f * Time.deltaTime);

		thisTransform.localEulerAngles = angles;

		if (!animationPlaying && !doingStunt) {
		    // Input between −0.1 and 0.1 counts as centred.
		    if (inPutValue < -.1f) {
			riderAnim.CrossFade (rider.name + "LeftEnd", .5f);
		    } else if (inPutValue > .1f) {
			riderAnim.CrossFade (rider.name + "RightEnd", .5f);
		    } else {
			riderAnim.CrossFade (rider.name + "MiddleIdle", .5f);
		    }
		}
	} //FixedUpdate

	public void AccidentEffect () {
	    // ReBirthMethod removes the Rigidbody and BoxCollider added here, so crash and respawn
	    // calls must alternate.
	    Rigidbody 	bikePhysics = bike.AddComponent<Rigidbody> ();

		int flyingValue = 300;
	    
	    // The ragdoll is taken from the same "Rider" index as the rider prefab, so ragdollsArray
	    // must line up with ridersArray.
	    ragdollClone = (GameObject) Instantiate (ragdollsArray [PlayerPrefs.GetInt ("Rider")], thisTransform.position, Quaternion.identity);
	    ragdollClone.transform.Translate (0, 2, 0);
	    ragdollClone.transform.eulerAngles = new Vector3 (Random.Range (0, 360), Random.Range (0, 360), Random.Range (0, 360));
	    ragdollClone.transform.parent = transform;
	    bike.AddComponent<BoxCollider> ();
	    
	    bikePhysics.AddForce (new Vector3 (flyingValue, 200, 500));
	    // The forces are in world axes. The ragdoll gets a much larger upward and forward push
	    // than the bike.
	    ragdollClone.GetComponentInChildren<Rigidbody> ().AddForce (new Vector3 (flyingValue, 1400, 1200));
	    
	    // The rider is only hidden, so ReBirthMethod can show it again in place.
	    rider.SetActive (false);

	    bikePhysics = null;
	}

	public void ReBirthMethod () {
		// Destroy takes effect at the end of the frame.
		Destroy (bike.GetComponent<BoxCollider> ());
		Destroy (bike.GetComponent<Rigidbody> ());
		
		rider.SetActive (true);
		
		rider.transform.localPosition = Vector3.zero;
		rider.transform.localEulerAngles = Vector3.zero;

		bike.transform.localPosition = Vector3.zero;
		bike.transform.localEulerAngles = Vector3.zero;
		
		Destroy (ragdollClone);
	}

	public void FlyAnimation () {		
		// With the player body kinematic, physics stops moving it while FixedUpdate hovers this
		// object up to y 4. StopFlyAnimation restores both this and the collider centre.
		Singleton<GameThings>.Instance.playerObject.gameObject.GetComponent<Rigidbody> ().isKinematic = true;
		Singleton<GameThings>.Instance.playerObject.gameObject.GetComponent<BoxCollider> ().center = new Vector3 (0, 5.92f, 0);
				
		cameraScript.target = transform;
		// The coroutine runs on this component, so disabling this object stops the coin spawning.
		StartCoroutine (gameManagerInstance.CreateCoinsInTheAir (playerController.TakePlayerPoint ()));
		
		Singleton<GameThings>.Instance.flyingValue = 2;

				
		// The flying flag makes FixedUpdate hover and blocks swipes and stunts.
		Singleton<GameThings>.Instance.flying = true;
		
		cameraScript.distance = 6;
		cameraScript.height = 3.5f;

		thisTransform.localEulerAngles = Vector3.zero;

		riderAnim.Play (rider.name + "FlyingUp");
		bikeAnim.Play (bike.name + "FlyingUp");
		
		// The queued loop starts only after FlyingUp finishes.
		riderAnim.PlayQueued (rider.name + "FlyingLoop");
		bikeAnim.PlayQueued (bike.name + "FlyingLoop");
	}

	public void StopFlyAnimation () {
		Singleton<GameThings>.Instance.playerObject.gameObject.GetComponent<Rigidbody> ().isKinematic = false;
		Singleton<GameThings>.Instance.playerObject.gameObject.GetComponent<BoxCollider> ().center = new Vector3 (0, 0.7622074f, 0);
		
		Singleton<GameThings>.Instance.relaxing = true;
		// relaxing stays true for one second. DelayDo clears it, and it is found by name through
		// Invoke.
		Invoke ("DelayDo", 1f);
		
		cameraScript.target = thisTransform.parent;
		
		Singleton<GameThings>.Instance.flying = false;
		// Only x is taken from this object, so the player lands under the hovering model. y and z
		// are kept.
		Singleton<GameThings>.Instance.playerObject.position= new Vector3 (thisTransform.position.x, Singleton<GameThings>.Instance.playerObject.position.y, Singleton<GameThings>.Instance.playerObject.position.z);
		
		cameraScript.distance = 4.5f;
		cameraScript.height = 2.25f;

		riderAnim.Play (rider.name + "FlyingToNormal");
		bikeAnim.Play (bike.name + "FlyingToNormal");
	}
	
	void DelayDo () {
	    Singleton<GameThings>.Instance.relaxing = false;
	}

	public IEnumerator PlayAnimation (string animString) {
	    GameObject 	moveObject= null;

	    // Hurt clips have no move object. Other names look up a child of the rider with the same
	    // name and show it for the 0.5 s window.
	    if (!animString.Contains ("Hurt")) {
		moveObject = Singleton<Manager>.Instance.FindTransform (rider.transform, animString).gameObject;
		moveObject.SetActive (true);
	    }

	    animationPlaying = true;
	    // The Animation component's name is its GameObject's name, so this equals bike.name plus
	    // the suffix.
	    bikeAnim.Play (bikeAnim.name + animString);
	    riderAnim.Play (riderAnim.name + animString);

	    // The wait is a fixed 0.5 s whatever the clip length. During it, animationPlaying blocks
	    // new swipes and the idle crossfades in FixedUpdate.
	    yield return new WaitForSeconds (0.5f);
	    
	    if (moveObject != null) {
		moveObject.SetActive (false);
	    }
	    animationPlaying = false;

	    moveObject = null;
	}

	public IEnumerator PlayStunt (string animString) {
		// A stunt requested while busy or flying is simply dropped.
		if (!animationPlaying && !doingStunt && !Singleton<GameThings>.Instance.flying) {
		    doingStunt = true;
		    bikeAnim.CrossFade (bikeAnim.name + animString);
		    riderAnim.CrossFade (riderAnim.name + animString);

		    // doingStunt is held for 1.5× the clip length, for example 3 s for a 2 s clip.
		    yield return new WaitForSeconds (bikeAnim [bikeAnim.name + animString].length * 1.5f);
		    
		    doingStunt = false;
		}
	}

	void OnSwipeRight () {
		if (!animationPlaying && !Singleton<GameThings>.Instance.flying) {
		// Random.Range(2,4) returns 2 or 3, so this plays RightPunch or RightKick.
		StartCoroutine (PlayAnimation (hitAnimations [Random.Range (2, 4)]));		
			// About half the time, and only with an opponent near, a look-back stunt follows after
			// 2 s.
			if (Random.value > 0.5f && Singleton<GameThings>.Instance.nearByOpponents.Count > 0) {
				Invoke ("LooksBackDelayCall", 2f);
			}
	}
}

void OnSwipeLeft () {
	if (!animationPlaying && !Singleton<GameThings>.Instance.flying) {
		StartCoroutine (PlayAnimation (hitAnimations [Random.Range (0, 2)]));		
			if (Random.value > 0.5f && Singleton<GameThings>.Instance.nearByOpponents.Count > 0) {
				Invoke ("LooksBackDelayCall", 2f);
			}
	}
}

void LooksBackDelayCall () {
	// Random.Range(1,4) yields LookingBack1, LookingBack2 or LookingBack3.
	StartCoroutine (PlayStunt ("LookingBack" + Random.Range (1, 4)));		
}

// SurroundingsScript reports riders entering and leaving the player's reach.
void OpponentCame (Transform t) {
	// The Contains check keeps duplicates out of the list. Remove in OpponentGone does nothing for
	// a transform that is absent.
	if (!Singleton<GameThings>.Instance.nearByOpponents.Contains (t))
		Singleton<GameThings>.Instance.nearByOpponents.Add (t);
	SetCheckForSide (t, true);
}

void OpponentGone (Transform t) {
	Singleton<GameThings>.Instance.nearByOpponents.Remove (t);
	SetCheckForSide (t, false);
}

void SetCheckForSide (Transform t, bool flag) {
	// The OpponentChild is looked for first on t, then on its children. If neither has one,
	// nothing happens.
	OpponentChild child = t.GetComponent<OpponentChild> ();
	if (child == null)
		child = t.GetComponentInChildren<OpponentChild> ();
	if (child != null)
		child.checkForSide = flag;
}
}
