/*
 * Level picker. Start marks level 0 as unlocked, then shows each button's text or lock image by
 * its "Level"+i preference, which GameController.LevelComplete sets. Clicking an unlocked level
 * stores its index under "Level", shows the loading panel, shows an ad and loads GameScene five
 * seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelection : MonoBehaviour {

    public GameObject[] LockImages;
    public GameObject[] LevelText;
    public int level;
    public GameObject LoadingPanel;
    void Awake()
    {
        AdsManager.Instance.showBanner();
		AdsManager.Instance.hideBanner1 ();
    }

    void Start() {

        // Level 0 is always playable.
        PlayerPrefs.SetInt("Level" + 0, 1);

        for (int i = 0; i < LevelText.Length; i++)
        {
			if (PlayerPrefs.GetInt ("Level" + i) == 1) 
			{
				LockImages [i].SetActive (false);
				LevelText [i].SetActive (true);
			}
			else 
			{
				LockImages [i].SetActive (true);
				LevelText [i].SetActive (false);

			}
		}
    }

    void Update() {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("CarSelection");
        }

        if (PlayerPrefs.GetInt("music") == 1)
        {
            AudioListener.volume = 1f;
        }
        if (PlayerPrefs.GetInt("music") == 0)
        {
            AudioListener.volume = 0;
        }
    }

    public void OnLevelClick(int level)
    {
       
        // Locked levels ignore the click.
        if (PlayerPrefs.GetInt("Level" + level) == 1)
        {
            print("Level:" + level);
            
            PlayerPrefs.SetInt("Level", level);
            LoadingPanel.SetActive(true);
            Invoke("Game", 5f);
            // Resets the "Set" and "Choice" preferences for the new run; GameController.Update
            // reads "Set" to decide whether to keep the continue state.
            PlayerPrefs.SetInt("Set",0);
            PlayerPrefs.SetInt("Choice", 0);
            // Having come back from the game's main menu button selects a different ad call.
            if (GameController.havemain)
            {
                AdsManager.Instance.Levelcomplete();
            }
            else
            {
				AdsManager.Instance.ShowInterstitail();
            }
           
        }
    }
    void Game()
    {
        SceneManager.LoadScene("GameScene");
    }
    public void Back()
    {
        SceneManager.LoadScene("CarSelection");
    }
   

}
