using System;
using System.IO;

/// <summary>
/// The start: `dotnet run --project host`. Player prefs are kept beside the program, so settings
/// survive a restart.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "player.prefs");
        Console.Write(Session.Start(prefs));
        string line;
        while (!Session.Quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Session.Run(line));
        }
    }
}
