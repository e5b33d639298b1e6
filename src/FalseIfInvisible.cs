using UnityEngine;

// this script is on all objects that I do NOT instantiate from preset Prefabbed objects
// that is they already exist in a scene and I have to track them down.
// when the object is no longer visible - but had been - I set it to false
// the ScenerioSegements marked as the Road have a special set of instructions to invoke
// to update the scene. not just disable itself.

public class FalseIfInvisible : MonoBehaviour {
	Renderer myRender;
	bool isSeen;

	GameObject refGameManger;

	void Start () {
		myRender=GetComponentInChildren<Renderer>();	// 'cuz I may have the script on the holder, not
													// THE object, which is the actual renderer
		if (gameObject.layer==9) {	// the Road
			// Only road objects look up the manager; on other layers refGameManger stays null and
			// is never used.
			refGameManger=GameObject.FindGameObjectWithTag("Manager");
		}
	}

	void OnEnable () {
		isSeen=false;	// reset to false on every enabling
	}

	void FixedUpdate () {	// had issues with the object moving on Update() 
							// so we'll just oc this
		if (myRender.isVisible && isSeen==false) {		// toggle to on
			isSeen=true;	
		} else if (myRender.isVisible==false && isSeen==true) {	// toggle to off
			// Road pieces stay active and hand the renewal to the manager's UpdateRoad coroutine
			// instead of hiding themselves.
			if (gameObject.layer==9) {	// the Road
				StartCoroutine(refGameManger.GetComponent<GameManager>().UpdateRoad());
			} else {
				gameObject.SetActive(false);
			}
		}
	}


}
