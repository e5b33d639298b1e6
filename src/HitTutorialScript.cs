/*
 * Shows a left-swipe hint and then a right-swipe hint, each with Time.timeScale set to 0 until the
 * matching swipe calls FalseIt. Runs only while tutorialFlag is set, and clears it at the second
 * step.
 */
using UnityEngine;

public class HitTutorialScript : MonoBehaviour {

	int tutorialStep;
	public GameObject container;
	
	Transform leftOne, rightOne;
	
	void Start () {
		
		if(!Singleton<Manager>.Instance.tutorialFlag)
		{
			Destroy(container);
			Destroy(gameObject);
		}
		else
		{
			tutorialStep = 0;
		
			leftOne = this.transform.GetChild(0);
					
			rightOne = this.transform.GetChild(1);
			
			Invoke("TutorialMethod", 2.0f);
		}
	}

	void TutorialMethod()
	{
		if(tutorialStep <= 1)
		{
			if(tutorialStep == 0)
			{
				container.SetActive(true);
				// Invoke uses scaled time, so the next step waits until the swipe restores
				// timeScale.
				Time.timeScale = 0f;
				
				leftOne.gameObject.SetActive(true);
				rightOne.gameObject.SetActive(false);
			}
			else if(tutorialStep == 1)
			{
				container.SetActive(true);
				Time.timeScale = 0f;
				Singleton<Manager>.Instance.tutorialFlag = false;
				leftOne.gameObject.SetActive(false);
				rightOne.gameObject.SetActive(true);
			}
			
			// A paused game ends the tutorial at once, and timeScale is restored.
			if(!Singleton<GameThings>.Instance.gamePaused)
				Invoke("TutorialMethod", 2.0f);
			else
			{
				StopTutorial();
				return;
			}
			
			tutorialStep++;
		}
		else
			StopTutorial();
	}
	
	void StopTutorial()
	{
		Time.timeScale = 1f;
		Destroy(container);
		Destroy(gameObject);
	}
	
	void OnSwipeLeft()
	{
		if(leftOne.gameObject.activeInHierarchy)
			FalseIt();
	}
	
	void OnSwipeRight()
	{
		if(rightOne.gameObject.activeInHierarchy)
			FalseIt();
	}
	
	void FalseIt()
	{
		if(Time.timeScale == 0)
		{
			container.SetActive(false);
			leftOne.gameObject.SetActive(false);
			rightOne.gameObject.SetActive(false);
			Time.timeScale = 1f;
		}
	}

}
