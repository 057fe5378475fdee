/*
 * Moves a marker along the current level's waypoints. The marker advances when the Player-tagged
 * car comes within 5 units of the current point and is hidden after the last one. Continue puts
 * the car back on the last point reached, with its rotation, and zeroes its velocity.
 */
using UnityEngine;
[System.Serializable]
	public class AllPoints{

		public GameObject[] wayPoint;
	}



public class WayPoints : MonoBehaviour {

	public AllPoints[] mywaypoints;

	int i;

	int currentLevel;

	public GameObject player;

	public GameObject pickerobject;

    /// <summary>
    /// Set once at least one waypoint has been reached, so Continue also moves the position and not
    /// just the rotation.
    /// </summary>
    bool havei;

	void Start () {

		i = 0;
        havei = false;
		currentLevel = PlayerPrefs.GetInt ("Level");
	}
	
	void Update () {
        if(i <= (mywaypoints[currentLevel].wayPoint.Length))
        {
            pickerobject.SetActive(true);
        }
        if(i >= (mywaypoints[currentLevel].wayPoint.Length))
        {
            pickerobject.SetActive(false);
            return;
        }
        pickerobject.transform.position = mywaypoints[currentLevel].wayPoint[i].transform.position;
        print(i);
        // The player is looked up by tag every frame because GameController spawns the car at
        // runtime.
        player = GameObject.FindGameObjectWithTag("Player");
		if (Vector3.Distance (player.transform.position, mywaypoints [currentLevel].wayPoint [i].transform.position)< 5) {
            if (i < (mywaypoints[currentLevel].wayPoint.Length))
            {
                i++;
                havei = true;
            }
            else
            {
				i = mywaypoints [currentLevel].wayPoint.Length;
                havei = false;
            }
		}
	}

	public void Continue(){
        if (havei)
        {
            player.transform.position = mywaypoints[currentLevel].wayPoint[i - 1].transform.position;

        }
            player.transform.rotation = mywaypoints [currentLevel].wayPoint [i - 1].transform.rotation;
		player.GetComponent<Rigidbody> ().velocity = Vector3.zero;
    }
}
