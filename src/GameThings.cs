using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The run's shared state, read and written by the game scripts.
/// </summary>
public class GameThings : Singleton<GameThings> {

	[HideInInspector]
	public Transform playerObject;
	[HideInInspector]
	public GameObject blastEffect;
	[HideInInspector]
	public List<Vector3> pathPoints = new List<Vector3>();
	[HideInInspector]
	public List<GameObject> gameObstacles = new List<GameObject>();
	[HideInInspector]
	public List<Transform> nearByOpponents = new List<Transform>();
	[HideInInspector]
	public bool flying;
	[HideInInspector]
	public int flyingValue;
	[HideInInspector]
	public bool gamePaused;
	[HideInInspector]
	public bool forSaveMe;
	[HideInInspector]
	public bool relaxing;
	[HideInInspector]
	public bool shield;
	[HideInInspector]
	public bool friendsClicked;

	/// <summary>
	/// Called before a revive so the player restarts on a clear road.
	/// </summary>
	public void DisableAllObstacles()
	{
		foreach(GameObject obstacle in gameObstacles)
		{
			obstacle.SetActive(false);
		}
	}
}
