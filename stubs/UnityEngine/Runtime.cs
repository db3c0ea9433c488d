// A plain stand-in for the engine's API, written from what the scripts call: time, input, scene
// loading, quitting, coroutine waits and buttons.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled game time, in seconds.</summary>
        public static float time => (float)Host.now;

        /// <summary>Kept across scene loads.</summary>
        public static float timeScale = 1;
    }

    /// <summary>Keys: left right up down space ctrl esc. A key is down on the first frame it is held.</summary>
    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();

        static float Key(string key) => held.Contains(key) ? 1 : 0;
        static bool Down(string key) => held.Contains(key) && !before.Contains(key);

        public static float GetAxis(string axis) => axis switch
        {
            "Horizontal" => Key("right") - Key("left"),
            "Vertical" => Key("up") - Key("down"),
            "Jump" => Key("space"),
            "Fire1" => Key("ctrl"),
            _ => throw new ArgumentException("unknown axis " + axis)
        };

        public static float GetAxisRaw(string axis) => GetAxis(axis);

        public static bool GetButtonDown(string button) => button switch
        {
            "Jump" => Down("space"),
            "Cancel" => Down("esc"),
            _ => throw new ArgumentException("unknown button " + button)
        };

        public static bool anyKeyDown => held.Any(Down);
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the frame; an unknown name loads nothing.</summary>
        public static void LoadScene(string name)
        {
            if (Host.builders.ContainsKey(name))
                Host.pending = name;
            else
                Console.WriteLine($"error: scene '{name}' is not in the build");
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();

            public void AddListener(Action call) => calls.Add(call);

            public void Invoke()
            {
                foreach (var call in calls) call();
            }
        }
    }
}
