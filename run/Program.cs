// The start: does Unity's part and no more. It creates what the first scene held (a GameObject with Game), runs
// frames until the game is idle, then reads commands from standard input, one a line:
//   <object name> <method> [string argument]   send that message to the named GameObject (a tap on a button);
//                                              "name#N" is the N-th active object of that name
//   key <KeyCode>                              press a key for one frame (Escape is Android's back button)
//   drag <object> <x> <y>                      drag the board object to cell x, y; "drag x0,y0 x y" starts at
//                                              cell x0, y0, on what stands there or on empty board; a drag that
//                                              does not move is a tap
//   look <object>                              print where the object is and the text of its labels shown
//   frames N                                   run N frames
//   quit                                       stop (so does the end of input)
using System;
using System.Reflection;
using UnityEngine;

static class Program
{
    const int k_maxFramesToIdle = 3600;
    const int k_idleFrames = 30;
    const int k_dragFrames = 10;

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
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts[0] == "drag" && words.Length == 4)
            {
                Drag(words[1], int.Parse(words[2]), int.Parse(words[3]));
            }
            else if (parts[0] == "look" && parts.Length > 1)
            {
                Look(parts[1]);
                continue;
            }
            else if (parts[0] == "key" && parts.Length > 1)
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
    /// As a finger does: pressed on the object (its collider's OnMouseDown), moved on the screen to the middle of
    /// cell x, y over some frames (OnMouseDrag each frame), then lifted (OnMouseUp, and OnMouseUpAsButton, since the
    /// object under the finger is the one pressed). A start at a cell "x0,y0" presses the board there, no object.
    /// </summary>
    static void Drag(string from, int x, int y)
    {
        Camera camera = CameraManager.Camera;
        string[] cell = from.Split(',');
        GameObject pressed = null;
        Vector3 start;
        if (cell.Length == 2 && int.TryParse(cell[0], out int startX) && int.TryParse(cell[1], out int startY))
        {
            start = camera.WorldToScreenPoint(CellCenter(startX, startY));
            pressed = ObjectAt(CellCenter(startX, startY));
        }
        else if ((pressed = Find(from)) != null)
            start = camera.WorldToScreenPoint(pressed.transform.position);
        else
        {
            Console.WriteLine("No object named " + from);
            return;
        }
        Vector3 end = camera.WorldToScreenPoint(CellCenter(x, y));

        Input.SetMouse(start, true);
        pressed?.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
        PlayerLoop.RunFrame();
        for (int i = 1; i <= k_dragFrames; i++)
        {
            Input.SetMouse(start + (end - start) * ((float)i / k_dragFrames), true);
            pressed?.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
            PlayerLoop.RunFrame();
        }
        Input.SetMouse(end, false);
        pressed?.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
        pressed?.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>What the screen shows of the object: where it is, and the text of each label shown in it.</summary>
    static void Look(string name)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            Console.WriteLine("No object named " + name);
            return;
        }
        Console.WriteLine(target.name + " at " + target.transform.position.x + "," + target.transform.position.y);
        foreach (UILabel label in target.GetComponentsInChildren<UILabel>())
        {
            if (label.text != string.Empty)
                Console.WriteLine(label.name + ": " + label.text);
        }
    }

    /// <summary>The object whose collider is on under the point: one that takes presses, its collider covering its cell.</summary>
    static GameObject ObjectAt(Vector3 point)
    {
        float half = Board.k_cellSize / 2f;
        foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            Vector3 at = mb.transform.position;
            if (Math.Abs(at.x - point.x) >= half || Math.Abs(at.y - point.y) >= half)
                continue;
            Collider2D collider = mb.GetComponentInChildren<Collider2D>();
            if (collider != null && !collider.enabled)
                continue;
            for (Type t = mb.GetType(); t != null; t = t.BaseType)
            {
                if (t.GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) != null)
                    return mb.gameObject;
            }
        }
        return null;
    }

    static Vector3 CellCenter(int x, int y)
    {
        return new Vector3((x + 0.5f) * Board.k_cellSize, (y + 0.5f) * Board.k_cellSize, 0f);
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
