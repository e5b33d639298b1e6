using UnityEngine;

public class HideScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Hides the renderer in the hierarchy and keeps it from being saved.
		GetComponent<Renderer>().hideFlags = HideFlags.HideAndDontSave;
	}
}
