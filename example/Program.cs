// The start: runs the game as the engine would (the build list, scene 1, the frame loop) and plays
// it from typed commands, one a line, printing after each what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The console driver for the game. Its static fields remember what was last printed, so that
/// Report, called once after each command, prints only what changed since then.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed once at start and again after any unknown command.
    /// </summary>
    const string Help = "commands: wait <seconds>, press <object>, swipe left|right|up|down|tap, tilt <x> <y>, touch <object>, hit <object> [up|down|left|right], land, key up|down|left|right|space, quit";

    /// <summary>
    /// Starts at -1 so the first ShowScene prints the scene that LoadLevel(1) just made.
    /// </summary>
    static int sceneShown = -1;
    /// <summary>
    /// Count of Host.Errors entries already printed. Report prints from this index on and advances
    /// it, so each error appears once.
    /// </summary>
    static int errorsShown;
    /// <summary>
    /// Count of Host.MoviesPlayed entries already printed, kept the same way as errorsShown.
    /// </summary>
    static int moviesShown;
    /// <summary>
    /// The last player line printed, or null when there was no player. A line is printed only when
    /// it differs from this.
    /// </summary>
    static string playerShown;
    /// <summary>
    /// The heart count last seen. It is stored as 0 outside a level, so on entering a level its
    /// count is printed again.
    /// </summary>
    static int heartsShown;
    /// <summary>
    /// The text each mesh showed at the last report. Destroyed meshes are pruned at the start of
    /// every Report.
    /// </summary>
    static readonly Dictionary<tk2dTextMesh, string> textsShown = new Dictionary<tk2dTextMesh, string>();
    // The player stands on the level's ground.
    static bool onGround;

    /// <summary>
    /// Order matters: Reset comes before the prefs path and language are set, and Register before
    /// LoadLevel. The physics components can only be switched on after scene 1 has made the player.
    /// Wait(1f) then runs 50 frames of the boot.
    /// </summary>
    public static void Main()
    {
        Host.Reset();
        // Progress and options are kept in the working directory, so they survive a restart.
        Host.PrefsFile = Path.Combine(Directory.GetCurrentDirectory(), "prefs.txt");
        Host.SystemLanguage = SystemLanguage.English;
        Scenes.Register();
        Application.LoadLevel(1);
        // The example plays the levels' physics: the ground and the contacts of each frame.
        Scenes.Player().GetComponent<GroundPhysics>().enabled = true;
        Scenes.Player().GetComponent<LevelPhysics>().enabled = true;
        ShowScene();
        Wait(1f);
        Report();

        Console.WriteLine(Help);
        string line;
        // The loop ends at end of input or when Run returns false for quit.
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without a report.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            // When commands come from a file, each one is echoed so the output reads as a
            // transcript.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + string.Join(" ", words));
            }
            if (!Run(words))
            {
                break;
            }
            Report();
        }
    }

    /// <summary>
    /// Returns false only for quit. Every other command, valid or not, returns true so the loop
    /// goes on. The variable rest is the words after the command joined by single spaces; it is
    /// empty for a one-word command, which makes Find print "no object named in the scene".
    /// </summary>
    static bool Run(string[] words)
    {
        string rest = string.Join(" ", words, 1, words.Length - 1);
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                float seconds;
                // Rejects a missing or extra argument, a non-number or a negative value. The
                // invariant culture makes "0.5" parse whatever the machine's locale.
                if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                {
                    Console.WriteLine("usage: wait <seconds>");
                    break;
                }
                Wait(seconds);
                break;
            case "press":
                GameObject button = Find(rest);
                if (button == null)
                {
                    break;
                }
                tk2dButton tk2d = button.GetComponent<tk2dButton>();
                // A press needs a tk2dButton that is enabled. Otherwise nothing is sent and no
                // frame runs.
                if (tk2d == null || !tk2d.enabled)
                {
                    Console.WriteLine(rest + (tk2d == null ? " is not a button" : " is switched off"));
                    break;
                }
                Host.Press(button);
                Frame();
                break;
            case "swipe":
                Swipe(rest);
                break;
            case "tilt":
                float x, y;
                if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    Console.WriteLine("usage: tilt <x> <y>");
                    break;
                }
                Host.Tilt(new Vector3(x, y, 0));
                Frame();
                break;
            case "touch":
            {
                // Without a player, Find is skipped, so only "no player" is printed.
                GameObject player = PlayerObject();
                GameObject other = player == null ? null : Find(rest);
                if (other != null)
                {
                    Host.Trigger(player, other);
                    Frame();
                }
                break;
            }
            case "hit":
            {
                Vector3 normal = Vector3.zero;
                string side = words[words.Length - 1];
                // The last word counts as a side only when there are at least three words. With
                // "hit Crate left", rest becomes "Crate" and the normal is left; with "hit up",
                // "up" is taken as the object's name.
                if (words.Length > 2 && Side(side, out normal))
                {
                    rest = string.Join(" ", words, 1, words.Length - 2);
                }
                GameObject player = PlayerObject();
                GameObject other = player == null ? null : Find(rest);
                if (other != null)
                {
                    // A zero normal means no side was given, so one is derived from the two
                    // positions.
                    Host.ControllerHit(player, other, normal == Vector3.zero ? NormalBetween(player, other) : normal);
                    Frame();
                }
                break;
            }
            case "land":
            {
                GameObject player = PlayerObject();
                if (player != null)
                {
                    Scenes.Land(player);
                    Frame();
                }
                break;
            }
            case "key":
                Key(rest);
                break;
            default:
                Console.WriteLine("unknown command " + words[0] + "; " + Help);
                break;
        }
        return true;
    }

    static void Wait(float seconds)
    {
        // Each frame is taken as 0.02 s, so 1 s gives 50 frames, 0.01 s gives 1 and 0 gives none.
        // The 1e-4 keeps float error in the division from rounding 50.000x up to 51.
        int frames = (int)Math.Ceiling(seconds / 0.02f - 1e-4);
        for (int i = 0; i < frames; i++)
        {
            Frame();
        }
    }

    static void Frame()
    {
        // ShowScene runs before and after the frame, so a load within the frame is printed before
        // any landing. It also clears onGround for the new scene.
        ShowScene();
        Host.Frame();
        ShowScene();
        GameObject player = PlayerObject(false);
        // Reads the player's GroundPhysics.standing. The message is printed only on the change
        // from not standing to standing, not on every frame spent on the ground.
        bool standing = player != null && player.GetComponent<GroundPhysics>().standing;
        if (standing && !onGround)
        {
            Console.WriteLine("the player lands on the ground");
        }
        onGround = standing;
    }

    // A touch that begins in the middle of the screen, moves and ends 150 px that way (or where it
    // began, for a tap), one frame a phase.
    public static void Swipe(string direction)
    {
        Vector2 move;
        switch (direction)
        {
            case "right": move = new Vector2(150, 0); break;
            case "left": move = new Vector2(-150, 0); break;
            case "up": move = new Vector2(0, 150); break;
            case "down": move = new Vector2(0, -150); break;
            case "tap": move = Vector2.zero; break;
            default:
                Console.WriteLine("usage: swipe left|right|up|down|tap");
                return;
        }
        // Swiping right from the centre (w/2, h/2) gives Began there, Moved at +75 with a delta of
        // 75, and Ended at +150 with a delta of 75. A tap skips Moved and ends in place.
        Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Host.Touch(new Touch(0, start, TouchPhase.Began));
        Frame();
        if (move != Vector2.zero)
        {
            Touch moved = new Touch(0, start + move * 0.5f, TouchPhase.Moved);
            moved.deltaPosition = move * 0.5f;
            Host.Touch(moved);
            Frame();
        }
        Touch ended = new Touch(0, start + move, TouchPhase.Ended);
        ended.deltaPosition = move * 0.5f;
        Host.Touch(ended);
        Frame();
    }

    // A key pressed for one frame: the arrows and space that KeyboardController reads.
    static void Key(string name)
    {
        KeyCode key;
        switch (name)
        {
            case "up": key = KeyCode.UpArrow; break;
            case "down": key = KeyCode.DownArrow; break;
            case "left": key = KeyCode.LeftArrow; break;
            case "right": key = KeyCode.RightArrow; break;
            case "space": key = KeyCode.Space; break;
            default:
                Console.WriteLine("usage: key up|down|left|right|space");
                return;
        }
        Host.KeyDown(key);
        Frame();
    }

    static bool Side(string word, out Vector3 normal)
    {
        switch (word)
        {
            case "up": normal = Vector3.up; return true;
            case "down": normal = Vector3.down; return true;
            case "left": normal = Vector3.left; return true;
            case "right": normal = Vector3.right; return true;
        }
        // Any other word sets a zero normal and returns false, which the hit command treats as
        // part of the object's name.
        normal = Vector3.zero;
        return false;
    }

    // The hit surface's normal, pointing from the object to the player: up when he is above its
    // box, left or right when he is beside it.
    static Vector3 NormalBetween(GameObject player, GameObject other)
    {
        Vector3 p = player.transform.position;
        Vector3 o = other.transform.position;
        Vector3 half = Vector3.zero;
        BoxCollider box = other.GetComponent<BoxCollider>();
        if (box != null)
        {
            o += box.center;
            half = box.size * 0.5f;
        }
        // dx and dy are the gaps outside the box's half extents, and the larger gap picks the
        // axis; ties go vertical. With the player at (0,100) and a box at (0,0) sized (200,100):
        // dx = 0 - 100 = -100, dy = 100 - 50 = 50, so the result is up. Without a BoxCollider the
        // raw distances are compared.
        float dx = Mathf.Abs(p.x - o.x) - half.x;
        float dy = Mathf.Abs(p.y - o.y) - half.y;
        if (dy >= dx)
        {
            return p.y >= o.y ? Vector3.up : Vector3.down;
        }
        return p.x >= o.x ? Vector3.right : Vector3.left;
    }

    static GameObject Find(string name)
    {
        // An empty name is not looked up and prints "no object named in the scene".
        GameObject go = name.Length == 0 ? null : GameObject.Find(name);
        if (go == null)
        {
            Console.WriteLine("no object " + (name.Length == 0 ? "named" : name) + " in the scene");
        }
        return go;
    }

    /// <summary>
    /// Prefers PlayerController.instance, then the "Player" tag. Frame and Report pass complain
    /// false so their checks stay silent.
    /// </summary>
    static GameObject PlayerObject(bool complain = true)
    {
        if (PlayerController.instance)
        {
            return PlayerController.instance.gameObject;
        }
        GameObject tagged = GameObject.FindGameObjectWithTag("Player");
        if (tagged == null && complain)
        {
            Console.WriteLine("no player");
        }
        return tagged;
    }

    static void ShowScene()
    {
        // Prints a scene line only when the loaded index changes.
        if (Application.loadedLevel == sceneShown)
        {
            return;
        }
        sceneShown = Application.loadedLevel;
        Console.WriteLine("scene " + sceneShown + ": " + Application.loadedLevelName);
        onGround = false;
    }

    // What changed since the last report: errors from the game, movies, texts shown, the player.
    static void Report()
    {
        for (; errorsShown < Host.Errors.Count; errorsShown++)
        {
            Exception e = Host.Errors[errorsShown];
            Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message + Where(e));
        }
        for (; moviesShown < Host.MoviesPlayed.Count; moviesShown++)
        {
            Console.WriteLine("movie: " + Host.MoviesPlayed[moviesShown]);
        }

        List<tk2dTextMesh> gone = new List<tk2dTextMesh>();
        foreach (tk2dTextMesh text in textsShown.Keys)
        {
            // A destroyed mesh compares equal to null through Unity's overloaded ==. The keys are
            // collected first and removed afterwards, because changing the dictionary while
            // enumerating it throws.
            if (text == null)
            {
                gone.Add(text);
            }
        }
        foreach (tk2dTextMesh text in gone)
        {
            textsShown.Remove(text);
        }
        foreach (tk2dTextMesh text in Object.FindObjectsOfType<tk2dTextMesh>())
        {
            string shown;
            // New or changed texts are recorded. Only non-empty ones are printed, so a text
            // cleared to empty is stored without a line.
            if (textsShown.TryGetValue(text, out shown) && shown == text.text)
            {
                continue;
            }
            textsShown[text] = text.text;
            if (!string.IsNullOrEmpty(text.text))
            {
                Console.WriteLine("  " + text.name + ": \"" + text.text + "\"");
            }
        }

        GameObject player = PlayerObject(false);
        // The state is null without a player, "player off" when inactive, or else the rounded
        // position plus the behaviours that are on. Any change in either prints a new line.
        string state = player == null ? null : !player.activeInHierarchy ? "player off" : "player at (" + Mathf.RoundToInt(player.transform.position.x) + ", " + Mathf.RoundToInt(player.transform.position.y) + "), " + Behaviours(player);
        if (state != null && state != playerShown)
        {
            Console.WriteLine(state);
        }
        playerShown = state;

        // The hearts that the HUD shows in a level.
        int hearts = 0;
        // Hearts are counted only in a level build index while the HUD exists. Elsewhere 0 is
        // stored without printing.
        if (HUD.instance && Scenes.IsLevel(Application.loadedLevel))
        {
            foreach (Transform heart in HUD.instance.heart)
            {
                // A heart counts while its renderer is enabled.
                hearts += heart.renderer.enabled ? 1 : 0;
            }
            if (hearts != heartsShown)
            {
                Console.WriteLine("hearts: " + hearts);
            }
        }
        heartsShown = hearts;
    }

    // The Movement behaviours that are on.
    static string Behaviours(GameObject player)
    {
        List<string> on = new List<string>();
        foreach (MonoBehaviour behaviour in player.GetComponents<MonoBehaviour>())
        {
            Type type = behaviour.GetType();
            // Only components whose direct base type is a constructed IMovementBehavior<> are
            // listed. Classes further down the hierarchy are not matched.
            if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(IMovementBehavior<>) && behaviour.enabled)
            {
                on.Add(type.Name);
            }
        }
        return on.Count == 0 ? "no behaviour on" : string.Join(" + ", on);
    }

    static string Where(Exception e)
    {
        string trace = e.StackTrace;
        if (trace == null)
        {
            return "";
        }
        // The first line of the stack trace, in parentheses, shows where the error was thrown.
        // With no trace, nothing is added.
        string first = trace.Split('\n')[0].Trim();
        return " (" + first + ")";
    }
}
