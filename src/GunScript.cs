/*
 * Switches its own game object off whenever DisableMe is called.
 */
using UnityEngine;

public class GunScript : MonoBehaviour {

	public void DisableMe()
	{
		gameObject.SetActive(false);
	}
}
