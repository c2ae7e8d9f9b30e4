// The host's part that Unity plays: loads scene 0, runs frames, turns typed commands into the
// player's keys and button clicks, and prints what the screen and the speakers would show.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine(State());
        // Commands are read until the end of input. A blank line is skipped, and an unreadable one
        // prints the usage text without running any frame or printing the state.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line.Trim().Length == 0) continue;
            try { Run(line); }
            catch (FormatException) { Console.WriteLine($"can't read \"{line}\"; commands: hold KEYS SECONDS, press KEY, click NAME, volume V, wait SECONDS"); continue; }
            Console.WriteLine($"> {line}\n{State()}");
        }
    }

    /// <summary>Loads scene 0 and runs its first frame.</summary>
    public static void Start()
    {
        // BuildScene has to be set first, because LoadScene passes the index to Host.Load, which
        // calls BuildScene to make the objects.
        Host.BuildScene = Scene0.Build;
        SceneManager.LoadScene(0);
        Host.Frame();
    }

    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // hold takes three words, as in "hold WD 1.5", and every other command takes two, as in
        // "press P".
        if (words.Length != (words.FirstOrDefault() == "hold" ? 3 : 2)) throw new FormatException();
        var gm = Object.FindObjectOfType<GameManager>();
        switch (words[0])
        {
            // Each letter of the second word is a key held at the same time, so "WD" holds W and D
            // together.
            case "hold": Hold(Seconds(words[2]), words[1].Select(Key).ToArray()); break;
            // press holds one key for one frame, which is enough for GetKeyDown to see it. A
            // longer word falls through to the default case and is rejected.
            case "press" when words[1].Length == 1: Hold(Host.Step, Key(words[1][0])); break;
            case "wait": Hold(Seconds(words[1])); break;
            case "volume":
                gm.audioslider.value = float.Parse(words[1]);
                // One frame runs so the game's scripts can read the new slider value.
                Host.Frame();
                break;
            case "click":
                // Any other name throws the same FormatException as a malformed command.
                Action click = words[1] switch
                {
                    "Startgame" => gm.Startgame, "Instructions" => gm.Instructions, "Back" => gm.Back, "Restart" => gm.Restart,
                    _ => throw new FormatException()
                };
                click();
                Host.Frame();
                break;
            default: throw new FormatException();
        }
    }

    /// <summary>
    /// float.Parse throws FormatException on text that is not a number, and a negative time is
    /// rejected the same way.
    /// </summary>
    static float Seconds(string text) => float.Parse(text) is var s && s >= 0 ? s : throw new FormatException();

    /// <summary>
    /// Case does not matter, so 'w' gives KeyCode.W; any letter other than W, A, S, D or P is
    /// refused.
    /// </summary>
    static KeyCode Key(char letter) => "WASDP".Contains(char.ToUpper(letter)) ? Enum.Parse<KeyCode>(char.ToUpper(letter).ToString()) : throw new FormatException();

    static void Hold(float seconds, params KeyCode[] keys)
    {
        Host.Keys.UnionWith(keys);
        // Seconds become whole frames, for example 0.8 / 0.02 = 40. The keys are released
        // afterward, but since the last frame saw them held, a key held again by the very next
        // command is not counted as newly down.
        for (int frames = (int)MathF.Round(seconds / Host.Step); frames > 0; frames--) Host.Frame();
        Host.Keys.Clear();
    }

    public static string State()
    {
        var gm = Object.FindObjectOfType<GameManager>();
        var audio = Object.FindObjectOfType<AudioManager>();
        var player = gm.Player;
        var flags = new[] { "Startable", "Start", "Ins", "Defeat" }.Where(gm.anim.GetBool).ToList();
        if (gm.hp.GetBool("Warning")) flags.Add("Warning");
        // Turrets are numbered from 1, and a destroyed turret equals null, so it shows as gone.
        var turrets = Scene0.Turrets.Select((t, i) => $"turret {i + 1} " + (t == null ? "gone" : $"{t.health:F0}{(t.canvas.activeSelf ? " bar" : "")}{(t.shooting ? " shooting" : "")}"));
        audio.am.GetFloat("Volume", out float volume);
        var state = $"time {Time.time:F2}s  {gm.timetext.text}  {gm.killtext.text}  health {GameManager.health:F1}\n"
            + (player == null ? "player gone" : $"player {player.transform.position} facing {player.transform.eulerAngles.y:F0}  beam {(player.GetComponent<Charge>().lineRenderer.enabled ? "on" : "off")}  colour {player.GetComponent<Healthcolor>().mat.color}")
            + $"\n{string.Join("  ", turrets)}  enemies {Object.FindObjectsOfType<Enemycon>().Length}  bullets {Object.FindObjectsOfType<Bullet>().Length}\n"
            + $"sounds: {string.Join(" ", audio.sounds.Where(s => s.Source.isPlaying).Select(s => s.name))}\n"
            + $"ui: {string.Join(" ", flags)}  heal particle {(gm.healparticle.activeSelf ? "on" : "off")}  camera {gm.cameras.transform.position}  volume {volume:F2}";
        return gm.anim.GetBool("Defeat") ? state + $"\ndefeat: {gm.defmin.text} {gm.defsec.text}  best: {gm.highmin.text} {gm.highsec.text}" : state;
    }
}
