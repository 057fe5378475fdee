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
    static string ToLevel(int n = 0) => Run($"pref Level{n} 1", $"click LevelSelection OnLevelClick {n}", "wait 5");
    static GameObject O(string name) => Engine.objects.First(o => o.name == name);
    static bool On(string name) => O(name).activeSelf;
    static string Shows(string name) => O(name).GetComponent<UnityEngine.UI.Text>().text;
    static GameController Game => UnityEngine.Object.FindObjectOfType<GameController>();
    static GameObject Car => GameObject.FindGameObjectWithTag("Player");
    int Asked(string ad) => log.ToString().Split('\n').Count(l => l == "ad: " + ad);

    [Fact]
    public void PickingLevelZeroLoadsGameSceneWithTheCarAtItsStart()
    {
        Assert.Contains("scene: GameScene", ToLevel());
        Assert.Equal(O("Start0").transform.position, Car.transform.position);
    }
}
