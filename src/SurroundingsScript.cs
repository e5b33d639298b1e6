/*
 * Relays triggers entering or leaving by colliders tagged Opponent to the parent object, as
 * OpponentCame and OpponentGone messages.
 */
using UnityEngine;

public class SurroundingsScript : MonoBehaviour {

	void OnTriggerEnter (Collider col) 
	{
		if (col.tag == "Opponent")
		{
			transform.parent.SendMessage("OpponentCame", col.transform);
		}
	}

	void OnTriggerExit (Collider col)
	{
		if (col.tag == "Opponent")
		{
			transform.parent.SendMessage("OpponentGone", col.transform);
		}
	}
}
