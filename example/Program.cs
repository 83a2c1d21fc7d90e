// The start: a console program that does the host's part and no more. It starts the engine stand-in on
// the first scene ("Title") and runs its frame loop; each line of standard input stands in for the player:
//   call Type.Method [args]   call the handler that a button would call, on the first active component
//   key Escape                press a key for one frame
//   wait 2                    let seconds pass (frames of 1/30 s)
//   screen                    print the texts of the active UI
//   restart                   start the game again on the same save, as after closing it; the server
//                             stand-in keeps its data
//   quit                      stop (also at the end of the input)
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    static int Main()
    {
        GameServer.Server.Start();
        EngineHost.Start("Title", typeof(Singleton<>).Assembly);
        EngineHost.Frame();
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (words[0])
                {
                    case "call":
                        object result = EngineHost.Call(words[1], words.Skip(2).ToArray());
                        if (result != null)
                            Console.WriteLine("  = " + result);
                        EngineHost.Frame();
                        break;
                    case "key":
                        EngineHost.PressKey(words[1]);
                        EngineHost.Frame();
                        break;
                    case "wait":
                        EngineHost.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "screen":
                        Console.WriteLine("  [" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "]");
                        foreach (string text in EngineHost.Screen())
                            Console.WriteLine("  " + text);
                        break;
                    case "restart":
                        PlayerPrefs.Save();
                        // A new process starts with the game's saved lists empty until it loads them.
                        DataBank.stageDatas.Clear();
                        DataBank.heroDatas.Clear();
                        EngineHost.Start("Title", typeof(Singleton<>).Assembly);
                        EngineHost.Frame();
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine("  unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("  [error] " + (e.InnerException ?? e).Message);
            }
        }
        EngineHost.Quit();
        return 0;
    }
}
