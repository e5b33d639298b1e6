/*
 * Sets magnetFlag on the CoinScript of every collider that enters this trigger.
 */
using UnityEngine;

public class Magnetism : MonoBehaviour {

	void OnTriggerEnter (Collider col)
	{
		col.gameObject.GetComponent<CoinScript>().magnetFlag = true;	
	}

}
