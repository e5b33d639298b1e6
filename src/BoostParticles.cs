using UnityEngine;

public class BoostParticles : MonoBehaviour {

	ParticleSystem[] psArray;

	[HideInInspector]
	public bool boosting;

	void OnEnable () {
		boosting=false;
		// Gathered on every enable, so only particle systems that are children at that moment get
		// switched.
		psArray=GetComponentsInChildren<ParticleSystem>();
		BoostOnOrOff(false);	// hide on enabling, keeps in sync with the checkbox in editor
	}
	
	public void BoostOnOrOff (bool flag) {
		boosting=flag;
		foreach (ParticleSystem tmpPS in psArray) {
			tmpPS.enableEmission=flag;
		}
	}

}
