/*
 * Runs one race level. Start reads the chosen level and car from PlayerPrefs, spawns the car at
 * the level start or, when the static nothing flag is set, at checkpoint points[tracer], and
 * points the camera at it. Update counts the level time down, scales motion blur and camera FOV
 * with speed, and applies the control and sound settings. Trigger scripts call LevelFail or
 * CompleteInvoke, which freeze the timer through isStop and swap the on-screen buttons for the
 * fail or complete panel. Static flags outlive scene reloads and carry checkpoint and ad state
 * from one run to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Indexed by LevelControl; each entry supplies the parent object, start transform, checkpoint
    /// points and triggers used in Start.
    /// </summary>
    public Level[] MyLevels;
    public GameObject[] Cars;
    public GameObject[] FinishLine;
    public GameObject MainCamera;
    /// <summary>
    /// Every show or hide below toggles indices 0 to 7 together, so the array needs at least eight
    /// entries.
    /// </summary>
    public GameObject[] UiBtns;
    public GameObject myCar;

    RCCCarControllerV2 RCC;

    UnityStandardAssets.ImageEffects.MotionBlur blur;

    public GameObject RainPref;
    public GameObject[] finishlineparticle;
    public GameObject[] Star;
    public GameObject[] LevelNameOnComplete;
    public GameObject CompletePanel;
    public GameObject FailPanel;
    public GameObject PausePanel;

    public bool isgamepaused;
    public bool islevelfailed;
    public bool islevelcomplete;

    /// <summary>
    /// Seconds left per level, indexed by LevelControl; Timer counts the current entry down, and
    /// Stars and the complete text read what is left.
    /// </summary>
    public float[] leveltime;
    public float CurrentTime;

    public int CarControl;

    public Text TimerText;
    public Text FlyTextCount;
    public Text maxitext;
    public Text CompleteTimeText;

    public int LevelControl;

    /// <summary>
    /// Static, so it outlives scene loads; Start clears it, and Timer stops counting while it is
    /// true.
    /// </summary>
    public static bool isStop;

    public AudioSource completeaudio;

    int savedPoint;

    /// <summary>
    /// Checkpoint index kept across reloads; Start resets it to 0 unless nothing is set.
    /// </summary>
    public static int tracer;
    public static int cv;

    /// <summary>
    /// When true at Start, the car respawns at checkpoint tracer instead of the level start;
    /// LevelFail and Next clear it.
    /// </summary>
    public static bool nothing;

    public static bool something;

    public static bool ShowRate;

    public static bool conbtn;

    public static bool mainads = false;
    public static bool Closeing;
    public static bool mytime;

    public GameObject readytext;

    public static bool havemain;

    /// <summary>
    /// Limits the time-out ad in Timer to one call per scene load.
    /// </summary>
    bool failAdAsked;
	void Awake()
	{
		AdsManager.Instance.hideBanner ();
		AdsManager.Instance.showBanner1 ();
	}
    void Start() {
        Closeing = false;
        if (!nothing) tracer = 0;
        conbtn = false;
        something = false;
        havemain = false;
        ShowRate = false;

        Time.timeScale = 1;
        
        // This is the same "Level" key that LevelSelection.OnLevelClick writes; it picks the level
        // entry, time limit, finish line and name objects.
        LevelControl = PlayerPrefs.GetInt("Level");

        print("Level:" + LevelControl);

        CarControl = PlayerPrefs.GetInt("Car");

        // Enables the selected car entry; the playable car is a copy spawned from it below.
        Cars[CarControl].SetActive(true);
        
        CurrentTime = leveltime[LevelControl];

        isgamepaused = false;
        islevelfailed = false;
        islevelcomplete = false;
           
            MyLevels[LevelControl].parent.SetActive(true);
        failAdAsked = false;
        savedPoint = PlayerPrefs.GetInt("point");
        
      
            // On a checkpoint respawn, triggers 0 through tracer are disabled, so the passed
            // checkpoints stay off; with tracer 2, triggers 0, 1 and 2 go off.
            if (nothing)
            {
                    myCar = (GameObject)Instantiate(Cars[CarControl], MyLevels[LevelControl].points[tracer].transform.position, MyLevels[LevelControl].points[tracer].transform.rotation);
                    
                for(int k =0; k <= tracer; k++)
                {
                    MyLevels[LevelControl].triggers[k].SetActive(false);
                } 
            }
            else if(!nothing) {
            myCar = (GameObject)Instantiate(Cars[CarControl], MyLevels[LevelControl].start.transform.position, MyLevels[LevelControl].start.transform.rotation);
        }
       

        // The Player tag is what LevelComplete, LevelFail, WreckSlow and WayPoints look for.
        myCar.transform.tag = "Player";
        MainCamera.transform.tag = "MainCamera";
        RCC = myCar.GetComponent<RCCCarControllerV2>();

        MainCamera.SetActive(true);
        MainCamera.GetComponent<RCCCarCamera>().playerCar = myCar.transform;



        // The finish particles stay hidden until CompleteInvoke enables them.
        finishlineparticle[LevelControl].SetActive(false);     
      

        

        blur = MainCamera.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();

        isStop = false;

        completeaudio.Stop();
    }

    void Update() {
        print(LevelControl);
        Timer();

        // Speed over max speed, halved: the blur runs from 0 at rest to 0.5 at max speed.
        blur.blurAmount = RCC.speed / RCC.maxspeed / 2;

        // The FOV floor grows with speed, from 50 at rest to 90 at max speed; at half speed it is
        // 70.
        MainCamera.GetComponent<RCCCarCamera>().minimumFOV = 50 + RCC.speed / RCC.maxspeed * 40;


        if (Advertisement.IsReady())
        {
            readytext.SetActive(true);
        }
        else
        {
            readytext.SetActive(false);
        }
        // While something is set, the trigger at the current checkpoint index is switched off
        // every frame.
        if (something)
        {
            MyLevels[LevelControl].triggers[tracer].SetActive(false);
        }
          

            // With conbtn set after a failure, and only while the "Set" preference is 1, the
            // buttons are hidden again every frame until CloseContinuePanel or CloseTimePanel sets
            // Closeing.
            if (conbtn && islevelfailed)
        {
            if(!Closeing && PlayerPrefs.GetInt("Set") == 1)
            {
                ContinuePanelWork();
            }
            
        }

        // Control mode 0 steers with the on-screen wheel, and mode 1 turns both wheel and tilt
        // steering off; any other value leaves the car controller as it is.
        if (PlayerPrefs.GetInt("con") == 0)
        {
            FindObjectOfType<RCCCarControllerV2>().steeringWheelControl = true;
            FindObjectOfType<RCCCarControllerV2>().useAccelerometerForSteer = false;
        }

        if(PlayerPrefs.GetInt("con") == 1)
        {
			FindObjectOfType<RCCCarControllerV2>().steeringWheelControl = false;
            FindObjectOfType<RCCCarControllerV2>().useAccelerometerForSteer = false;
        }

        // mytime is cleared before GiveTime runs, so each time the flag is set it grants at most
        // one time bonus.
        if (mytime)
        {
            mytime = false;
            GiveTime();
        }

        // Music preference 1 plays sound and 0 mutes it; other values keep the current volume.
        if (PlayerPrefs.GetInt("music") == 1)
        {
            AudioListener.volume = 1f;
        }
        if (PlayerPrefs.GetInt("music") == 0)
        {
            AudioListener.volume = 0;
        }

    }

    public void LevelFail(){

        // Returns early once the run is over or paused, so a second fail trigger, or a fail after
        // finishing, does nothing.
        if (islevelcomplete || islevelfailed || isgamepaused)
            return;

       
        islevelfailed = true;
        // isStop halts Timer, and clearing nothing makes the next load start at the level start.
        isStop = true;
        nothing = false;

        // Detaching the camera leaves it in place while the car goes on.
        MainCamera.GetComponent<RCCCarCamera>().playerCar = null;
      
        // Without conbtn the fail panel shows at once; with it, only the buttons are hidden, and
        // Update keeps them hidden.
        if (!conbtn)
        {
            FailPanel.SetActive(true);
        }
        else
        {
            ContinuePanelWork();
        }

        
                  


        print("Level Fail");
        UiBtns[0].SetActive(false);
        UiBtns[1].SetActive(false);
        UiBtns[2].SetActive(false);
        UiBtns[3].SetActive(false);
        UiBtns[4].SetActive(false);
        UiBtns[5].SetActive(false);
        UiBtns[6].SetActive(false);
        UiBtns[7].SetActive(false);
    }

    /// <summary>
    /// Entry point for the finish trigger: hides the line, plays the particles and runs
    /// LevelComplete 0.3 seconds later in scaled time.
    /// </summary>
    public void CompleteInvoke()
    {
        FinishLine[LevelControl].SetActive(false);
        
      
        finishlineparticle[LevelControl].SetActive(true);

        Invoke("LevelComplete", 0.3f);
    }

    public void LevelComplete() {
        // A fail or pause during those 0.3 seconds cancels the completion.
        if (islevelcomplete || islevelfailed || isgamepaused)
            return;
        completeaudio.Play();
        UiBtns[0].SetActive(false);
        UiBtns[1].SetActive(false);
        UiBtns[2].SetActive(false);
        UiBtns[3].SetActive(false);
        UiBtns[4].SetActive(false);
        UiBtns[5].SetActive(false);
        UiBtns[6].SetActive(false);
        UiBtns[7].SetActive(false);
        RCC.mobileController = false;

        // Unlocks the next level under the "Level" + index key that LevelSelection checks;
        // finishing level 3 sets "Level4" to 1.
        PlayerPrefs.SetInt("Level" + (LevelControl + 1), 1);

        RCC.islevelcomplete = true;
        islevelcomplete = true;
        isStop = true;
        

        // The panel appears 0.6 seconds later, while the texts and stars below are set at once.
        Invoke("ShowComplete", 0.6f);
        maxitext.text = "MaxSpeed : " + RCC.speed.ToString();
        // Shows the time left, not the time taken.
        CompleteTimeText.text = "Time : " + leveltime[LevelControl];
        Stars();

        print("Level Complete");
    }

    void ShowComplete()
    {
        CompletePanel.SetActive(true);
    }

    public void Replay() {
        // Reloading the scene rebuilds this controller, so leveltime returns to its scene values,
        // while static flags such as nothing and tracer keep theirs.
        Application.LoadLevel(Application.loadedLevel);
        AdsManager.Instance.levelfailed();

    }
    public void Retry()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    public void MainMenu()
    {
		MenuManger.Now = false;
        SceneManager.LoadScene("CarSelection");
        // havemain tells LevelSelection.OnLevelClick which ad to show next; Start resets it on the
        // next level load.
        havemain = true;
        AdsManager.Instance.ShowInterstitail();
        mainads = true;
    }

    public void Next() {

        // Stores the next level index and goes to level selection; clearing nothing makes that
        // level begin at its start point.
        PlayerPrefs.SetInt("Level", LevelControl + 1);
        Application.LoadLevel("LevelSelection");
        nothing = false;
        if (LevelControl == 11)
        {
            Application.LoadLevel("LevelSelection");
        }
    }

    public void Pause()
    {
        UiBtns[0].SetActive(false);
        UiBtns[1].SetActive(false);
        UiBtns[2].SetActive(false);
        UiBtns[3].SetActive(false);
        UiBtns[4].SetActive(false);
        UiBtns[5].SetActive(false);
        UiBtns[6].SetActive(false);
        UiBtns[7].SetActive(false);
        // Time is slowed almost to a stop rather than set to 0; Resume restores it to 1.
        Time.timeScale = 0.0001f;
        PausePanel.SetActive(true);
        isgamepaused = true;
    }

    public void Resume()
    {

        UiBtns[0].SetActive(true);
        UiBtns[1].SetActive(true);
        UiBtns[2].SetActive(true);
        UiBtns[3].SetActive(true);
        UiBtns[4].SetActive(true);
        UiBtns[5].SetActive(true);
        UiBtns[6].SetActive(true);
        UiBtns[7].SetActive(true);
        Time.timeScale = 1;
        PausePanel.SetActive(false);
        isgamepaused = false;
    }

    /// <summary>
    /// Only hides the buttons; the fail panel is left to CloseContinuePanel or CloseTimePanel.
    /// </summary>
    void ContinuePanelWork()
    {
        UiBtns[0].SetActive(false);
        UiBtns[1].SetActive(false);
        UiBtns[2].SetActive(false);
        UiBtns[3].SetActive(false);
        UiBtns[4].SetActive(false);
        UiBtns[5].SetActive(false);
        UiBtns[6].SetActive(false);
        UiBtns[7].SetActive(false);
       
    }

    /// <summary>
    /// Closeing stops Update from calling ContinuePanelWork again.
    /// </summary>
    public void CloseContinuePanel()
    {
        Closeing = true;
        FailPanel.SetActive(true);
    }

    /// <summary>
    /// Works like CloseContinuePanel but also brings back the buttons.
    /// </summary>
    public void CloseTimePanel()
    {
        Closeing = true;
        FailPanel.SetActive(true);

        UiBtns[0].SetActive(true);
        UiBtns[1].SetActive(true);
        UiBtns[2].SetActive(true);
        UiBtns[3].SetActive(true);
        UiBtns[4].SetActive(true);
        UiBtns[5].SetActive(true);
        UiBtns[6].SetActive(true);
        UiBtns[7].SetActive(true);
    }


    /// <summary>
    /// Counts the current level's time down by the scaled frame time unless isStop is set, then
    /// shows it as minutes:seconds with no zero padding: 75.4 shows 1:15, and 65 shows 1:5.
    /// </summary>
    void Timer()
    {
        if (!isStop)
        {
            if (!islevelcomplete || !islevelfailed)
            leveltime[LevelControl] -= Time.deltaTime;
            
        }
        int minutes = (int)(leveltime[LevelControl] / 60f);
        int seconds = (int)(leveltime[LevelControl] % 60f);
        TimerText.text = minutes + ":" + seconds;

        // The time is clamped to exactly 0 and the game is frozen. The failAdAsked flag limits the
        // ad call to once per run, while the panel and buttons are set again every frame.
        if (leveltime[LevelControl] <= 0)
        {
            if (!failAdAsked)
            {
                AdsManager.Instance.levelfailed();
                print("me  ");
                failAdAsked = true;
            }
            FailPanel.SetActive(true);
            leveltime[LevelControl] = 0;
            Time.timeScale = 0;
            UiBtns[0].SetActive(false);
            UiBtns[1].SetActive(false);
            UiBtns[2].SetActive(false);
            UiBtns[3].SetActive(false);
            UiBtns[4].SetActive(false);
            UiBtns[5].SetActive(false);
            UiBtns[6].SetActive(false);
            UiBtns[7].SetActive(false);
        }
    }

    /// <summary>
    /// Stars depend on the seconds left at completion: 30 or more gives three, 20 up to 30 gives
    /// two, and 0 up to 20 gives one; with 25 seconds left, only stars 0 and 1 show. The one-star
    /// branch does not check islevelcomplete.
    /// </summary>
    void Stars()
    {
        LevelNameOnComplete[LevelControl].SetActive(true);

        if (leveltime[LevelControl] >= 30 && islevelcomplete)
        {
            Star[0].SetActive(true);
            Star[1].SetActive(true);
            Star[2].SetActive(true);
        }
        else if (leveltime[LevelControl] >= 20 && leveltime[LevelControl] < 30 && islevelcomplete)
        {
            Star[0].SetActive(true);
            Star[1].SetActive(true);
            Star[2].SetActive(false);
        }
        else if (leveltime[LevelControl] >= 0 && leveltime[LevelControl] < 20)
        {
            Star[0].SetActive(true);
            Star[1].SetActive(false);
            Star[2].SetActive(false);

        }
    }

    void OnTriggerEnter(Collider Other)
    {
        if(Other.gameObject.tag == "Player") {
        
            
            

        }
    }

    public void GetTime()
    {

    }

    /// <summary>
    /// Acts only when Timer has clamped the time to exactly 0: it adds 30 seconds, unfreezes time
    /// and restores the buttons.
    /// </summary>
    public void GiveTime()
    {
        if(leveltime[LevelControl] == 0)
        {
            leveltime[LevelControl] = leveltime[LevelControl] + 30;
            Time.timeScale = 1;
            UiBtns[0].SetActive(true);
            UiBtns[1].SetActive(true);
            UiBtns[2].SetActive(true);
            UiBtns[3].SetActive(true);
            UiBtns[4].SetActive(true);
            UiBtns[5].SetActive(true);
            UiBtns[6].SetActive(true);
            UiBtns[7].SetActive(true);
        }
    }

    public void RateLater()
    {
        CompletePanel.SetActive(true);
        ShowRate = false;
    }
    public void RateNow()
    {
        
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.stuntgame");
        CompletePanel.SetActive(true);
    }

}
