/*
 * Eases the object each frame back toward the position it had at Awake, moving a deltaTime
 * fraction of the way.
 */
using UnityEngine;

public class LevelBtnChangePosition : MonoBehaviour {

    Vector3 Newposition;

	void Awake () {
        Newposition = transform.position;
	}

    void Update() {

        PositionChanging();
    }

    void PositionChanging() {

        transform.position = Vector3.Lerp(transform.position, Newposition, Time.deltaTime * 1);
    
    }

}
