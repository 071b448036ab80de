// Replacement for the WHCameraRandomShaker store asset, written from this project's calls:
// doRandomShake moves the camera by random offsets between minScale and maxScale for a short
// while, then puts it back.
using UnityEngine;

public class WHCameraRandomShaker : MonoBehaviour {

	public float minScale;
	public float maxScale;
	public float duration = 0.5f;

	private Vector3 home;
	private float shakeLeft;

	void Start () {
		home = transform.position;
	}

	public void doRandomShake()
	{
		shakeLeft = duration;
	}

	void Update () {
		if (shakeLeft <= 0)
			return;
		shakeLeft -= Time.deltaTime;
		Vector3 direction = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
		transform.position = shakeLeft > 0 ? home + direction * Random.Range(minScale, maxScale) : home;
	}
}
