/*
 * Swings a menu turret back and forth. Each part rotates at a fixed rate, and its direction
 * reverses once a quaternion component passes its bound.
 */
using UnityEngine;

public class MenuMech : MonoBehaviour {

	private Transform rotaters;
	private Transform turretbase;
	
	private float up = 2.2f;
	private float left = 2.2f;
	
	void Start () {
		
		turretbase = transform.FindChild("mainbase");
		
		rotaters = turretbase.FindChild("rotater");
	}
	
	void Update () {
		
		turretbase.Rotate(Vector3.forward*Time.deltaTime*left);
		rotaters.Rotate(Vector3.left*Time.deltaTime*up);
		
		// The two thresholds differ, so once the direction flips it holds until the other bound is
		// crossed.
		if(rotaters.localRotation.x<-0.55f)
		{
			up = -2.2f;
		}
		if(rotaters.localRotation.x>-0.35f)
		{
			up = 2.2f;
		}
		
		if(turretbase.localRotation.y>0.12f)
		{
			left = -2.2f;
		}
		if(turretbase.localRotation.y<-0.12f)
		{
			left = 2.2f;
		}
	}
}
