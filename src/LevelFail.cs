/*
 * Invisible fail zone: hides its own mesh, and on player entry fails the level, restores normal
 * time and asks for the fail ad once per instance.
 */
using UnityEngine;

public class LevelFail : MonoBehaviour {

    bool havead;

    void Awake()
    {
        GetComponent<MeshRenderer>().enabled = false;
    }
    void Start()
    {
        havead = true;
    }

    void OnTriggerEnter(Collider victim)
    {

        if (victim.transform.tag == "Player")
        {
            FindObjectOfType<GameController>().LevelFail();
            Time.timeScale = 1f;
            Showad();
        }
    }

    void Showad()
    {
       
        if (havead)
        {
            AdsManager.Instance.levelfailed();
            havead = false;
        }
        
    }

}
