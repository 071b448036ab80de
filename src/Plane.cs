/*
 * Runs an enemy aircraft. It flies toward the player's spawn position and brakes as it closes in.
 * Once slow, it deploys its thrusters, circles the player and fires bursts. Hits count down its
 * health; at zero it leaves either an exploding wreck or a falling PlaneGoingDown, reports to Game
 * and destroys itself.
 */
using UnityEngine;
using System.Collections;


public class Plane : MonoBehaviour {

	private Vector3 playerPos;
	
	private Player playerObject;
	
	public GameObject metalHole;
	
	private Transform target;
	public LayerMask playerMask;
	
	private bool android;
	
	public GameObject bullet;
	public GameObject metalImpact;
	
	private int health = 20;
	
	private Transform[] barrels = new Transform[2];
	
	private int bulletCounter;
	private float bulletTimer;
	
	private float fireTimeout;
	
	private bool startchecking;
	
	private float speed = 60f;
	
	private float rotateSpeed;
	private float rotateAmount;
	
	private bool rotateLeft;
	
	private Transform thrusters;
	private Transform jet;
	
	private GameObject thruster1;
	private GameObject thruster2;
	
	private GameObject[] muzzleflashes = new GameObject[2];
	private GameObject[] muzzlelights = new GameObject[2];

	private Transform[] bulletDirections = new Transform[2];
	
	private Transform player;
	
	public Position position;
	
	private Game game;
	
	private WHCameraRandomShaker shaker;
	
	private Vector3 camPos;
	
	private Quaternion thrusterDown;
	
	private bool thrustersDownBool;
	
	public GameObject destroyedWhole;
	
	public GameObject goingdown;
	
	public GameObject explosionWhole;
	public GameObject explosionGoingDown;
	
	private Transform rotor;
	
	private AudioSource engine;
	private AudioSource hit;
	private AudioSource shot;
	
	public bool quieten;

	void Start () {

		android = true;
		
		if(Random.Range(0,2)==1)
		{
			rotateLeft=true;
		}
		
		target = GameObject.Find("Target").transform;
		player = GameObject.Find("mech").transform;		
		// Cached once at Start, so all approach, orbit and aim math uses the player's starting
		// position.
		playerPos = player.position;
		
		playerObject = player.GetComponent<Player>();
		
		jet = transform.FindChild("jet");
		
		barrels[0] = jet.FindChild("BarrelL");
		barrels[1] = jet.FindChild("BarrelR");
		
		for(int d = 0 ; d < 2 ; d ++)
		{
			bulletDirections[d] =  jet.FindChild("bulletDirection"+(d+1));
			muzzleflashes[d] = bulletDirections[d].FindChild("muzzleflash").gameObject;
			muzzlelights[d] = bulletDirections[d].FindChild("muzzlelight").gameObject;
			
			muzzleflashes[d].SetActive(false);
			muzzlelights[d].SetActive(false);
		}
		
		thrusters = jet.FindChild("thrusters");
		thrusterDown = thrusters.localRotation*Quaternion.Euler(-90,0,0);
		
		thruster1 = thrusters.FindChild("Thruster1").gameObject;
		thruster2 = thrusters.FindChild("Thruster2").gameObject;
		
		thruster1.SetActive(false);
		thruster2.SetActive(false);
		
		game = GameObject.Find("Game").GetComponent<Game>();
		
		camPos = GameObject.Find("Cam").transform.position;
		
		shaker = GameObject.Find("Cam").GetComponent<WHCameraRandomShaker>();
		
		// The object needs at least three AudioSource components, in the order engine, hit, shot.
		AudioSource[] audioSources = GetComponents<AudioSource>();
		
		engine = audioSources[0];
		hit = audioSources[1];
		shot = audioSources[2];
		
		iTween.MoveBy(transform.FindChild("jet").gameObject, iTween.Hash("y", 0.25f, "time", 1f, "loopType", "pingPong", "easetype", iTween.EaseType.easeInOutQuad));
		
	}
	
