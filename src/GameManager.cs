/*
 * Builds an endless road out of location pieces kept as the children of allLocations. UpdateRoad
 * removes child 0, then moves the next location piece to the end marker of the last child, bends
 * it and adds its spline points to the shared pathPoints list. For each point it adds there, it
 * drops one from the front. Obstacles, opponents, coins and bullets are pooled: an inactive
 * instance is reused before a new one is created. Start must run first, because it creates the
 * shared lists and fills the path from the first five pieces. Timers change the location set,
 * raise player speed and unload unused assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Needs at least five children, each with a SplineBend and two marker children, because
	/// indexes 0 to 4 are read directly.
	/// </summary>
	public Transform allLocations
	;
	public GameObject[] obstacles
	;
	
	public GameObject[] opponents
	;
	
	[HideInInspector]
	public List<GameObject> coinsList
	;
	
	[HideInInspector]
	public List<GameObject> bulletList
	;
	
	[HideInInspector]
	public List<GameObject> opponentsList
	;
	
	public Transform dynamicThings
	;
	
	/// <summary>
	/// Two children are used in turn, chosen by colliderIndex.
	/// </summary>
	[HideInInspector]
	public Transform colliders
	;
	
	/// <summary>
	/// Toggles between 0 and 1 on every UpdateRoad call.
	/// </summary>
	private int colliderIndex;
	
	private int locationIndex;
	private int prevLocationIndex;
	
	/// <summary>
	/// Index into a location array: 0 and 1 come from the previous set, 2 to 6 from the current
	/// set. After 6 it wraps back to 2, and ChangeLocation resets it to 0.
	/// </summary>
	private int locationValue;
	
	/// <summary>
	/// Cycles 0 to 4: 0 gives a random bend, 1 a mirrored turn, and 2 to 4 copy the previous
	/// piece's angle.
	/// </summary>
	private int turnValue;
	
	private GameObject playerGun;

	public GameObject coinPrefab
	;
	
	public Transform powersObject
	;
	
	public GameObject bulletPrefab
	;
	
	public GameObject blastEffect
	;

	private SimpleController playerController
	;
	private LatestGameScript otherManager
	;
	
	public GameObject[] preOpponets
	;
	
	/// <summary>
	/// Needs at least six entries, because locationIndex ranges over 0 to 5, and each entry needs
	/// at least seven locations.
	/// </summary>
	public LocationsArray[] LocationsObject
	;

	// Use this for initialization
	private void Start () {
		
		playerController = Singleton<GameThings>.Instance.playerObject.GetComponent<SimpleController>();
		
		otherManager = GameObject.FindGameObjectWithTag("OtherManager").GetComponent<LatestGameScript>();
		
		// The effect is handed to the shared GameThings instance and the local reference is
		// cleared.
		Singleton<GameThings>.Instance.blastEffect = blastEffect;
		blastEffect = null;
		
		Singleton<GameThings>.Instance.flying = false;
		
		turnValue = 0;
		locationValue = 0;
		// Starts at 1 so that the first UpdateRoad toggles it to collider child 0.
		colliderIndex = 1;
		
		playerGun = Singleton<GameThings>.Instance.playerObject.Find("GunPrefab").gameObject;
		
		Singleton<GameThings>.Instance.pathPoints = new List<Vector3>();
		Singleton<GameThings>.Instance.gameObstacles = new List<GameObject>();
		opponentsList = new List<GameObject>();
		coinsList = new List<GameObject>();
		bulletList = new List<GameObject>();
		
		// Seeds the path from all five pieces in order. destroyFlag is false so that nothing is
		// trimmed while the list is being filled.
		for(int i = 0; i <= 4; i++)
		{
			EditPointsInArray(i, false);
		}
		
		for(int o = 0; o < preOpponets.Length; o++)
		{
			preOpponets[o].SetActive(true);
			opponentsList.Add(preOpponets[o]);
			// Index 50 needs at least 51 seeded path points.
			preOpponets[o].GetComponent<Opponent>().targetPathPoint = Singleton<GameThings>.Instance.pathPoints[50];
		}
		
		prevLocationIndex = 0;
		// The integer Random.Range excludes its upper bound, so this gives 0 to 5.
		locationIndex = Random.Range(0,6);
		
		// ChangeLocation first runs after 3 seconds and then every 50. UnloadData runs every 5
		// seconds.
		InvokeRepeating("ChangeLocation", 3f, 50f);
		InvokeRepeating("UnloadData", 5f, 5f);
	}
	
	void UnloadData()
	{
		Resources.UnloadUnusedAssets();
	}
	
	void ChangeLocation()
	{
		prevLocationIndex = locationIndex;

		// Repeats until the new index differs from the previous one, so consecutive sets never
		// match.
		do
		{
			locationIndex = Random.Range(0,6);		
		}while(prevLocationIndex == locationIndex);
		
		// The next two pieces come from prevLocationIndex, then the new set takes over from index
		// 2.
		locationValue = 0;
		
		// Speed rises in 2.5 steps while below 85. For example, 84 becomes 86.5 and then stops
		// rising.
		if(playerController.targetMoveSpeed < 85f)
		{
			playerController.targetMoveSpeed += 2.5f;
			playerController.maxSpeed += 2.5f;
		}
	}
	
	void GiveOnePower()
	{
		// Picks one of the first four children and puts it at the newest path point, facing the
		// one before it. It is raised 0.5 and shifted sideways by -4 to 3.
		Transform child = powersObject.GetChild(Random.Range(0,4));
		child.gameObject.SetActive(true);
		child.position = Singleton<GameThings>.Instance.pathPoints[Singleton<GameThings>.Instance.pathPoints.Count-1];
		child.LookAt(Singleton<GameThings>.Instance.pathPoints[Singleton<GameThings>.Instance.pathPoints.Count-2]);
		child.Translate(Vector3.up * 0.5f);
		child.Translate(Vector3.left * Random.Range(-4,4));
		child = null;
	}

	/// <summary>
	/// Blocks a second run while a previous UpdateRoad is still waiting or working.
	/// </summary>
	bool roadFlag;
	
	public IEnumerator UpdateRoad()
	{
		if(!roadFlag)
		{
			roadFlag = true;
			
			// Read before child 0 is moved out, which shifts every later child down by one.
			Transform endMarker = allLocations.GetChild(4).GetChild(1);
			
			Transform roadBlock = allLocations.GetChild(0);
			
			Renderer roadRenderer = roadBlock.GetComponentInChildren<Renderer>();
			
			//WAIT FOR ROADSIDE TO DISABLE
			while(roadRenderer.isVisible)
				yield return new WaitForSeconds(0.5f);

			GameObject refLocation = null;
			
			// Trace: locationValue 0 and 1 pick prev[0] and prev[1]. Values 2 to 6 pick the
			// current set. At 7 it is reset to 2.
			if(locationValue < 2)
			{
				refLocation = LocationsObject[prevLocationIndex].location[locationValue];
			}
			else
			{
				if(locationValue > 6)
					locationValue = 2;
				refLocation = LocationsObject[locationIndex].location[locationValue];
			}
			
			locationValue++;
			
			roadBlock.parent = dynamicThings;
			roadBlock.gameObject.SetActive(false);
			
			// Appending makes the new piece the last child. After the removal above, GetChild(3)
			// is now the previous last piece.
			refLocation.transform.parent = allLocations;
			roadBlock = refLocation.transform;
			roadBlock.position = endMarker.position;
			roadBlock.eulerAngles = allLocations.GetChild(3).eulerAngles;
			
			// After the increment, 1 means the first piece of a set was placed. It is pulled back
			// 2 units, and the next two are pulled back 0.5.
			if(locationValue == 1)
			{
				roadBlock.Translate(Vector3.back * 2.0f);//back
			}
			else if(locationValue == 2 || locationValue == 3)
			{
				roadBlock.Translate(Vector3.back * 0.5f);//back
			}
			
			Transform marker0 = roadBlock.GetChild(0);
			Transform marker1 = roadBlock.GetChild(1);
			
			if(turnValue == 0)
			{
				// Integer range gives -13 to 12 degrees.
				float bendValue = Random.Range(-13, 13);
				
				roadBlock.Rotate(0.0f, bendValue, 0.0f);
				
				int sign = (roadBlock.localEulerAngles.y > 0f) ? -1 : 1;
				
				//RIGHT WAY TO ROTATE ANGLE
				marker0.localEulerAngles = new Vector3(0, (Mathf.Abs(roadBlock.eulerAngles.y) + bendValue) * sign, 0);
				marker1.localEulerAngles = new Vector3(0, (Mathf.Abs(roadBlock.eulerAngles.y) - bendValue) * sign, 0);

			}
			else if(turnValue == 1)
			{
				// Only turnValue 1 reaches this branch. Values 2, 3 and 4 fall to the else branch,
				// and 5 wraps to 0, so each five-piece cycle has one bend, one reversal and three
				// straight copies.
				roadBlock.eulerAngles = -allLocations.GetChild(3).GetChild(0).localEulerAngles;
				marker0.localEulerAngles = -roadBlock.eulerAngles;
				marker1.localEulerAngles = -roadBlock.eulerAngles;
			}
			else
			{
				roadBlock.eulerAngles = allLocations.GetChild(3).eulerAngles;
				marker0.localEulerAngles = -roadBlock.eulerAngles;
				marker1.localEulerAngles = -roadBlock.eulerAngles;
			}
			
			turnValue++;
			
			if(turnValue > 4)
				turnValue = 0;

			//CHANGE MARKER HEIGHT
			if(Random.value > 0.75f)
			{
				// With a 25 percent chance, the end marker's height moves by -5 to 4 and is
				// clamped to plus or minus 5.
				float nextHeight = marker1.localPosition.y;
				nextHeight = Mathf.Clamp(nextHeight + Random.Range(-5,5), -5f, 5f);
				marker1.localPosition = new Vector3 (marker1.localPosition.x, nextHeight, marker1.localPosition.z);
			}
			

			
			// Rebuilds the bent mesh after the markers changed. The toggle that follows runs
			// OnDisable and OnEnable on the piece's components.
			roadBlock.GetComponent<SplineBend>().UpdateNow();

			roadBlock.gameObject.SetActive(false);
			roadBlock.gameObject.SetActive(true);
			
			// The new piece is now child 4. Passing true keeps the path length constant by
			// removing one front point for each point added.
			EditPointsInArray(4, true);
		
			CreateObstacleAt(marker1.position);
			
			CreateOpponentAt(marker1.position);
			
			// The two colliders take turns copying child 1 and its markers, so the collider placed
			// on the previous call stays where it is for one more piece.
			colliderIndex = (colliderIndex == 0)? 1 : 0;
			
			Transform currentCollider = colliders.GetChild(colliderIndex);
			Transform currentMesh = allLocations.GetChild(1);
			
			currentCollider.position = currentMesh.position;
			currentCollider.eulerAngles = currentMesh.eulerAngles;
			currentCollider.GetChild(0).localPosition = currentMesh.GetChild(0).localPosition;
			currentCollider.GetChild(0).localEulerAngles = currentMesh.GetChild(0).localEulerAngles;
			currentCollider.GetChild(1).localPosition = currentMesh.GetChild(1).localPosition;
			currentCollider.GetChild(1).localEulerAngles = currentMesh.GetChild(1).localEulerAngles;
			
			//THIS TWO LINES ARE IMPORTANT TO CREATE NORMALS
			currentCollider.gameObject.SetActive(false);
			currentCollider.gameObject.SetActive(true);
			
			// 10 percent chance per piece.
			if(Random.value > 0.9f)
				GiveOnePower();
			
			roadFlag = false;
			
			// Adds 110 to the distance for each piece built.
			otherManager.distanceValue += 110f;
			
			//FREE VARIABLES
			endMarker = null;
			roadBlock = null;
			marker0 = null;
			marker1 = null;
			currentMesh = null;
			currentCollider = null;
			
			roadRenderer = null;
			refLocation = null;
		}
	}
	
	void CreateObstacleAt(Vector3 position)
	{
		// Obstacles are pooled without limit. A free one is moved to the position, otherwise a
		// random prefab is instantiated.
		GameObject newObstacle = Singleton<GameThings>.Instance.gameObstacles.Find(AnyObjectFree);
		
		if(newObstacle)
		{
			newObstacle.SetActive(true);
			newObstacle.transform.position = position;
		}
		else
		{		
			newObstacle = (GameObject)Instantiate(obstacles[Random.Range(0, obstacles.Length)], position, Quaternion.identity);
			Singleton<GameThings>.Instance.gameObstacles.Add(newObstacle);
		}
		
		newObstacle.transform.parent = dynamicThings;
		
		newObstacle = null;
	}
	
	void CreateOpponentAt(Vector3 position)
	{
		GameObject newOpponent = opponentsList.Find(AnyObjectFree);
		
		if(newOpponent)
		{
			newOpponent.SetActive(true);
			newOpponent.transform.position = position;
		}
		else
		{
			// Opponents are capped at 8. When none is free and the cap is reached, none is
			// spawned, so newOpponent stays null.
			if(opponentsList.Count < 8)
			{
				newOpponent = (GameObject)Instantiate(opponents[Random.Range(0, opponents.Length)], position, Quaternion.identity);
				opponentsList.Add(newOpponent);
			}
		}
		
		if(newOpponent != null)
			newOpponent.transform.parent = dynamicThings;
		
		newOpponent = null;
	}
	
	/// <summary>
	/// Pool predicate: an object that is inactive in the hierarchy counts as free.
	/// </summary>
	bool AnyObjectFree(GameObject pooledObject) { return !pooledObject.activeInHierarchy; }
	
	GameObject CreateCoinAT(Vector3 position)
	{
		GameObject newCoin = coinsList.Find(AnyObjectFree);
		
		if(newCoin)
		{
			newCoin.SetActive(true);
			newCoin.transform.position = position;
		}
		else
		{
			newCoin = (GameObject)Instantiate(coinPrefab, position, Quaternion.identity);
			coinsList.Add(newCoin);
		}
		
		newCoin.transform.parent = dynamicThings;
		return newCoin;
	}
	
	//*****DIRECTION CONTROLS
	void EditPointsInArray(int index, bool destroyFlag) //INDEX 4 = CREATEROAD
	{
		SplineBend bend = allLocations.GetChild(index).GetComponent<SplineBend>();
		
		// Only the first marker's sub points are read. They are local to the piece and converted
		// to world space below.
		Vector3[] points = bend.markers[0].subPoints;
		Vector3 vect = Vector3.zero;
		
		//POINTS IN FIRST MARKER OF THE ARRAY
		//FLIGHT VARIABLES
		bool createCoinInTheAir = false;
		
		float xTrans = 0f;
		
		//SOME FALSE POWER
		if(Random.value > 0.8f || Singleton<GameThings>.Instance.flyingValue > 0)
		{
			createCoinInTheAir = true;
			xTrans = Random.Range(-4, 4);
			
			if(Singleton<GameThings>.Instance.flying)
				Singleton<GameThings>.Instance.flyingValue--;
		}
	
		//DIRECTION CONTROLS
		for(int j = 1; j < points.Length; j++)
		{
			vect = bend.transform.TransformPoint (points[j]);
			Singleton<GameThings>.Instance.pathPoints.Add(vect);
			
			if(destroyFlag)
				Singleton<GameThings>.Instance.pathPoints.RemoveAt(0);
			
			// Each coin sits at the second-newest point, facing the newest one. It is moved
			// sideways by xTrans and up 1, plus 4.5 more while flying.
			if(createCoinInTheAir && Singleton<GameThings>.Instance.pathPoints.Count > 2)
			{
				Transform coin = CreateCoinAT(Singleton<GameThings>.Instance.pathPoints[Singleton<GameThings>.Instance.pathPoints.Count-2]).transform;
				
				coin.LookAt(vect);
				coin.Translate(Vector3.left * xTrans);
				coin.Translate(Vector3.up);
				
				if(Singleton<GameThings>.Instance.flyingValue > 0)
					coin.Translate(Vector3.up * 4.5f);
					
				coin = null;
			}
		}
	
		bend = null;
	}
	
	
	/// <summary>
	/// Checks the parent itself, then every descendant, including inactive ones, and returns the
	/// first name match, or null.
	/// </summary>
	public Transform FindTransform(Transform parent, string name) 
	{
		if (parent == null)
			return null;
			
		if (parent.name == name)
			return parent;
		
		Transform[] allTransforms = parent.GetComponentsInChildren<Transform> (true);
		
		foreach (Transform child in allTransforms) 
		{
			if (child.name == name)
				return child;
		}
		
		return null;
	}
	
	/// <summary>
	/// Deactivates only direct children, which returns pooled objects to the free state.
	/// </summary>
	public void DisableDynamicThings()
	{
		for(int i = 0; i < dynamicThings.childCount; i++)
		{
			dynamicThings.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	void CreateBulletAt(Vector3 position, GameObject targetObstacle)
	{
		// Shows the gun and restarts its 3-second hide timer on every shot.
		if(!playerGun.activeInHierarchy)
			playerGun.SetActive(true);
		
		
		if(IsInvoking("DisableGun"))
			CancelInvoke("DisableGun");
		
		Invoke("DisableGun", 3.0f);
		
		GameObject newBullet = bulletList.Find(AnyObjectFree);
		
		if(newBullet)
		{
			newBullet.SetActive(true);
			newBullet.transform.position = position;
		}
		else
		{
			newBullet = (GameObject)Instantiate(bulletPrefab, position, Quaternion.identity);
			bulletList.Add(newBullet);
		}
		
		// The bullet aims at the obstacle's first child. Marking the obstacle finish makes
		// FindClosestObstacle skip it afterwards.
		newBullet.GetComponent<BulletScript>().target = targetObstacle.transform.GetChild(0);
		targetObstacle.GetComponent<Obstacle>().finish = true;
		
		targetObstacle = null;
	}
	
	public void BulletMethod() 
	{
		// The missile count is stored in PlayerPrefs. It is only spent when a target is found.
		int missileCount = PlayerPrefs.GetInt("Misiles");
		
		if(missileCount > 0)
		{
			GameObject targetObstacle = FindClosestObstacle();
			
			if(targetObstacle != null)
			{
				SoundManager.instance.PlayBulletClip();
				
				PlayerPrefs.SetInt("Misiles", --missileCount);
				otherManager.misilesLabel.text = missileCount.ToString();
				
				CreateBulletAt(playerGun.transform.position+Vector3.up, targetObstacle);
			}
			
			targetObstacle = null;
		}
	}
	
	private GameObject FindClosestObstacle()
	{
		GameObject closestObstacle = null;
		// Only obstacles closer than 200 units can be chosen, and a tie keeps the earlier one.
		float distance = 200f;
		
		for(int i = 0; i < Singleton<GameThings>.Instance.gameObstacles.Count; i++)
		{
			GameObject child = Singleton<GameThings>.Instance.gameObstacles[i];
			
			if(child.activeInHierarchy)
				if(!child.GetComponent<Obstacle>().finish)
				{
					float currentDistance = Vector3.Distance (child.transform.position , Singleton<GameThings>.Instance.playerObject.position);
						
					if (currentDistance < distance)
					{
						distance = currentDistance;
						closestObstacle = child;
					}
				}
				
			child = null;
		}
	
		return closestObstacle;
	}
	
	private void DisableGun()
	{
		if(!playerGun.activeInHierarchy)
			return;
			
		// The gun object hides itself through its DisableMe message.
		playerGun.SendMessage("DisableMe");
	}
	
	public IEnumerator CreateCoinsInTheAir(Vector3 startPoint)
	{
		float xTrans = Random.Range(-4, 4);
		
		// The run starts 10 points past startPoint. If startPoint is not in the list, IndexOf
		// gives -1 and the run starts at index 9.
		int index = Singleton<GameThings>.Instance.pathPoints.IndexOf (startPoint);
		
		index += 10;
		
		startPoint = Singleton<GameThings>.Instance.pathPoints[index];
		
		// Places 50 coins on consecutive path points, 0.025 seconds apart. Each coin is raised 5.5
		// and shifted by xTrans, which changes with a 5 percent chance per coin.
		for(int i = 0; i < 50; i++)
		{
			if(Random.value > 0.95)
				xTrans = Random.Range(-4, 4);
			
			index = Singleton<GameThings>.Instance.pathPoints.IndexOf (startPoint);
			
			index++;
			
			startPoint = Singleton<GameThings>.Instance.pathPoints[index];
			
			Transform coin = CreateCoinAT(startPoint).transform;
			
			coin.LookAt(Singleton<GameThings>.Instance.pathPoints[++index]);
			coin.Translate(xTrans, 5.5f, 0f);
			
			coin = null;
			
			yield return new WaitForSeconds (0.025f);
		}
	}
	
	/// <summary>
	/// Serializable so the nested arrays show in the inspector. The indexer reads and writes
	/// location directly.
	/// </summary>
	[System.Serializable]
	public class LocationsArray
	{
		public GameObject[] location;
		
		//Indexer declaration
		public GameObject this [int index]
		{
			get{
				return location[index];
			}
			set{
				location [index] = value;
			}
		}
	}
}
