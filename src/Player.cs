using UnityEngine;

/// <summary>
/// The player's mech. Each PlayerHit costs one health point; at zero the game is finished and the
/// planes' engines fade out.
/// </summary>
public class Player : MonoBehaviour {

	public int health = 100;
	
	public void PlayerHit()
	{
		if(health>0)
		{
			health--;
			
			if(health == 0)
			{
				GameObject.Find("Game").GetComponent<Game>().gameFinished = true;
				
				foreach(Plane plane in FindObjectsOfType<Plane>())
				{
					plane.quieten = true;
				}
			}
		}
	}
}
