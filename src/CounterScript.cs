using UnityEngine;

/// <summary>
/// The 3-2-1 counter shown with time frozen; it counts in real time, then resumes the game.
/// </summary>
public class CounterScript : MonoBehaviour {

	private UILabel label;
	private int count;
	private float lastTime;

	void OnEnable()
	{
		label = GetComponentInChildren<UILabel>();
		count = 3;
		label.text = "" + count;
		lastTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if(Time.realtimeSinceStartup - lastTime < 1f)
			return;

		lastTime = Time.realtimeSinceStartup;
		count--;

		if(count > 0)
		{
			label.text = "" + count;
			return;
		}

		gameObject.SetActive(false);
		Time.timeScale = 1;
		GameObject.FindGameObjectWithTag("OtherManager").GetComponent<LatestGameScript>().CountingComplete();
	}
}
