using UnityEngine;

/// <summary>
/// Tracer. It flies on from where Plane puts it and removes itself once it has gone distance.
/// </summary>
public class Bullet : MonoBehaviour {

	public float distance;
	
	public float speed = 300f;
	
	private float travelled;
	
	void Update () {
		
		transform.Translate(Vector3.forward*Time.deltaTime*speed);
		
		travelled += Time.deltaTime*speed;
		
		if(travelled >= distance)
		{
			Destroy(gameObject);
		}
	}
}
