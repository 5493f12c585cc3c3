using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scene of the mode named on the command line and plays the commands read
/// from standard input, one a line, printing what the player sees after each.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : "classic";
        if (Array.IndexOf(Scene.Modes, mode) < 0)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- classic|rush|pro|flip");
            return 2;
        }
        // The saved game, kept under the user's home as Unity keeps a game's saves.
        EngineHost.saveFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tower-stacking");
        Player player = new Player(mode);
        // The first line shows the start screen once the gem counter has counted the saved gems up.
        EngineHost.Run(2f);
        Console.WriteLine(player.Describe());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine(player.Run(line));
            }
        }
        return 0;
    }
}
