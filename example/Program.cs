// The start: loads "intro", reads commands from standard input, one a line, and prints the screen
// as text after each. Commands: N (frames, no key held), KEY... [N] (keys held for N frames:
// left right up down space ctrl esc), click NAME (the active button of that name).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly string[] keys = { "left", "right", "up", "down", "space", "ctrl", "esc" };
    static readonly string[] screens = { "Title", "Credits", "GameOver", "Pause", "End" };

    public static int Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Host.Load("intro");
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
            if (Host.quit)
            {
                Console.WriteLine("quit");
                return 0;
            }
            Console.Write(Screen());
        }
        return 0;
    }

    public static void Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (words[0] == "click" && words.Length == 2)
        {
            Host.Frame(new string[0], () => Click(words[1]));
            return;
        }
        var held = words.ToList();
        if (!int.TryParse(held[^1], out int frames)) frames = 1;
        else held.RemoveAt(held.Count - 1);
        if (held.Any(k => !keys.Contains(k)))
        {
            Console.WriteLine("unknown command: " + command);
            return;
        }
        for (int i = 0; i < frames && !Host.quit; i++)
            Host.Frame(held);
        Host.LetGo();
    }

    static void Click(string name)
    {
        var button = Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<Button>());
        if (button) button.GetComponent<Button>().onClick.Invoke();
        else Console.WriteLine("no button " + name);
    }

    static string OnOff(bool b) => b ? "on" : "off";

    public static GameObject Child(GameObject o, string name)
    {
        for (int i = 0; i < o.transform.childCount; i++)
            if (o.transform.GetChild(i).name == name) return o.transform.GetChild(i).gameObject;
        return null;
    }

    public static string Screen()
    {
        var s = new StringBuilder();
        s.AppendLine($"== {Host.scene}  time {Time.time:0.00}  timeScale {Time.timeScale}");
        s.AppendLine("screens: " + string.Join(" ", screens.Where(n => GameObject.Find(n) && !GameObject.Find(n).GetComponent<Button>())));
        s.AppendLine("buttons: " + string.Join(" ", Host.objects.Where(o => o.activeInHierarchy && o.GetComponent<Button>()).Select(o => o.name)));
        var master = GameObject.Find("Master");
        if (!master) return s.ToString();
        var data = master.GetComponent<Gamedata>();
        var player = GameObject.Find("Player");
        s.AppendLine($"player {player.transform.position}  alpha {player.GetComponent<SpriteRenderer>().color.a:0.00}  ring {player.transform.GetChild(0).localScale.x:0.0}");
        s.AppendLine($"game over {OnOff(data.GameOver)}  pause {OnOff(data.pause)}");
        foreach (var f in data.friends)
        {
            var ai = f.GetComponent<AIFriend>();
            s.AppendLine($"{f.name} {f.transform.position}  recruited {OnOff(data.friendsStates[ai.Findex] == 1)}  affinity {data.friendAffinity[ai.Findex]:0.0}  " +
                $"marker {OnOff(f.transform.GetChild(0).gameObject.activeSelf)}  beam {OnOff(Child(f, "Beam").activeSelf)}  " +
                $"ready {OnOff(Child(f, "Ready").GetComponent<ParticleSystem>().emission.enabled)}  attacking {OnOff(ai.attacking)}  dead {OnOff(ai.death)}");
        }
        foreach (var e in data.enemies)
        {
            var em = e.GetComponent<Ennemy_Movement>();
            s.AppendLine($"{e.name} {e.transform.position}  attacking {OnOff(em.attacking)}  dead {OnOff(em.death)}  alpha {e.GetComponent<SpriteRenderer>().color.a:0.00}");
        }
        var boss = GameObject.Find("Boss");
        s.AppendLine($"boss {boss.transform.position}  enabled {OnOff(boss.GetComponent<Boss>().enabled)}");
        return s.ToString();
    }
}
