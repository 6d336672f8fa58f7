// The example does the engine's part: Scenes builds the Menu and Game scenes from the project's own components,
// as the scene files would, and turns the player's commands on standard input into input and frames.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Set through Application.quitting, so a command that makes the game quit still prints its line
// before the loop stops.
bool quit = false;
Application.quitting += () => quit = true;
Scenes.Start();
Console.WriteLine(Scenes.Status());
for (string line; !quit && (line = Console.ReadLine()) != null;)
    Console.WriteLine(Scenes.Do(line) + (quit ? " | the application quits" : ""));

public static class Scenes
{
    /// <summary>
    /// Set by Press and used by Release; null when the press named nothing that takes a click.
    /// </summary>
    static GameObject held;

    /// <summary>
    /// Registration must precede LoadScene, since Engine.Load runs the builder at once; calling
    /// Start again, as each test does, reloads Menu from scratch.
    /// </summary>
    public static void Start()
    {
        Engine.scenes["Menu"] = BuildMenu;
        Engine.scenes["Game"] = BuildGame;
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// The parent is attached before localPosition is set, so x, y and z are offsets in the
    /// parent's space: the head added at 0, 0.5, 0 under the sledge sits half a unit up the sledge.
    /// </summary>
    static GameObject Add(string name, GameObject parent, float x, float y, float z, params Type[] types)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        foreach (var type in types) g.AddComponent(type);
        return g;
    }

    static T Get<T>(this GameObject g) => g.GetComponent<T>();
    /// <summary>
    /// Matches the exact name and takes the first in list order, inactive objects included; an
    /// unknown name gives null.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    // The press animation of a menu button, whose event at its end calls AnimationFinished.
    static GameObject MenuButton(string name, Type type)
    {
        // With no animation here, the click itself sends AnimationFinished to every component on
        // the object.
        var g = Add(name, null, 0, 0, 0, typeof(Button), type);
        g.Get<Button>().onClick.AddListener(() => g.SendMessage("AnimationFinished"));
        return g;
    }

    static void BuildMenu()
    {
        MenuButton("start", typeof(AnimatedStartButton)).Get<AnimatedStartButton>().sceneName = "Game";
        MenuButton("quit", typeof(AnimatedQuitButton));
        var plate = Add("plate", null, 0, 1, 2, typeof(Interactable), typeof(ToggleSplit));
        var split = plate.Get<ToggleSplit>();
        split.mainObject = plate;
        // Top-level pieces plate.1 to plate.3 at x 0.1, 0.2 and 0.3, hidden until the split shows
        // them.
        split.objectPieces = Enumerable.Range(1, 3).Select(i => Add("plate." + i, null, i * 0.1f, 1, 2)).ToList();
        split.objectPieces.ForEach(p => p.SetActive(false));
        plate.Get<Interactable>().onMouseDown = new UnityEvent();
        plate.Get<Interactable>().onMouseDown.AddListener(split.Run);
    }

    /// <summary>
    /// Status lists only groups with alpha above zero, and TakesClick refuses buttons under a group
    /// that is not interactable.
    /// </summary>
    static GameObject Screen(string name, bool shown)
    {
        var g = Add(name, null, 0, 0, 0, typeof(CanvasGroup));
        var group = g.Get<CanvasGroup>();
        group.alpha = shown ? 1 : 0;
        group.interactable = group.blocksRaycasts = shown;
        return g;
    }

    /// <summary>
    /// The ready button is a child, so it takes clicks only while this screen's group is
    /// interactable.
    /// </summary>
    static PreRoundScreen RoundScreen(string name, bool shown)
    {
        var screen = (PreRoundScreen)Screen(name, shown).AddComponent(typeof(PreRoundScreen));
        Add("ready", screen.gameObject, 0, 0, 0, typeof(Button)).Get<Button>().onClick.AddListener(screen.OnReady);
        return screen;
    }

