// The start: does the engine's part. It makes the three scenes the way the editor would have laid
// them out, starts at LevelSelection, runs the frames and passes on the player's commands, one a
// line from standard input, then prints what each changed on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityStandardAssets.ImageEffects;

public static class Play
{
    /// <summary>
    /// The two hidden car objects, kept across scene loads; GameScene hands this same array to each
    /// new GameController as its Cars.
    /// </summary>
    static GameObject[] cars;

    public static void Main()
    {
        // Begin only queues LevelSelection, so this command's single frame loads it, runs its
        // Awake and Start, and prints the result.
        Begin();
        Console.Write(Do("wait 0.1"));
        for (string line; (line = Console.ReadLine()) != null;) Console.Write(Do(line));
    }

    /// <summary>A new engine at LevelSelection; the scene loads with the next frame.</summary>
    public static void Begin()
    {
        Engine.Reset();
        // The cars are prefabs: made before the first load, which takes them out of the scene.
        cars = new[] { Car("Car0"), Car("Car1") };
        // CarSelection loads as an empty scene. Application.loadedLevel and LoadLevel(int) go by a
        // scene's position among these keys, so this order fixes which index names which scene.
        Engine.scenes = new Dictionary<string, Action> { ["CarSelection"] = () => { }, ["LevelSelection"] = LevelSelectionScene, ["GameScene"] = GameScene };
        SceneManager.LoadScene("LevelSelection");
    }

