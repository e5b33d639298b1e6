/*
 * Drives a Unity player bike: each physics step either moves it forward under tilt steering or,
 * while the shared flying flag is set, carries it from one point to the next in the shared path
 * list. Shared game state lives in the GameThings singleton, and run events such as scoring,
 * powerups and ending a run go to LatestGameScript. Boost buttons call PressedBoost and
 * ReleasedBoost, which toggle the particles and the camera zoom. Trigger contacts react by layer,
 * and two repeating timers play skid and stunt sounds.
 */
using UnityEngine;

public class SimpleController : MonoBehaviour
{
	[HideInInspector]
	public float moveSpeed;
	public float targetMoveSpeed;
	public float maxSpeed = 60.0f;
	public float turnSpeed = 50.0f;
	public BoostParticles boostParticles;
	
	private Vector3 normalCameraPosition;
	private Vector3 boostCameraPosition;
	private SmoothFollow cameraScript;
	private Vector3 playerPathPoint;
	private Transform playerMesh;
	private BoxCollider myCollider;
	private bool outOfControl;
	private Vector3 left,right;
	private Transform myTransform;
	private LatestGameScript otherManager;
	public BikeAndPlayer childInstance;
	private int sideValue;
	[HideInInspector]
	public float inputValue;
	private float prevAccel;
	public float speedDamping=0.25f;
	
	void Awake()
	{
		myTransform=transform;
	}
	
	void Start()
	{
		otherManager=GameObject.FindGameObjectWithTag("OtherManager").GetComponent<LatestGameScript>();
			
		
		//References
		Singleton <GameThings>.Instance.playerObject=myTransform;
		// The chained assignment sets all four flags to false in one statement.
		outOfControl=Singleton <GameThings>.Instance.gamePaused=Singleton <GameThings>.Instance.forSaveMe=Singleton <GameThings>.Instance.relaxing=false;
		myCollider=gameObject.GetComponent<BoxCollider>();
		Singleton <GameThings>.Instance.flying=false;
		playerMesh=myTransform.Find("PlayerMesh");
		playerPathPoint=Vector3.zero;
		cameraScript=Camera.main.GetComponent<SmoothFollow>();
		
		moveSpeed=0;
		
		InvokeRepeating("CheckForExtraSounds",0.2f,0.2f);
		InvokeRepeating("CheckForStunt",0.1f,0.1f);
		
	}
	
	void FixedUpdate()
	{
		if(Singleton <GameThings>.Instance.gamePaused || Singleton <GameThings>.Instance.forSaveMe)
			return;
			
		if(!outOfControl)
			inputValue=Input.acceleration.x*1.75f;
		
		inputValue=Mathf.Clamp(inputValue,-1f,1f);
		
		if(Singleton <GameThings>.Instance.flying)
		{
			otherManager.BoostScoreMethod(true);
			
			myTransform.position=Vector3.MoveTowards(myTransform.position,playerPathPoint,Time.deltaTime*maxSpeed);
			Vector3 targetDir = playerPathPoint - myTransform.position;
			Vector3 newDir = Vector3.RotateTowards(myTransform.forward, targetDir, Time.deltaTime*0.35f, 0.0f);
			myTransform.rotation=Quaternion.LookRotation(newDir);
			
			// IndexOf matches exact Vector3 values, so playerPathPoint must be taken from the path
			// list, as TakePlayerPoint does.
			if(Vector3.Distance(myTransform.position,playerPathPoint)<2)
			{
				int currentPointIndex=Singleton <GameThings>.Instance.pathPoints.IndexOf(playerPathPoint);
				playerPathPoint=Singleton <GameThings>.Instance.pathPoints[currentPointIndex+1];
			}
			
			// In flight, steering only slides the mesh sideways within ±6 units. The collider
			// center is moved to match so that hits follow the visible bike.
			float x=playerMesh.localPosition.x;
			x+=Time.deltaTime*inputValue*turnSpeed*2.0f;
			x=Mathf.Clamp(x,-6,6);
			playerMesh.localPosition=new Vector3(x,playerMesh.localPosition.y,0);
			myCollider.center=new Vector3(x,5.92f,0);
		}
		else
		{
			// Lerp closes part of the gap each step. With deltaTime 0.02, boosting closes 1% of
			// the gap to maxSpeed per step.
			if(boostParticles.boosting)
				moveSpeed=Mathf.Lerp(moveSpeed,maxSpeed,Time.deltaTime*0.5f);
			else
				moveSpeed=Mathf.Lerp(moveSpeed,targetMoveSpeed,Time.deltaTime*speedDamping);
			
			myTransform.Translate(Vector3.forward*moveSpeed*Time.deltaTime);
			myTransform.Rotate(Vector3.up,turnSpeed*Time.deltaTime*inputValue);
			// Cancels any roll so the bike stays upright after yawing.
			myTransform.Rotate(0,0,-myTransform.eulerAngles.z);
			
			
			left=myTransform.TransformDirection(Vector3.left);
			right=myTransform.TransformDirection(Vector3.right);
			
			bool canMove=true;
			float translatingDis=Time.deltaTime*inputValue*turnSpeed;
			
			// Layer-9 rays reach 0.75 units to each side. Touching a side cuts speed by about 2.4%
			// per step and blocks steering further into it. sideValue counts consecutive touching
			// steps.
			if(Physics.Raycast(myTransform.position,left,0.75f,1<<9))
			{
				outOfControl=false;
				sideValue++;
				moveSpeed/=1.025f;
				
				if(inputValue<0)
					canMove=false;
			}
			else if(Physics.Raycast(myTransform.position,right,0.75f,1<<9))
			{
				outOfControl=false;
				sideValue++;
				moveSpeed/=1.025f;
				
				if(inputValue>0)
					canMove=false;
			}
			else
				sideValue=0;
			
			// After 25 touching steps the camera shakes. At 50 the run ends and the counter
			// resets.
			if(sideValue==25)
				iTween.ShakeRotation(Camera.main.gameObject,new Vector3(2,2,2),0.25f);
			
			if(sideValue==50)
			{
				sideValue=0;
				moveSpeed=0;
				otherManager.OutMethod();
				boostParticles.BoostOnOrOff(false);
			}
			
			if(canMove)
				myTransform.Translate(translatingDis,0,0);
			
			otherManager.BoostScoreMethod(boostParticles.boosting);	
		}
	}

	
	public void PressedBoost()
	{
		if(Singleton <GameThings>.Instance.flying)
			return;
		
		SoundManager.instance.PlayBoostStartSound();
		
		boostParticles.BoostOnOrOff(true);
		
		//zooming camera
		cameraScript.distance=5.5f;
		cameraScript.height=3f;
		
		if(Random.value>0.75f)
			StartCoroutine(childInstance.PlayStunt("LiftingBikeFront"));
	}
	
