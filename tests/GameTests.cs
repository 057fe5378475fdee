/*
 * xUnit tests that play the game only through Play.Do commands and the Engine class, then read
 * back scene objects, PlayerPrefs, Time and the ad requests that AdsManager writes to standard
 * error. The constructor points standard error at a fresh log, clears two static GameController
 * flags and calls Play.Begin, so each test starts with LevelSelection queued and no frame run.
 * Engine, PlayerPrefs, Time and Console.Error are process-wide, so tests must not overlap, and the
 * assembly attribute turns off parallel runs. Helpers find objects by name in Engine.objects, so
 * asking for one that the current scene lacks throws.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays through the start's own scenes and commands, as a player would.</summary>
public class GameTests
{
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        Console.SetError(log);
        GameController.nothing = false;
        GameController.havemain = false;
        Play.Begin();
    }

    static string Run(params string[] commands) => string.Concat(commands.Select(Play.Do));
    /// <summary>
    /// The pref command's frame loads LevelSelection when it is still queued. The click's own frame
    /// plus wait 5 make 51 frames, and the third test pins the load between 49 frames (not yet) and
    /// 51 (done).
    /// </summary>
    static string ToLevel(int n = 0) => Run($"pref Level{n} 1", $"click LevelSelection OnLevelClick {n}", "wait 5");
    static GameObject O(string name) => Engine.objects.First(o => o.name == name);
    static bool On(string name) => O(name).activeSelf;
    static string Shows(string name) => O(name).GetComponent<UnityEngine.UI.Text>().text;
    static GameController Game => UnityEngine.Object.FindObjectOfType<GameController>();
    static GameObject Car => GameObject.FindGameObjectWithTag("Player");
    /// <summary>
    /// Counts only whole log lines equal to "ad: " plus the name, and each count covers the whole
    /// test so far.
    /// </summary>
    int Asked(string ad) => log.ToString().Split('\n').Count(l => l == "ad: " + ad);

    [Fact]
    public void PickingLevelZeroLoadsGameSceneWithTheCarAtItsStart()
    {
        Assert.Contains("scene: GameScene", ToLevel());
        Assert.Equal(O("Start0").transform.position, Car.transform.position);
    }

    [Fact]
    public void LockScreenShowsTheSavedUnlockedLevels()
    {
        Run("pref Level3 1");
        // Level0 is expected to be open with no pref saved; Level1 stays locked because only
        // Level3 was saved.
        Assert.True(!On("Lock0") && On("LevelText0") && !On("Lock3") && On("LevelText3"));
        Assert.True(On("Lock1") && !On("LevelText1"));
    }

    [Fact]
    public void LockedLevelIsIgnoredAndUnlockedOneLoadsAfterFiveSeconds()
    {
        Run("pref Level3 1", "click LevelSelection OnLevelClick 1", "wait 5");
        Assert.True(!On("LoadingPanel") && Engine.scene == "LevelSelection" && Asked("ShowInterstitail") == 0);
        // Set and Choice start at 1 so that the next check can see the pick reset both.
        Run("pref Set 1", "pref Choice 1", "click LevelSelection OnLevelClick 3", "wait 4.8");
        Assert.True(On("LoadingPanel") && PlayerPrefs.GetInt("Level") == 3 && PlayerPrefs.GetInt("Set") + PlayerPrefs.GetInt("Choice") == 0);
        Assert.True(Engine.scene == "LevelSelection" && Asked("ShowInterstitail") == 1 && Asked("Levelcomplete") == 0);
        Run("wait 0.2");
        Assert.Equal("GameScene", Engine.scene);
    }

    [Fact]
    public void MainMenuLeadsToTheOtherAdOnTheNextPick()
    {
        MenuManger.Now = true;
        ToLevel();
        Run("click GameController MainMenu");
        Assert.True(Engine.scene == "CarSelection" && !MenuManger.Now && GameController.havemain && Asked("ShowInterstitail") == 2);
        // No command loads a scene, so LoadScene is called directly; the next wait's frame
        // performs the load before the click.
        UnityEngine.SceneManagement.SceneManager.LoadScene("LevelSelection");
        Run("wait 0.1", "click LevelSelection OnLevelClick 0");
        Assert.Equal(1, Asked("Levelcomplete"));
    }

    [Fact]
    public void BackAndEscapeLoadCarSelection()
    {
        // The first wait loads the scene. The key is seen by one frame's Update, which is expected
        // to queue CarSelection, and the last wait performs that load.
        Run("wait 0.1", "key Escape", "wait 0.1");
        Assert.Equal("CarSelection", Engine.scene);
        Play.Begin();
        Run("wait 0.1", "click LevelSelection Back");
        Assert.Equal("CarSelection", Engine.scene);
    }

    [Fact]
    public void MusicOneAndZeroSetTheVolumeAndOtherValuesLeaveIt()
    {
        void Music()
        {
            // 7 is neither 0 nor 1, so the volume must stay where the previous pair left it: 1,
            // then 0.
            foreach (var (music, volume) in new[] { (1, 1f), (7, 1f), (0, 0f), (7, 0f) })
            {
                Run($"pref music {music}");
                Assert.Equal(volume, AudioListener.volume);
            }
        }
        Music();
        ToLevel();
        Music();
    }

    [Fact]
    public void LevelButtonEasesBackTowardItsPlace()
    {
        Run("wait 0.1", "move LevelBtn2 0 0 300");
        // LevelBtn2 belongs at z 200; after the move command's one frame it is expected a tenth of
        // the way back: 300 - 10 = 290.
        Assert.Equal(290, O("LevelBtn2").transform.position.z, 3);
    }

    [Fact]
    public void StartSpawnsTheSavedCarInTheSavedLevelAtTheReachedPointWhenNothingIsLeftSet()
    {
        Run("pref Car 1");
        ToLevel(2);
        Assert.True(Car.name == "Car1(Clone)" && Car.transform.position.Equals(O("Start2").transform.position));
        Assert.True(On("Level2") && !On("Level0") && !On("Particle2") && On("Particle0"));
        Assert.Same(Car.transform, O("Camera").GetComponent<RCCCarCamera>().playerCar);
        // With these statics set, the reload by Retry is expected to spawn at the point indexed by
        // tracer, Point2_1, with the triggers up to that index hidden.
        GameController.nothing = true;
        GameController.tracer = 1;
        Run("click GameController Retry");
        Assert.True(Car.transform.position.Equals(O("Point2_1").transform.position) && !On("Trigger2_0") && !On("Trigger2_1") && On("Trigger2_2"));
    }

    [Fact]
    public void TimerFreezesAtZeroAndMoreTimeComesOnlyAfterIt()
    {
        ToLevel(1);
        Run("wait 1", "click GameController GiveTime");
        // Level 1 allows 65 s. About 1.2 s of frames leaves 63 and a fraction, shown as minutes
        // and whole seconds, 1:3, so GiveTime before zero added nothing.
        Assert.Equal("1:3", Shows("TimerText"));
        Run("wait 64");
        Assert.True(On("FailPanel") && !On("Btn7") && Time.timeScale == 0);
        Assert.Equal(0, Game.leveltime[1]);
        Assert.Equal("0:0", Shows("TimerText"));
        Run("click GameController GiveTime");
        // At zero GiveTime restarts time, and the display reads 0:29 after the click's own frame.
        Assert.True(On("Btn7") && Time.timeScale == 1 && Shows("TimerText") == "0:29");
        Run("wait 30");
        GameController.mytime = true;
        Run("wait 0.1");
        Assert.Equal(30, Game.leveltime[1]);
        // A second run-out: time stops again, and one levelfailed request has been logged over the
        // whole test.
        Run("wait 31");
        Assert.True(Game.leveltime[1] == 0 && Time.timeScale == 0 && Asked("levelfailed") == 1);
    }

    [Fact]
    public void SpeedSetsBlurAndFovAndReadyTextFollowsTheAd()
    {
        ToLevel();
        Run("speed 100", "ad 1");
        // Both camera values are expected within the speed command's own frame: blur 0.25 and FOV
        // 70 at speed 100.
        Assert.True(O("Camera").GetComponent<MotionBlur>().blurAmount == 0.25f && O("Camera").GetComponent<RCCCarCamera>().minimumFOV == 70);
        Assert.True(On("ReadyText"));
        Run("ad 0");
        Assert.False(On("ReadyText"));
    }

    [Fact]
    public void ConZeroAndOneSetSteeringAndOtherValuesLeaveIt()
    {
        ToLevel();
        foreach (var (con, wheel) in new[] { (0, true), (2, true), (1, false), (2, false) })
        {
            Run($"pref con {con}");
            Assert.Equal(wheel, Car.GetComponent<RCCCarControllerV2>().steeringWheelControl);
        }
    }

    /// <summary>
    /// Level 0 allows 60 s, so waiting 0, 35 or 45 s leaves about 60, 25 or 15 s, which must earn
    /// 3, 2 or 1 stars.
    /// </summary>
    [Theory]
    [InlineData(0, 3)]
    [InlineData(35, 2)]
    [InlineData(45, 1)]
    public void FinishUnlocksTheNextLevelWithStarsByTimeLeft(int wait, int stars)
    {
        ToLevel();
        Run($"wait {wait}", "speed 80", "enter Finish0");
        // On the enter frame the finish hides but the complete panel waits; one second later it
        // shows.
        Assert.True(!On("Finish0") && On("Particle0") && !On("CompletePanel"));
        Run("wait 1");
        Assert.True(On("CompletePanel") && On("Name0") && !On("Btn0") && Game.completeaudio.isPlaying);
        Assert.True(Enumerable.Range(0, 3).All(i => On("Star" + i) == i < stars));
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
        Assert.Equal("MaxSpeed : 80", Shows("MaxText"));
        Assert.Equal("Time : " + Game.leveltime[0], Shows("TimeText"));
        Assert.Equal(1, Asked("levelcomp"));
    }

    [Fact]
    public void FailShowsFailPanelOnceAndStopsTheCamera()
    {
        ToLevel();
        Run("enter Fail0", "enter Fail0");
        Assert.True(On("FailPanel") && !On("Btn0") && !On("Btn7") && !O("Fail0").GetComponent<MeshRenderer>().enabled);
        Assert.Null(O("Camera").GetComponent<RCCCarCamera>().playerCar);
        Assert.Equal(1, Asked("levelfailed"));
    }

    [Fact]
    public void FailIsIgnoredAfterCompletionAndDropsACompletionUnderWay()
    {
        ToLevel();
        Run("enter Finish0", "wait 1", "enter Fail0");
        Assert.False(On("FailPanel"));
        Play.Begin();
        ToLevel();
        // A fail inside the second before the complete panel appears wins: no complete panel, and
        // Level1 stays locked.
        Run("enter Finish0", "enter Fail0", "wait 1");
        Assert.True(On("FailPanel") && !On("CompletePanel") && PlayerPrefs.GetInt("Level1") == 0);
    }

    [Fact]
    public void ConbtnLeadsToTheContinueWorkInsteadOfFailPanel()
    {
        ToLevel();
        GameController.conbtn = true;
        Run("enter Fail0");
        Assert.True(!On("FailPanel") && !On("Btn0"));
        Run("click GameController CloseContinuePanel");
        Assert.True(On("FailPanel") && !On("Btn0"));
        Run("click GameController CloseTimePanel");
        Assert.True(On("Btn0"));
    }

    [Fact]
    public void PauseAndResumeAndNoFailWhilePaused()
    {
        ToLevel();
        Run("click GameController Pause");
        // Pause slows time to 0.0001 rather than 0, and a fail while paused is ignored.
        Assert.True(On("PausePanel") && !On("Btn3") && Time.timeScale == 0.0001f);
        Run("enter Fail0");
        Assert.False(On("FailPanel"));
        Run("click GameController Resume");
        Assert.True(!On("PausePanel") && On("Btn3") && Time.timeScale == 1);
        Run("enter Fail0");
        Assert.True(On("FailPanel"));
    }

    [Fact]
    public void ReplayAndRetryReloadAndNextGoesToTheNextLevel()
    {
        ToLevel();
        Run("enter Fail0", "click GameController Replay");
        Assert.True(!On("FailPanel") && Asked("levelfailed") == 2);
        Run("enter Fail0", "click GameController Retry");
        Assert.True(!On("FailPanel") && Asked("levelfailed") == 3);
        Run("click GameController Next");
        Assert.True(Engine.scene == "LevelSelection" && PlayerPrefs.GetInt("Level") == 1);
    }

    [Fact]
    public void RateNowOpensTheStoreAndBothShowTheCompletePanel()
    {
        ToLevel();
        Run("click GameController RateNow");
        // OpenURL writes "open" and the address to standard error, which the log captures.
        Assert.True(On("CompletePanel") && log.ToString().Contains("open https://"));
        O("CompletePanel").SetActive(false);
        Run("click GameController RateLater");
        Assert.True(On("CompletePanel"));
    }

    [Fact]
    public void GuideMarkerMovesOnWithinFiveUnitsAndContinueReturnsToTheLastOneReached()
    {
        ToLevel(1);
        // Level 1's points are at z 1050, 1100 and 1150. At 1044 the car is 6 from Point1_0,
        // beyond 5, so the marker stays there; at 1046 it is 4 away, so the marker moves on.
        Run("move car 0 0 1044", "wait 0.1");
        Assert.Equal(O("Point1_0").transform.position, O("Picker").transform.position);
        Run("move car 0 0 1046", "move car 7 0 1070");
        Assert.Equal(O("Point1_1").transform.position, O("Picker").transform.position);
        Car.GetComponent<Rigidbody>().velocity = new Vector3(1, 2, 3);
        // Continue must put the car back on the last point reached, Point1_0, with its velocity
        // zeroed.
        Run("click WayPoints Continue");
        Assert.True(Car.transform.position.Equals(O("Point1_0").transform.position) && Car.GetComponent<Rigidbody>().velocity.Equals(default(Vector3)));
        // Reaching 1100 and 1150 passes every point, after which the marker hides.
        Run("move car 0 0 1100", "move car 0 0 1150", "wait 0.1");
        Assert.False(On("Picker"));
    }

    [Fact]
    public void WreckSlowsTimeWhileTouched()
    {
        ToLevel();
        Run("hit Wreck");
        Assert.Equal(0.7f, Time.timeScale);
        Run("leave Wreck");
        Assert.Equal(1, Time.timeScale);
    }
}
