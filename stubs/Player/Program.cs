// The player's start: `dotnet run --project Game.csproj [-- options]`, then one command a line
// on standard input (README lists them).
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3wave");
            bool editor = false;
            string data = "src";
            string prefs = Path.Combine(home, "prefs.json");
            string saves = Path.Combine(home, "saves");
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--editor": editor = true; break;
                    case "--data": data = args[++i]; break;
                    case "--prefs": prefs = args[++i]; break;
                    case "--saves": saves = args[++i]; break;
                    default:
                        Console.Error.WriteLine("usage: [--editor] [--data DIR] [--prefs FILE] [--saves DIR]");
                        return 2;
                }
            }

            bool quit = false;
            Application.quitting += () => quit = true;
            Host.Build(editor, Path.GetFullPath(data), prefs, saves);
            string line;
            while (!quit && (line = Console.In.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    Host.Execute(line, Console.Out);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(line + ": " + (e.InnerException ?? e).Message);
                }
            }
            return 0;
        }
    }
}