	public void ReleasedBoost()
	{
		if(Singleton <GameThings>.Instance.flying)
			return;
		
		// Dividing by 1.25 drops speed by 20% when boost is let go.
		moveSpeed/=1.25f;
		
		boostParticles.BoostOnOrOff(false);
		
		//zooming camera
		cameraScript.distance=4.5f;
		cameraScript.height=2.25f;
	}
	
	void CheckForStunt()
	{
		if(Singleton <GameThings>.Instance.flying || Singleton <GameThings>.Instance.gamePaused)
			return;
		
		RaycastHit hit;
		// Rays start one unit up and look 1.5 units for layer-10 obstacles. The IsInvoking check
		// keeps delayed sounds from stacking.
		if(Physics.Raycast(myTransform.position+Vector3.up,left,out hit,1.5f,1<<10) || Physics.Raycast(myTransform.position+Vector3.up,right,out hit,1.5f,1<<10))
			if((inputValue>0.075f || inputValue<-0.075f) && moveSpeed>2 && !IsInvoking("DelayPlay"))
				Invoke("DelayPlay",0.5f);
	}
	
	void DelayPlay()
	{
		SoundManager.instance.PlaySuperSound();
	}
	
	void CheckForExtraSounds()
	{
		// prevAccel changes only when a skid plays, so each skid compares input against the input
		// at the last skid.
		if(moveSpeed > 2 && Mathf.Abs(inputValue-prevAccel)>0.3f && !Singleton <GameThings>.Instance.flying)
		{
			prevAccel=inputValue;
			SoundManager.instance.PlaySkidClip();
		}
	}
	
	public Vector3 TakePlayerPoint()
	{
		// Points 1000 or more units away are never chosen. If none is nearer, index 0 is used.
		float minimumDis=1000;
		int point=0;
		
		for(int i=0;i<Singleton <GameThings>.Instance.pathPoints.Count;i++)
		{
			Vector3 pathPos=Singleton <GameThings>.Instance.pathPoints[i];
			float dis=Vector3.Distance(pathPos,myTransform.position);
			
			if(dis<minimumDis)
			{
				minimumDis=dis;
				point=i;
			}
		}
		
		playerPathPoint=Singleton <GameThings>.Instance.pathPoints[point];
		
		return playerPathPoint;
	}
	
	void OnTriggerEnter (Collider col)
	{
		//Obstacles
		if(col.gameObject.layer==10)
		{
			// With a shield the obstacle is blasted through its parent's Obstacle. While relaxing,
			// a hit does nothing.
			if(Singleton <GameThings>.Instance.shield)
			{
				SoundManager.instance.PlayObstacleBlastClip();
				col.transform.parent.GetComponent<Obstacle>().ActionMovie();
			}
			else if(!Singleton <GameThings>.Instance.relaxing)
			{
				moveSpeed=0;
				otherManager.OutMethod();
				boostParticles.BoostOnOrOff(false);
			}
		}
		
		//Coins
		else if(col.gameObject.layer==11)
		{
			Singleton <Manager>.Instance.currentCoins++;
			
			SoundManager.instance.PlayCoinSound();
			col.gameObject.SetActive(false);
		}
		
		//With Cars
		else if(col.gameObject.layer==19)
		{
			SoundManager.instance.PlayHitSound();
			moveSpeed/=1.5f;
			// A car hit locks steering for 0.5 s and forces a push of -0.75 when the car's name
			// contains "Left", or 0.75 otherwise. A side-ray touch also clears the lock early.
			outOfControl=true;
			Invoke("WaitAMoment",0.5f);
			StartCoroutine(childInstance.PlayAnimation(col.name+"Hurt"));
			
			if(col.name.Contains("Left"))
				inputValue=-0.75f;
			else
				inputValue=0.75f;
		}
		
		//Powerups
		else if(col.gameObject.layer==12)
		{
			SoundManager.instance.PlayPowerCollectClip();
			col.gameObject.SetActive(false);
			otherManager.PowerMethod(col.gameObject.name);
		}
		
		//Slow Down
		else if(col.gameObject.layer==17)
		{
			moveSpeed/=1.5f;
		}
	}
	
	void WaitAMoment()
	{
		outOfControl=false;
	}
}
