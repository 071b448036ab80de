using UnityEngine;

/// <summary>
/// Debris blast. Once enabled, it throws the Rigidbodies of its object's parts out from its position.
/// </summary>
public class ExplosiveForce2 : MonoBehaviour {

	public float force = 1000f;
	
	public float radius = 20f;
	
	void Start () {
		
		foreach(Rigidbody part in GetComponentsInChildren<Rigidbody>())
		{
			part.AddExplosionForce(force,transform.position,radius,5f);
		}
	}
}
