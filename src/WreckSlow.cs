/*
 * Slows the game to 0.7 speed while the player touches this object and restores normal speed when
 * contact ends.
 */
using UnityEngine;

public class WreckSlow : MonoBehaviour {

	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.tag == "Player") 
		{
            print("Col");
            Time.timeScale = 0.7f;
		}
	}
	void OnCollisionExit(Collision col)
	{
		if (col.gameObject.tag == "Player") 
		{
            print("Exit");
            Time.timeScale = 1f;
        }
	}

}
