// The host: does what the Unity player does for this game, and no more. It boots the first scene, runs frames
// and reads typed commands from standard input, one a line:
//   press <control> [seconds]   press and release (a key "space", "e", "escape"; "mouse/leftButton"; "gamepad/buttonSouth")
//   down <control> / up <control>  hold or release a control
//   pointer <x> <y>             move the pointer, in screen pixels (1920x1080)
//   click <object name>         click a UI object by name
//   wait <seconds>              run the game for that long
//   screen                      print the active texts and the objects that show them, sliders and toggles
//   quit
// Scenes come from Scenes/ beside the program, or from the folder given as the first argument.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

namespace Example
{
    public static class Program
    {
        private const float StartUpSeconds = 3f;

        public static int Main(string[] args)
        {
            if (args.Length > 0)
                Engine.ScenesFolder = Path.GetFullPath(args[0]);
            Engine.Reset();
            Engine.Boot("GameEntryPoint");
            Engine.Wait(StartUpSeconds);

            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
                try
                {
                    if (!Run(words[0], argument))
                        break;
                }
                catch (FormatException)
                {
                    Console.WriteLine($"> cannot read '{line}'");
                }
            }
            Application.Quit();
            return 0;
        }

        private static bool Run(string command, string argument)
        {
            string[] parts = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                case "press":
                    Engine.SetControl(Control(parts[0]), 1f);
                    Engine.Wait(parts.Length > 1 ? Number(parts[1]) : Engine.FrameStep);
                    Engine.SetControl(Control(parts[0]), 0f);
                    Engine.Step();
                    break;
                case "down":
                    Engine.SetControl(Control(argument), 1f);
                    Engine.Step();
                    break;
                case "up":
                    Engine.SetControl(Control(argument), 0f);
                    Engine.Step();
                    break;
                case "pointer":
                    Engine.SetPointer(new Vector2(Number(parts[0]), Number(parts[1])));
                    Engine.Step();
                    break;
                case "click":
                    if (!Engine.Click(argument))
                        Console.WriteLine($"> no active object named '{argument}'");
                    Engine.Step();
                    break;
                case "wait":
                    Engine.Wait(Number(argument));
                    break;
                case "screen":
                    Console.Write(Engine.Screen());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine($"> unknown command '{command}'");
                    break;
            }
            return true;
        }

        private static string Control(string name)
        {
            if (name.StartsWith("mouse/", StringComparison.OrdinalIgnoreCase))
                return "<Mouse>/" + name.Substring(6);
            if (name.StartsWith("gamepad/", StringComparison.OrdinalIgnoreCase))
                return "<Gamepad>/" + name.Substring(8);
            return "<Keyboard>/" + name;
        }

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    }
}
