using UnityEngine;

/// <summary>
/// The level. It restores the volume that the menu faded out, sends a plane from each Position,
/// counts the kills, keeps the HighScore and sends a new plane for each one destroyed.
/// </summary>
public class Game : MonoBehaviour {

	public GameObject plane;
	
	public Position[] positions;
	
	public bool gameFinished;
	
	private int kills;
	
	private Transform mech;
	
	void Start () {
		
		AudioListener.volume = PlayerPrefs.GetInt("AudioOn");
		
		mech = GameObject.Find("mech").transform;
		
		foreach(Position p in positions)
		{
			SendPlane(p);
		}
	}
	
	void SendPlane(Position p)
	{
		GameObject newPlane = (GameObject)Instantiate(plane,p.transform.position,Quaternion.LookRotation(mech.position-p.transform.position));
		
		newPlane.GetComponent<Plane>().position = p;
	}
	
	public void PlaneHit(Position p)
	{
		kills++;
		
		// The menu shows the saved HighScore on its next start.
		if(kills > PlayerPrefs.GetInt("HighScore"))
		{
			PlayerPrefs.SetInt("HighScore",kills);
		}
		
		if(!gameFinished)
		{
			SendPlane(p);
		}
	}
}
