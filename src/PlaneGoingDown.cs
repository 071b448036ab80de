/*
 * Runs a shot-down plane. SetThrusters is called right after spawning to copy the thruster state.
 * Each frame the plane sinks, tips nose-down and spins its jet. Once the jet drops below height 6
 * it spawns a dirt burst, a destroyed model, an explosion and a distance-scaled camera shake, then
 * removes itself.
 */
using UnityEngine;

public class PlaneGoingDown : MonoBehaviour {

	private float rotation = 40;
	
	public GameObject exposionUpwards;
	
	private WHCameraRandomShaker shaker;
	
	private Vector3 camPos;

	private Quaternion down;
	
	public GameObject destroyed;
	
	public GameObject dirtImpact;
	
	private Transform plane;
	
	private bool impactGround;
	
	private GameObject thruster1;
	private GameObject thruster2;
	
	private Transform thrusters;
	
	void Start () {
		
			camPos = GameObject.Find("Cam").transform.position;
			
			shaker = GameObject.Find("Cam").GetComponent<WHCameraRandomShaker>();
		
			if(Random.Range(0,2)==1)
			{
				rotation = -40;
			}
		
			// The target orientation is the starting rotation pitched toward (0, -0.5, 0.5), a 45°
			// downward heading.
			down = transform.localRotation*Quaternion.LookRotation(new Vector3(0,-0.5f,0.5f));
			
			plane = transform.FindChild("jet");
	}
	
	public void SetThrusters(bool thruster1On, bool thruster2On,Quaternion thrustersRot)
	{
		
		thrusters = transform.FindChild("jet/thrusters");
		thrusters.localRotation = thrustersRot;
			
		
		thruster1 = thrusters.FindChild("Thruster1").gameObject;
		thruster2 = thrusters.FindChild("Thruster2").gameObject;
		
		thruster1.SetActive(thruster1On);
		thruster2.SetActive(thruster2On);
	}
	
	void Update () {
		
		transform.Translate(Vector3.down*Time.deltaTime*20);
		
		transform.localRotation = Quaternion.Lerp(transform.localRotation,down,Time.deltaTime*0.5f);
		// The jet rolls at 40 degrees per second, in a direction chosen at random in Start.
		plane.localRotation = plane.localRotation*Quaternion.Euler(0,0,rotation*Time.deltaTime);
		
		if(plane.position.y < 6 && !impactGround)
		{
			impactGround = true;
			
			// The dirt burst is placed at ground height 0, directly under the wreck.
			ParticleSystem dirt = ((GameObject)Instantiate(dirtImpact,new Vector3(transform.position.x,0,transform.position.z),Quaternion.LookRotation(Vector3.up))).GetComponent<ParticleSystem>();
			
			dirt.startSize = 20;
			
			GameObject destroyedPlane = (GameObject)Instantiate(destroyed,transform.position,transform.rotation); 
			
			// Parts of the destroyed model have their ground-impact script turned off, and the
			// explosive force is enabled.
			foreach(Transform t in destroyedPlane.transform.FindChild("jet"))
			{
				t.GetComponent<PlanePart>().enabled = false;
			}
				
			destroyedPlane.GetComponent<ExplosiveForce2>().enabled = true;
			
			Instantiate(exposionUpwards,transform.position, transform.rotation); 
			
			GameObject.Destroy(destroyedPlane,10);
			
			float dist = Vector3.Distance(camPos,transform.position);
			
			if(dist<100)
			{
				float multiplier = 1f-(dist/100f);
				
				shaker.minScale = 0.25f*multiplier;
				shaker.maxScale = 1f*multiplier;
				
				shaker.doRandomShake();
			}
			
			Destroy(gameObject);
		}
	}
}
