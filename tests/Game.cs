using System.IO;
using Play;
using UnityEngine;

namespace Tests
{
    // Plays the game as the host does (example/Play): a new player goes through the start (example/Play/start.txt)
    // to the house, then a test gives the player's commands and reads the screen.
    public static class Game
    {
        public static void ToHouse()
        {
            // beside the tests' build (a folder of /tmp would be shared with the other worktrees' test runs)
            PlayerLoop.DataPath = Path.Combine(System.AppContext.BaseDirectory, "test_player");
            if (Directory.Exists(PlayerLoop.DataPath)) Directory.Delete(PlayerLoop.DataPath, true);
            // the game's downloader makes its folder once a run (LoaderWWWToFile): a second new player needs it again
            Directory.CreateDirectory(Path.Combine(PlayerLoop.DataPath, "Downloads"));
            PlayerPrefs.Reload();
            Scenes.Register();
            Application.LoadLevel("Welcome");
            Program.Run(1f);
            foreach (string line in File.ReadAllLines("start.txt"))
                if (line.Trim().Length > 0 && !line.StartsWith("#")) Program.Command(line.Trim());
        }

        // Runs the commands, then reads the screen.
        public static string Run(params string[] commands)
        {
            foreach (string command in commands) Program.Command(command);
            return Program.Show();
        }
    }
}
