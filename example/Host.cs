// The host (not engine code): loads the scenes, ticks frames of 1/60 s and carries out typed commands, printing what the
// screen would show.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// 1/60 s is about 0.0167 s; every tick the host drives uses this fixed step.
    /// </summary>
    public const float Frame = 1 / 60f;
    public bool Quit { get; private set; }

    public Host()
    {
        // Scene builders must be registered before the first LoadScene, so this comes before
        // loading the title.
        Scenes.Register();
        // Quit stops both the Wait loop and Program's read loop.
        Application.quitting += () => Quit = true;
        // The mouse starts at the centre of the screen.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        SceneManager.LoadScene("Title");
        // One tick runs so the title has been stepped once before Program prints its first Show.
        Engine.Tick(Frame);
    }

    public void Wait(float seconds)
    {
        // Seconds are rounded to whole frames: "wait 1" gives 60 ticks and "wait 0.5" gives 30.
        // Anything under half a frame (below about 0.0083 s) gives none. The loop ends early once
        // Quit is set.
        for (int i = 0, n = Mathf.RoundToInt(seconds / Frame); i < n && !Quit; i++) Engine.Tick(Frame);
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on any machine locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Carries out one command line and returns what it prints.</summary>
    public string Run(string line)
    {
        // Empty entries are dropped, so repeated spaces do not become empty arguments.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        // Only bad numbers, missing arguments and argument errors become a message; other
        // exceptions reach the caller. For example, "wait" alone throws IndexOutOfRangeException
        // and prints "wait: a value is missing".
        try { return Run(w); }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return $"{w[0]}: {(e is IndexOutOfRangeException ? "a value is missing" : e.Message)}\n";
        }
    }

    string Run(string[] w)
    {
        switch (w[0])
        {
            // After the load, two frames are ticked before the command returns.
            case "scene": SceneManager.LoadScene(w[1]); Engine.Tick(Frame); Engine.Tick(Frame); return "";
            case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); return "";
            case "wait": Wait(F(w[1])); return "";
            case "mouse": Input.mousePosition = new Vector3(F(w[1]), F(w[2])); return "";
            case "quit": Quit = true; return "";
            case "show": return Show();
            case "map": return Map();
            case "key":
                // "key shift+w" presses every listed key in the same frame. Names match KeyCode
                // ignoring case; an unknown name throws ArgumentException, which Run turns into a
                // message.
                Input.PressForOneFrame(w[1].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray());
                Engine.Tick(Frame);
                return "";
            case "press":
                // Actions exist only in SampleScene; Title and Credits empty the dictionary, so
                // this answers "no action" there.
                if (!Scenes.Actions.TryGetValue(w[1], out InputAction action)) return $"no action {w[1]} here\n";
                // Move takes an x and a y. A zero vector is fired as a null value with the flag
                // true; any other vector is fired as its value with the flag false. Every other
                // action fires 1f with the flag true.
                if (w[1] == "Move")
                {
                    var v = new Vector2(F(w[2]), F(w[3]));
                    action.Fire(v == Vector2.zero ? null : (object)v, v == Vector2.zero);
                }
                else action.Fire(1f, true);
                Engine.Tick(Frame);
                return "";
            case "click":
                // Only active, enabled and interactable buttons with exactly that object name
                // count. The optional N is 1-based, so "click Menu 2" picks the second match.
                // ElementAtOrDefault returns null for N = 0 or past the end, which gives the
                // no-button message.
                Button button = UnityEngine.Object.FindObjectsByType<Button>().Where(b => b.name == w[1] && b.isActiveAndEnabled && b.interactable)
                    .ElementAtOrDefault(w.Length > 2 ? int.Parse(w[2]) - 1 : 0);
                if (button == null) return $"no button {w[1]} on screen\n";
                button.onClick.Invoke();
                Engine.Tick(Frame);
                return "";
        }
        return $"unknown command {w[0]}\n";
    }

    public static string Show()
    {
        var s = new StringBuilder();
        s.AppendLine($"scene {SceneManager.GetActiveScene().name}");
        // Player lines appear only when an object named Player exists, so Title and Credits show
        // just the scene name and texts.
        GameObject playerObj = GameObject.Find("Player");
        if (playerObj != null)
        {
            Character c = playerObj.GetComponent<Character>();
            s.AppendLine($"floor {LevelGeneration.floor}  kills {LevelGeneration.playerKills}  enemies alive {Room.enemiesAlive}");
            s.AppendLine($"player {c.health:0.#}/{c.maxHealth:0.#}{(c.isAlive ? "" : " dead")} at {playerObj.transform.position}");
            s.AppendLine($"mask {Describe(Inventory.equippedMask)}  held {Describe(Inventory.heldMask)}");
            s.AppendLine("runes " + (Inventory.runes.Count == 0 ? "none" : string.Join(", ", Inventory.runes.Select(r => r.name))));
        }
        // Lists only active, enabled, non-empty and not fully transparent texts. Texts whose
        // colour is Color.clear or whose component is disabled stay hidden until changed. Windows
        // line breaks print as " / ".
        foreach (TMP_Text t in UnityEngine.Object.FindObjectsByType<TMP_Text>().Where(t => t.isActiveAndEnabled && t.text != "" && t.color.a > 0))
            s.AppendLine($"text {t.name}: {t.text.Replace("\r\n", " / ")}");
        return s.ToString();
    }

    /// <summary>
    /// Each rune slot prints its name, or "-" when the slot is null or its name is empty.
    /// </summary>
    static string Describe(StoredMaskData m) => m == null ? "none" :
        $"{m.maskName} {m.potency}% [{string.Join(", ", m.runes.Select(r => r == null || r.name == "" ? "-" : r.name))}]";

    /// <summary>The floor as text, north up: # floor, = hallway, D open door, X shut door, S staircase, C chest, P player.</summary>
    public static string Map()
    {
        // The tilemap is found by object name. With no laid cells there is nothing to draw.
        Tilemap map = GameObject.Find("Tilemap")?.GetComponent<Tilemap>();
        if (map == null || !map.cells.Any()) return "no floor here\n";
        var cells = map.cells.ToList();
        // The bounds of the laid cells set the grid. Rows run from the largest y down, which puts
        // north at the top.
        int x0 = cells.Min(c => c.x), x1 = cells.Max(c => c.x), y0 = cells.Min(c => c.y), y1 = cells.Max(c => c.y);
        Vector3 p = GameObject.Find("Player").transform.position;
        var s = new StringBuilder();
        for (int y = y1; y >= y0; y--)
        {
            for (int x = x0; x <= x1; x++)
            {
                var cell = new Vector3Int(x, y);
                GameObject made = map.GetInstantiatedObject(cell);
                Door door = made?.GetComponentInChildren<Door>();
                // Checks run in this order: no tile gives a blank; a staircase gives S; a door
                // gives X while its bars sit above local y -2, else D; a Hall tile gives "=";
                // anything else gives "#". Bars are built at -2.2, so a fresh door prints D.
                char ch = map.GetTile(cell) == null ? ' ' : made != null && made.GetComponent<EndFloorTrigger>() ? 'S' : door != null ? (door.bars.transform.localPosition.y > -2 ? 'X' : 'D') : map.GetTile(cell).name == "Hall" ? '=' : '#';
                // A chest cell is the room position plus its chestPos offset, and C overrides the
                // tile character.
                if (LevelGeneration.rooms.Any(r => r.chestPos.HasValue && r.position + r.chestPos.Value == cell)) ch = 'C';
                // The player's cell is world x and z divided by the 10-unit cell size, floored; P
                // overrides everything else. For the start at (15, -4, 15) this gives cell (1, 1).
                if (Mathf.Floor(p.x / 10) == x && Mathf.Floor(p.z / 10) == y) ch = 'P';
                s.Append(ch);
            }
            s.AppendLine();
        }
        return s.ToString();
    }
}