	void Update ()
	{
		float distanceFromPlayer = Vector3.Distance(playerPos,transform.position);
		
		if(speed > 2)
		{
			transform.Translate(Vector3.forward*Time.deltaTime*speed);
			
			// Inside twice the radius, speed becomes distance minus radius. With radius 30, a
			// distance of 55 gives 25. Below a speed of 2 the plane stops moving forward, about
			// radius + 2 away.
			if(distanceFromPlayer<position.radius+position.radius)
			{
				speed = position.radius-(position.radius+position.radius-distanceFromPlayer);
			}
			
			if(speed<15f && !thrustersDownBool)
			{
				thrustersDownBool=true;
				thruster1.SetActive(true);
				thruster2.SetActive(true);
			}
		}
		
		// The jet faces the player, rolled by rotateAmount, which eases toward ±20 once the
		// thrusters are down.
		jet.rotation  = Quaternion.LookRotation(playerPos-transform.position)*Quaternion.Euler(0,0,rotateAmount);
		

		
		if(thrustersDownBool)
		{
			thrusters.localRotation = Quaternion.Lerp(thrusters.localRotation,thrusterDown,Time.deltaTime * 1.5f);

			if(rotateLeft)
			{
				rotateSpeed = Mathf.Lerp(rotateSpeed,10f,Time.deltaTime);				
				rotateAmount = Mathf.Lerp(rotateAmount,20f,Time.deltaTime);
			}
			else
			{
				rotateSpeed = Mathf.Lerp(rotateSpeed,-10f,Time.deltaTime);				
				rotateAmount = Mathf.Lerp(rotateAmount,-20f,Time.deltaTime);
			}
			
			// The orbit direction reverses each time z climbs past 215 and then drops below 210.
			if(transform.position.z > 215)
			{
				startchecking = true;
			}
			
			if(transform.position.z < 210 && startchecking)
			{
				rotateLeft = !rotateLeft;
				startchecking = false;
			}
			
			transform.RotateAround(playerPos, Vector3.up, Time.deltaTime*rotateSpeed);
			
			
			
			if(!game.gameFinished)
			{
				fireTimeout-=Time.deltaTime;
				
				// Bursts: while the timeout is negative, one shot fires every 0.11 s. After the
				// eleventh shot the counter resets and firing pauses for 1 second.
				if(fireTimeout<0)
				{
					float rot = Time.deltaTime*100f;
					
					for(int d = 0 ; d < 2 ; d ++)
					{
						barrels[d].localEulerAngles= barrels[d].localEulerAngles+new Vector3(0,0,rot);
					}
					
					bulletTimer += Time.deltaTime;
						
					if(bulletTimer>0.11f)
					{
						bulletCounter++;
						
						bulletTimer = 0;
						
						Vector3 randomDirection = (target.position-transform.position);
							// Each axis of the aim direction is jittered by up to ±1 before the
							// raycast, which reaches twice the distance to the player.
							randomDirection+= new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),Random.Range(-1f,1f));
				
			            RaycastHit hitInfo;
						
						if (Physics.Raycast (transform.position,randomDirection,out hitInfo, distanceFromPlayer * 2f,playerMask)) {

			                distanceFromPlayer = hitInfo.distance;
							
							// The hole is offset 0.005 along the surface normal and parented to
							// the hit collider so it stays on the surface and moves with it.
							GameObject metalImpactHole = (GameObject)Instantiate(metalHole,hitInfo.point+(hitInfo.normal*0.005f),Quaternion.LookRotation(hitInfo.normal));
							
							metalImpactHole.transform.parent = hitInfo.collider.transform;
							
							GameObject metalImpactObject = (GameObject)Instantiate(metalImpact,hitInfo.point,Quaternion.LookRotation(hitInfo.normal));
							
							metalImpactObject.GetComponent<ParticleSystem>().startSize = Random.Range(0.5f,1.5f);
							
							playerObject.PlayerHit();
						}
						
		
						for(int d = 0 ; d < 2 ; d++)
						{
							float randomRot = Random.Range(1f,360f);
							muzzleflashes[d].transform.localEulerAngles  = new Vector3(0,0,randomRot);
							
							float rand = Random.Range(2f,3.5f);
							muzzleflashes[d].transform.localScale = new Vector3(rand,rand,0);
							
							muzzleflashes[d].SetActive(true);
							
							if(d<2)
							{
								GameObject bulletObject = (GameObject)Instantiate(bullet,bulletDirections[d].position,bulletDirections[d].rotation);
									
								// Gets the raycast hit distance when a ray hit, otherwise the
								// distance from the plane to the player's cached position.
								bulletObject.GetComponent<Bullet>().distance = distanceFromPlayer;	
								
								bulletObject.transform.LookAt(target.position);
								
								if(!android)
								{
									muzzlelights[d].SetActive(true);
								}
							}
						}
						
						StartCoroutine("FlashOff");
	
						shot.PlayOneShot(shot.clip);
					}
					
					if(bulletCounter>10)
					{
						bulletCounter=0;
						
						fireTimeout = 1f;
					}
					
				}
					
			}
		}
		
		if(quieten)
		{
			engine.volume = Mathf.Lerp(engine.volume,0,Time.deltaTime);
		}
		
	}
	
	private IEnumerator FlashOff()
	{
		yield return new WaitForSeconds(0.03f);		
		
		for(int d = 0 ; d < 2 ; d ++)
		{
			muzzleflashes[d].SetActive(false);
			muzzlelights[d].SetActive(false);
		}
	}
	
	/// <summary>
	/// Dropping health to 1 makes the following GotHit destroy the plane at once.
	/// </summary>
	public void HitByRocket()
	{
		health = 1;
		
		GotHit(); 
	}
	
	public void GotHit()
	{
		// 20 hits destroy the plane; the check stops further processing once health is zero.
		if(health>0)
		{
			health--;
			
			hit.PlayOneShot(hit.clip);
			
			if(health == 0)
			{
				engine.Stop();
				
				// Half the time the plane explodes on the spot; otherwise it is replaced by a
				// falling plane that keeps the current thruster state.
				if(Random.Range(0,2)==1){
					
					Instantiate(explosionWhole, transform.position, Quaternion.identity);
					
					float dist = Vector3.Distance(camPos,transform.position);
					
					if(dist<100)
					{
						// Shake strength falls linearly with camera distance: at 40 units the
						// multiplier is 0.6, giving a min of 0.15 and a max of 0.6. Beyond 100
						// units there is no shake.
						float multiplier = 1f-(dist/100f);
						
						shaker.minScale = 0.25f*multiplier;
						shaker.maxScale = 1f*multiplier;
						
						shaker.doRandomShake();
					}
					
					GameObject destroyedPlane = (GameObject)Instantiate(destroyedWhole,transform.position,transform.rotation);
					
					GameObject.Destroy(destroyedPlane,10);
				}
				else
				{
					Instantiate(explosionGoingDown, transform.position, Quaternion.identity);
					
					GameObject destroyedPlane = (GameObject)Instantiate(goingdown,transform.position,transform.rotation);
					destroyedPlane.GetComponent<PlaneGoingDown>().SetThrusters(thruster1.activeInHierarchy,thruster2.activeInHierarchy,thrusters.localRotation);
				}
				

				game.PlaneHit(position);
				
				Destroy (gameObject);
			}
		}
	}
}