    public static string Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line gives no words: no frame runs and nothing prints.
        if (w.Length == 0) return "";
        var before = Look();
        // Null until a script tags a car Player; a command that then uses car throws and is
        // reported as bad arguments.
        var car = GameObject.FindGameObjectWithTag("Player");
        // Every command but wait advances one 0.1 s frame after it acts.
        int frames = 1;
        try
        {
            // The word car names the Player-tagged object, any other word the first object of that
            // name; a missing one is null and fails below.
            var o = w.Length < 2 ? null : w[1] == "car" ? car : Engine.objects.FirstOrDefault(x => x.name == w[1]);
            switch (w[0])
            {
                // Seconds become 0.1 s frames, replacing the default of one: wait 4.8 runs 48
                // frames and wait 0 runs none.
                case "wait": frames = (int)Math.Round(float.Parse(w[1]) * 10); break;
                case "click":
                    // The first script on the object with a public method of that name; if none
                    // has one, First throws.
                    var script = o.components.OfType<MonoBehaviour>().First(c => c.GetType().GetMethod(w[2]) != null);
                    // Words after the method name become int arguments; Engine.Call drops them
                    // when the method takes none.
                    Engine.Call(script, w[2], w.Skip(3).Select(n => (object)int.Parse(n)).ToArray());
                    break;
                case "enter": Engine.Send(o, "OnTriggerEnter", car.GetComponent<Collider>()); break;
                case "hit": Engine.Send(o, "OnCollisionEnter", new Collision { gameObject = car }); break;
                case "leave": Engine.Send(o, "OnCollisionExit", new Collision { gameObject = car }); break;
                case "move": o.transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4])); break;
                case "speed": car.GetComponent<RCCCarControllerV2>().speed = float.Parse(w[1]); break;
                // Engine.Frame clears the key after that frame's Update calls, so it counts as
                // pressed for exactly one frame.
                case "key": Input.pressed = Enum.Parse<KeyCode>(w[1]); break;
                case "pref": PlayerPrefs.SetInt(w[1], int.Parse(w[2])); break;
                case "ad": Advertisement.loaded = w[1] == "1"; break;
                default: return "unknown command: " + w[0] + "\n";
            }
        }
        catch (Exception) { return "unknown object or bad arguments: " + line + "\n"; }
        // The command acts first and its frames follow, so a click's effects, and any scene it
        // queued, show in this same reply.
        for (int i = 0; i < frames; i++) Engine.Frame(0.1f);
        return Changes(before, Look());
    }

    /// <summary>
    /// Values are kept as text, so Changes compares strings; a move under 0.05 goes unseen because
    /// Vector3 prints one decimal. Objects sharing a name overwrite each other's keys.
    /// </summary>
    static Dictionary<string, string> Look()
    {
        var s = new Dictionary<string, string> { ["scene"] = Engine.scene, ["timeScale"] = Time.timeScale + "", ["volume"] = AudioListener.volume + "" };
        foreach (var o in Engine.objects)
        {
            s[o.name] = o.activeSelf ? "shown" : "hidden";
            s[o.name + " at"] = o.transform.position.ToString();
            if (o.GetComponent<Text>() is Text t) s[o.name + " text"] = t.text;
            if (o.GetComponent<MotionBlur>() is MotionBlur b) s["blur"] = b.blurAmount + "";
            if (o.GetComponent<RCCCarCamera>() is RCCCarCamera c) s["FOV"] = c.minimumFOV + "";
        }
        return s;
    }

    static string Changes(Dictionary<string, string> before, Dictionary<string, string> now)
    {
        string rest = "", shown = "", hidden = "";
        foreach (var (k, v) in now)
        {
            // Unchanged keys are skipped. A new key, as after a scene load, is skipped if it is a
            // position or an empty text, so a fresh scene lists its objects and texts but not
            // their places. Keys gone since before are not reported.
            if (before.TryGetValue(k, out var old) ? old == v : k.EndsWith(" at") || v == "") continue;
            if (v == "shown") shown += " " + k;
            else if (v == "hidden") hidden += " " + k;
            else rest += k + ": " + v + "\n";
        }
        // Other values come first, one a line, then one shown line and one hidden line, e.g.
        // "shown: LoadingPanel".
        return rest + (shown == "" ? "" : "shown:" + shown + "\n") + (hidden == "" ? "" : "hidden:" + hidden + "\n");
    }

    static GameObject Make(string name, bool shown = true, float z = 0)
    {
        var o = new GameObject(name);
        o.SetActive(shown);
        o.transform.position = new Vector3(0, 0, z);
        return o;
    }

    /// <summary>
    /// Names run from name0: Many("Lock", 12, true) gives Lock0 to Lock11.
    /// </summary>
    static GameObject[] Many(string name, int count, bool shown) => Enumerable.Range(0, count).Select(i => Make(name + i, shown)).ToArray();

    static Text Label(string name) => Make(name).AddComponent<Text>();

    static GameObject Car(string name)
    {
        // Hidden, so the engine gives it no Awake, Start, Update or messages while it stays
        // hidden.
        var car = Make(name, false);
        car.AddComponent<RCCCarControllerV2>().maxspeed = 200;
        car.AddComponent<Collider>();
        car.AddComponent<Rigidbody>();
        return car;
    }

    static void LevelSelectionScene()
    {
        var s = Make("LevelSelection").AddComponent<LevelSelection>();
        s.LockImages = Many("Lock", 12, true);
        s.LevelText = Many("LevelText", 12, true);
        s.LoadingPanel = Make("LoadingPanel", false);
        // Button i stands at z = 100 * i, so LevelBtn2 is at 200.
        for (int i = 0; i < 12; i++) Make("LevelBtn" + i, true, 100 * i).AddComponent<LevelBtnChangePosition>();
    }

    /// <summary>12 levels along z, 1000 apart: start, 3 waypoints 50 apart, finish at 200.</summary>
    static void GameScene()
    {
        var g = Make("GameController").AddComponent<GameController>();
        g.completeaudio = g.gameObject.AddComponent<AudioSource>();
        g.Cars = cars;
        g.MainCamera = Make("Camera");
        g.MainCamera.AddComponent<RCCCarCamera>();
        g.MainCamera.AddComponent<MotionBlur>();
        g.UiBtns = Many("Btn", 8, true);
        g.CompletePanel = Make("CompletePanel", false);
        g.FailPanel = Make("FailPanel", false);
        g.PausePanel = Make("PausePanel", false);
        g.readytext = Make("ReadyText", false);
        g.Star = Many("Star", 3, false);
        g.TimerText = Label("TimerText");
        g.maxitext = Label("MaxText");
        g.CompleteTimeText = Label("TimeText");
        g.LevelNameOnComplete = Many("Name", 12, false);
        g.finishlineparticle = Many("Particle", 12, true);
        g.FinishLine = new GameObject[12];
        g.MyLevels = new Level[12];
        g.leveltime = new float[12];
        var w = Make("WayPoints").AddComponent<WayPoints>();
        w.pickerobject = Make("Picker");
        w.mywaypoints = new AllPoints[12];
        for (int l = 0; l < 12; l++)
        {
            // Seconds per level: 60 for level 0, 65 for level 1, 115 for level 11.
            g.leveltime[l] = 60 + 5 * l;
            // Level 1's points sit at z 1050, 1100 and 1150.
            var points = Enumerable.Range(0, 3).Select(k => Make($"Point{l}_{k}", true, 1000 * l + 50 * (k + 1))).ToArray();
            w.mywaypoints[l] = new AllPoints { wayPoint = points };
            // The level's parent starts hidden; start sits at z = 1000 * l, and all the triggers
            // stay at z 0.
            g.MyLevels[l] = new Level { parent = Make("Level" + l, false), start = Make("Start" + l, true, 1000 * l), points = points, triggers = Many($"Trigger{l}_", 3, true) };
            g.FinishLine[l] = Make("Finish" + l, true, 1000 * l + 200);
            g.FinishLine[l].AddComponent<LevelComplete>();
            var fail = Make("Fail" + l);
            fail.AddComponent<MeshRenderer>();
            fail.AddComponent<LevelFail>();
        }
        Make("Wreck").AddComponent<WreckSlow>();
    }
}
