/*
 * Holds one level's parent object, start point, waypoints and triggers.
 */
using UnityEngine;
[System.Serializable]
public class Level {

    public GameObject parent;
    public GameObject start;
    public GameObject[] points;
    public GameObject[] triggers;
}
