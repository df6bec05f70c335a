// The host: it plays the engine's part so the game runs here. It builds the scenes, runs frames at
// about 30 a second, takes the player's typed commands and prints what the screen shows.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "commands: click NAME | key W|S|Escape down|up | steer DEGREES | wait SECONDS | move NAME X Y Z | tilt NAME DEGREES | show | quit";

    public static void Main()
    {
        // Engine state is reset and its output sent to the console before anything else touches
        // it, so every scene and command below starts from a clean engine.
        Engine.Reset();
        Engine.Out = Console.Out;
        Time.captureFramerate = 0;
        // Saved values are opened from a file beside the program before any scene runs, so the
        // menu already reads them when it first loads.
        PlayerPrefs.Open(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        Console.WriteLine(Usage);
        // Scene names must be registered before LoadScene asks for one; "SelectLevel" runs the
        // Menu builder.
        Scenes.Register();
        Engine.LoadScene("SelectLevel");
        // Typed lines pass from a reader thread to the frame loop through this queue, so a
        // blocking ReadLine never stalls frames.
        BlockingCollection<string> lines = new BlockingCollection<string>();
        // A background thread does not keep the process alive once the frame loop has ended.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            // ReadLine gives null at the end of input; CompleteAdding then lets IsCompleted turn
            // true once the queue is also empty.
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        float waiting = 0;
        // One command at most is taken per call, and none while a wait is counting down. For
        // example, "wait 2" with a frameTime of 1/30 s holds the next line back for about 60
        // frames.
        Engine.BeforeUpdate = () =>
        {
            string line;
            if (waiting > 0)
                waiting -= Time.frameTime;
            else if (lines.TryTake(out line))
            {
                // Piped input is echoed so the printed output shows which command produced it.
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                waiting = Run(line);
            }
        };
        // The loop ends on quit, or once input has ended, every queued line is taken and no wait
        // is left.
        while (!Engine.Quit && !(lines.IsCompleted && waiting <= 0))
        {
            Engine.Step();
            // Each step is followed by a sleep of one frame's time; the step's own cost is not
            // subtracted.
            Thread.Sleep((int)(Time.frameTime * 1000));
        }
    }

    /// <summary>Runs one typed command; returns the seconds to let pass before the next.</summary>
    public static float Run(string line)
    {
        // Empty entries are dropped, so "click   Play" still splits into two words.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "click":
                    // Several buttons share names such as Restart and MainMenu, so only active
                    // ones count, and the first active one in Engine.Live order is clicked.
                    Button button = Engine.Live().Where(g => g.name == w[1] && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
                    if (button == null)
                        Console.WriteLine("no button " + w[1] + " on the screen");
                    else
                        button.onClick.Invoke();
                    return 0;
                case "key":
                    // The key name is matched ignoring case; any third word other than "down"
                    // counts as a release.
                    Engine.Key(Enum.Parse<KeyCode>(w[1], true), w[2] == "down");
                    return 0;
                case "steer":
                    // The angle is negated: "steer 30" sets the wheel's z angle to -30.
                    UnityEngine.Object.FindObjectOfType<SteeringWheel>().transform.localEulerAngles = new Vector3(0, 0, -Number(w[1]));
                    return 0;
                case "wait":
                    // Only wait returns a delay; every other command lets the next line run on the
                    // following call.
                    return Number(w[1]);
                case "move":
                    Named(w[1]).transform.position = new Vector3(Number(w[2]), Number(w[3]), Number(w[4]));
                    return 0;
                case "tilt":
                    Transform t = Named(w[1]).transform;
                    t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y, Number(w[2]));
                    return 0;
                case "show":
                    Show();
                    return 0;
                case "quit":
                    Engine.Quit = true;
                    return 0;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException)
        {
        }
        // Unknown commands, missing words, bad numbers, unknown key names and absent objects all
        // end here, printing the usage instead of stopping the program.
        Console.WriteLine(Usage);
        return 0;
    }

    // An object by its name, or by its tag, so the player's vehicle is "Player".
    static GameObject Named(string name)
    {
        // The name is tried first and the tag second, so a tag works wherever no object has that
        // name.
        return GameObject.Find(name) ?? GameObject.FindWithTag(name);
    }

    static float Number(string s)
    {
        // The invariant culture makes "1.5" parse the same under any system locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Show()
    {
        GameObject[] shown = Engine.Live().Where(g => g.activeInHierarchy).ToArray();
        Console.WriteLine("scene: " + Application.loadedLevelName + (RenderSettings.skybox ? ", sky: " + RenderSettings.skybox.name : ""));
        Console.WriteLine("panels: " + string.Join(", ", shown.Where(g => g.tag == "Screen").Select(g => g.name)));
        Console.WriteLine("buttons: " + string.Join(", ", shown.Where(g => g.GetComponent<Button>() != null).Select(g => g.name)));
        // Only enabled labels with text are printed; hidden messages such as the not-enough-coins
        // label are left out.
        foreach (Text text in shown.Select(g => g.GetComponent<Text>()).Where(x => x != null && x.enabled && x.text != ""))
            Console.WriteLine("  " + text.name + ": " + text.text);
        foreach (Slider slider in shown.Select(g => g.GetComponent<Slider>()).Where(x => x != null))
            Console.WriteLine("  " + slider.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (BusStop stop in shown.Select(g => g.GetComponent<BusStop>()).Where(x => x != null))
            Console.WriteLine("  " + stop.name + ": " + (stop.vailed ? "open" : "served"));
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
            Console.WriteLine("  " + player.name + " at " + player.transform.position + ", speed " + player.GetComponent<Rigidbody>().velocity.magnitude.ToString("0.0", CultureInfo.InvariantCulture)
                + ", riders " + player.GetComponentsInChildren<PeopleController>(true).Length);
    }
}
