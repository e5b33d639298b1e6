using UnityEngine;

/// <summary>
/// Sits in the Load scene and goes on to the scene stored in Manager.sceneToLoad.
/// </summary>
public class LoadLevelScript : MonoBehaviour {

	void Start()
	{
		Application.LoadLevel(Singleton<Manager>.Instance.sceneToLoad);
	}
}