    static void BuildGame()
    {
        var game = Add("Game", null, 0, 0, 0, typeof(Game)).Get<Game>();
        game.smashingMusic = new AudioClip("smashing music");
        game.repairingMusic = new AudioClip("repairing music");
        game.timerText = Add("timer", null, 0, 0, 0, typeof(TMP_Text)).Get<TMP_Text>();
        game.scoreText = Add("score", null, 0, 0, 0, typeof(ShowScore)).Get<TMP_Text>();
        game.scoreText.gameObject.SetActive(false);
        game.preBreakingScreen = RoundScreen("pre-smash", true);
        game.preRepairScreen = RoundScreen("pre-repair", false);
        game.finishedScreen = RoundScreen("finished", false);
        var finished = game.finishedScreen.gameObject;
        // These are children of the finished screen, so they take clicks only while its group is
        // interactable.
        Add("again", finished, 0, 0, 0, typeof(SceneLoaderButton)).Get<SceneLoaderButton>().sceneName = "Game";
        Add("menu", finished, 0, 0, 0, typeof(SceneLoaderButton)).Get<SceneLoaderButton>().sceneName = "Menu";
        Add("exit", finished, 0, 0, 0, typeof(ExitButton));
        var pause = (PauseMenu)Screen("pause", false).AddComponent(typeof(PauseMenu));
        pause.resumeButton = Add("resume", pause.gameObject, 0, 0, 0, typeof(Button)).Get<Button>();

        var player = Add("Player", null, 0, 0, 0, typeof(PlayerMovement), typeof(PlayerLook));
        player.tag = "Player";
        var camera = Add("camera", player, 0, 1, 0);
        player.Get<PlayerLook>().camera = camera.transform;
        // The sledge bobs between the rest points by rolling and swings to the aim point by pitching down.
        var sledge = Add("sledge", camera, 0.4f, -0.3f, 0.6f, typeof(Hammerhandler));
        var hammer = sledge.Get<Hammerhandler>();
        // All three marks share the sledge's offset and differ only in rotation: top at identity,
        // bottom rolled 20 degrees about z, aim pitched 80 degrees about x.
        hammer.restingPosTop = Add("rest top", camera, 0.4f, -0.3f, 0.6f).transform;
        hammer.restingPosBot = Add("rest bottom", camera, 0.4f, -0.3f, 0.6f).transform;
        hammer.restingPosBot.localRotation = Quaternion.Euler(0, 0, 20);
        hammer.aimPoint = Add("aim", camera, 0.4f, -0.3f, 0.6f).transform;
        hammer.aimPoint.localRotation = Quaternion.Euler(80, 0, 0);
        hammer.hammerSounds = new() { new AudioClip("hammer 1"), new AudioClip("hammer 2") };
        var head = Add("head", sledge, 0, 0.5f, 0, typeof(Hammer), typeof(VelocitySensor));
        head.Get<Hammer>().hammerhandler = hammer;
        head.Get<Hammer>().hammerVelocitySensor = head.Get<VelocitySensor>();
        game.sledge = sledge;
        game.ducttape = Add("duct tape", camera, 0, -0.3f, 0.7f);

        // The constructor adds every object to Engine.objects, hence the removal; Status reports
        // 'goal shown' only once an object named goal(Clone), as Instantiate names its copies,
        // exists.
        var goal = Add("goal", null, 0, 0, 0, typeof(Renderer));
        Engine.objects.Remove(goal); // a prefab, not in the scene
        Destructible("vase", 0, destructibleObject.ObjectType.Porcelain, game.ducttape, goal);
        Destructible("chair", 2.5f, destructibleObject.ObjectType.Wood, game.ducttape, goal);
    }

    static void Destructible(string name, float x, destructibleObject.ObjectType type, GameObject hand, GameObject goal)
    {
        var o = Add(name, null, x, 0, 3, typeof(AudioSource), typeof(destructibleObject));
        var d = o.Get<destructibleObject>();
        d.objectType = type;
        d.outlineObject = Add(name + " outline", o, 0, 0.5f, 0, typeof(Renderer));
        // Pieces sit at local x -0.3, 0 and 0.3 for i = 1, 2, 3; Status counts one as set when it
        // has a pickUp and no Rigidbody.
        d.destructibleComponents = Enumerable.Range(1, 3).Select(i => Add($"{name}.{i}", o, (i - 2) * 0.3f, 0.5f, 0, typeof(Renderer))).ToArray();
        d.handPosition = hand;
        d.goalCylinder = goal;
        d.porcelainSmashAudio = new() { new AudioClip("porcelain smash") };
        d.woodSmashAudio = new() { new AudioClip("wood smash") };
    }

