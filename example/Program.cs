/*
 * Runs the game from standard input, one command per line. It builds the scene once, then "mouse x
 * y" sets Input.mousePosition in screen pixels, "click start" and "click quit" press the menu
 * buttons, and "wait s" plays s seconds of frames and prints Scene.Describe.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then plays it from typed lines (see the README) until
/// Application.Quit or the end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene scene = Scene.Build();
        bool quit = false;
        // The handler only sets the flag the loop tests. An Application.Quit raised while a
        // command runs therefore stops the loop before the next line is read.
        Application.quitting += () => quit = true;
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // A blank line gives no words, so it matches no branch and prints nothing.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "mouse")
            {
                // InvariantCulture makes "1.5" parse with a dot on any machine locale. A malformed
                // number throws out of Main.
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f);
            }
            else if (line.Trim() == "click start")
            {
                scene.startScene.StartGame();
            }
            else if (line.Trim() == "click quit")
            {
                scene.endScene.QuitGame();
            }
            else if (words.Length == 2 && words[0] == "wait")
            {
                Scene.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                Console.WriteLine(scene.Describe());
            }
            else if (words.Length > 0)
            {
                Console.WriteLine("Unknown input: " + line);
            }
        }
    }
}
