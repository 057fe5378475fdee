/*
 * Finish trigger: when the player enters, it starts completion on the GameController and shows a
 * completion ad 0.3 seconds later, once per scene load through the static havead flag.
 */
using UnityEngine;

public class LevelComplete : MonoBehaviour {
    public static bool havead;
    void Start()
    {
        havead = true;
    }
    void OnTriggerEnter(Collider victim)
    {

        if (victim.transform.tag == "Player")
        {
            FindObjectOfType<GameController>().CompleteInvoke();
            Invoke("showad", 0.3f);
            // Undoes any slow-down, such as the one from WreckSlow.
            Time.timeScale = 1f;
        }
    }

    void showad()
    {
        if (havead)
        {
            AdsManager.Instance.levelcomp();
            havead = false;
        }
    }
}
