/*
 * Plays its sound and spawns a dirt burst of size maxSize at the first contact point, the first
 * time this part collides with an object named "Terrain".
 */
using UnityEngine;

public class PlanePart : MonoBehaviour {

	public GameObject dirtImpact;
	
	private bool impactGround;
	
	public float maxSize;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision col)
	{
		if(col.collider.name.Equals("Terrain") && !impactGround)
		{
			
			GetComponent<AudioSource>().Play();
			
			impactGround = true;
			
			ParticleSystem dirt = ((GameObject)Instantiate(dirtImpact,col.contacts[0].point,Quaternion.LookRotation(Vector3.up))).GetComponent<ParticleSystem>();
			
			dirt.startSize = maxSize;
		}
	}
}
