using UnityEngine;

/// <summary>
/// Spawn point of the level. The plane sent from it orbits the mech at radius.
/// </summary>
public class Position : MonoBehaviour {

	public float radius = 50f;
}
