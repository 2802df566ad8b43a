using System;

namespace Host
{
    /// <summary>
    /// Starts the game at scene 0 and plays it from typed commands, one a line (see README).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Start();
            Console.WriteLine("Ready. Commands: tap NAME, drag NAME NAME, hold NAME SECONDS, key NAME, wait SECONDS, signin NAME, link URL, away SECONDS, screen, quit");
            string line;
            // Reads until end of input; then the game is shut down through Game.Quit.
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped, so command scripts can hold
                // comments.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line == "quit")
                {
                    break;
                }
                // A failing command prints its message and the loop goes on with the next line.
                try
                {
                    string output = Game.Run(line);
                    if (!string.IsNullOrEmpty(output))
                    {
                        Console.WriteLine(output);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                // When the game itself asks to quit, Main returns at once without calling
                // Game.Quit.
                if (UnityEngine.Engine.QuitRequested)
                {
                    return 0;
                }
            }
            Game.Quit();
            return 0;
        }
    }
}
