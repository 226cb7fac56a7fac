// The start: does Unity's part and no more. It creates what the first scene held (a GameObject with Game), runs
// frames until the game is idle, then reads commands from standard input, one a line:
//   <object name> <method> [string argument]   send that message to the named GameObject (a tap on a button);
//                                              "name#N" is the N-th active object of that name
//   key <KeyCode>                              press a key for one frame (Escape is Android's back button)
//   frames N                                   run N frames
//   quit                                       stop (so does the end of input)
using System;
using UnityEngine;

static class Program
{
    const int k_maxFramesToIdle = 3600;
    const int k_idleFrames = 30;

    static void Main()
    {
        new GameObject("Game").AddComponent<Game>();
        RunUntilIdle();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
                continue;
            if (parts[0] == "quit")
                break;
            if (parts[0] == "frames" && parts.Length > 1)
            {
                PlayerLoop.RunFrames(int.Parse(parts[1]));
                continue;
            }
            if (parts[0] == "key" && parts.Length > 1)
            {
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
            }
            else if (parts.Length >= 2)
            {
                GameObject target = Find(parts[0]);
                if (target == null)
                    Console.WriteLine("No object named " + parts[0]);
                else
                    UICamera.Tap(target, parts[1], parts.Length > 2 ? parts[2] : null);
            }
            else
            {
                Console.WriteLine("Unknown command: " + line);
                continue;
            }
            RunUntilIdle();
        }
        PlayerLoop.Quit();
    }

    /// <summary>
    /// The active object of that name or "parent/child" path; "name#N" is the N-th of them, in the order they were made.
    /// </summary>
    static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#');
        int n = 1;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
            name = name.Substring(0, hash);
        string[] path = name.Trim('/').Split('/');
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Transform at = t;
            int i = path.Length - 1;
            for (; i >= 0 && at != null && at.name == path[i]; i--)
                at = at.parent;
            if (i < 0 && --n == 0)
                return t.gameObject;
        }
        return null;
    }

    /// <summary>Runs frames until nothing has been waiting for half a second of game time (or a minute has passed).</summary>
    static void RunUntilIdle()
    {
        int idleFrames = 0;
        for (int frames = 0; idleFrames < k_idleFrames && frames < k_maxFramesToIdle; frames++)
        {
            PlayerLoop.RunFrame();
            idleFrames = PlayerLoop.IsIdle ? idleFrames + 1 : 0;
        }
    }
}
