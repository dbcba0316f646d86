// The start: builds the scene, runs the player loop and takes a player's typed commands, one a line.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Start, the player loop and the simulated input are only reached through Scene and Engine, so
/// every command becomes clicks, taps or frames run on the scene.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Data folder: " + Application.persistentDataPath + " (set " + Application.DataFolderSetting + " to move it)");
        Console.WriteLine("Commands: press NAME, tap NAME, wait SECONDS, look, pause, resume, quit");
        Scene scene = Scene.Load();
        // One frame runs before the first command, so every script's Start has already run when
        // the player acts.
        Engine.Frame();
        string line;
        // ReadLine gives null when input runs out, for example at the end of a piped file; the
        // loop then ends and the scene is quit as if quit had been typed.
        while ((line = Console.ReadLine()) != null)
        {
            // Splits into at most two parts: "wait 1.5" gives the word "wait" and the argument
            // "1.5", and everything after the first space stays in the argument.
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "press": scene.Press(argument); break;
                    case "tap": scene.Tap(argument); break;
                    // The invariant culture makes "0.5" parse the same on every machine; a bad
                    // number throws FormatException, which is reported below.
                    case "wait": scene.Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
                    case "look": Console.Write(scene.Look()); break;
                    case "pause": scene.Pause(true); break;
                    case "resume": scene.Pause(false); break;
                    case "quit": scene.Quit(); return;
                    case "": break;
                    default: Console.WriteLine("Unknown command: " + line); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                // Only bad names and bad numbers are reported, and the loop goes on; any other
                // exception ends the program.
                Console.WriteLine(e.Message);
            }
        }
        scene.Quit();
    }
}