    /// <summary>
    /// Sixty frames per second, rounded: wait 2.6 runs 156 frames, wait 0.3 runs 18, and zero or
    /// less runs none.
    /// </summary>
    static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame();
    }

    // A UI button takes a click where every CanvasGroup above it is interactable; a 3D thing where it has an enabled collider.
    static bool TakesClick(GameObject g)
    {
        if (!g.activeInHierarchy) return false;
        if (!g.Get<Button>()) return g.Get<Collider>()?.enabled == true;
        // A level without a CanvasGroup gives null, not false, so only an explicitly
        // non-interactable group blocks, as the hidden pre-repair screen does for its ready
        // button.
        for (var t = g.transform; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>()?.interactable == false) return false;
        return true;
    }

    static void Press(string name)
    {
        // Input.Lapse kept the released state of the last frame, so GetMouseButtonDown is true for
        // this one frame; a bare click still presses the mouse, with held left null.
        Input.mouse = true;
        held = Engine.objects.FirstOrDefault(o => o.name == name && TakesClick(o));
        if (held != null && !held.Get<Button>()) held.SendMessage("OnMouseDown");
        Engine.Frame();
    }

    static void Release()
    {
        // GetMouseButtonUp is true for this frame, and a held button's onClick runs before it.
        Input.mouse = false;
        if (held?.Get<Button>() is Button button) button.onClick.Invoke();
        held = null;
        Engine.Frame();
    }

    public static string Do(string line)
    {
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture, so 2.6 parses with a dot whatever the machine's locale.
        float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        switch (a.FirstOrDefault()) {
            case "wait": Frames(F(1)); break;
            case "click": Press(a.ElementAtOrDefault(1)); Release(); break;
            case "press": Press(a.ElementAtOrDefault(1)); break;
            case "release": Release(); break;
            // Escape is down for one frame, which GetKeyDown reports once, then up for another, so
            // the next esc is a fresh press.
            case "esc":
                Input.key = KeyCode.Escape;
                Engine.Frame();
                Input.key = null;
                Engine.Frame();
                break;
            case "walk":
                (Input.axes["Horizontal"], Input.axes["Vertical"]) = (F(1), F(2));
                Frames(F(3));
                Input.axes.Clear();
                break;
            case "look":
                (Input.axes["Mouse X"], Input.axes["Mouse Y"]) = (F(1), F(2));
                Engine.Frame();
                Input.axes.Clear();
                break;
            case "hit":
                // Delivers a physics contact by hand: the head gets OnTriggerEnter with the
                // outline's collider, skipped when that collider is missing or destroyed or the
                // head is hidden.
                var outline = Find(a[1]).Get<destructibleObject>().outlineObject.Get<Collider>();
                var head = Find("head");
                if (outline && head.activeInHierarchy) head.SendMessage("OnTriggerEnter", outline);
                Engine.Frame();
                break;
            // Unknown or empty commands run no frame.
            default: return "commands: wait S | click [NAME] | press [NAME] | release | esc | walk X Z S | look X Y | hit NAME";
        }
        return Status();
    }

    // One line of what the screen shows.
    public static string Status()
    {
        if (Engine.scene == "Menu")
            return "scene Menu | " + (Find("plate").activeSelf ? "plate whole" : $"plate split, {Engine.objects.Count(o => o.name.StartsWith("plate.") && o.activeSelf)} pieces");
        // Objects without a CanvasGroup get alpha 0 and drop out; a fading screen shows its alpha,
        // such as 'pause 0.50'.
        var screens = Engine.objects.Select(o => (o.name, o.Get<CanvasGroup>()?.alpha ?? 0)).Where(s => s.Item2 > 0)
            .Select(s => s.Item2 < 1 ? $"{s.name} {s.Item2:0.00}" : s.name);
        var score = Find("score");
        var sledge = Find("sledge");
        var things = Engine.objects.Select(o => o.Get<destructibleObject>()).Where(d => d).Select(d =>
            d.gameObject.name + (d.outlineObject.Get<Renderer>().enabled ? " whole" :
                $" broken, {d.destructibleComponents.Count(p => p.Get<pickUp>() && !p.Get<Rigidbody>())}/{d.destructibleComponents.Length} set"));
        var player = Find("Player").transform;
        // Yaw is atan2(x, z) and pitch is minus asin(y), so looking down is positive: forward 0,
        // 0, 1 gives 'looks 0 0', straight down gives 'looks 0 90'.
        var look = Find("camera").transform.forward;
        return $"scene Game | screens: {string.Join(", ", screens)} | timer '{Find("timer").Get<TMP_Text>().text}' | "
            + (score.activeSelf ? score.Get<TMP_Text>().text : "no score") + (Game.isPaused ? " | paused" : " | running")
            + $" | cursor {Cursor.lockState}{(Cursor.visible ? "" : " hidden")} | "
            + (sledge.activeSelf ? "sledge " + sledge.Get<Hammerhandler>().swingState : Find("duct tape").activeSelf ? "duct tape" : "no tool")
            + (Find("goal(Clone)") != null ? " | goal shown" : "") + " | " + string.Join(", ", things)
            + $" | player at {player.position.x:0.0} {player.position.z:0.0}, looks {Degrees(Math.Atan2(look.x, look.z))} {Degrees(-Math.Asin(look.y))}";
    }

    static double Degrees(double radians) => Math.Round(radians * 180 / Math.PI) + 0.0; // + 0.0: no "-0"
}
