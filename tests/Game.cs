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
            PlayerLoop.DataPath = Path.Combine(Path.GetTempPath(), "maison_test_player" + System.Environment.ProcessId);   // one a test run: runs may go on side by side
            // A new player: the data folder's files deleted (its folders stay, as the game made them once a run).
            if (Directory.Exists(PlayerLoop.DataPath)) foreach (string file in Directory.GetFiles(PlayerLoop.DataPath, "*", SearchOption.AllDirectories)) File.Delete(file);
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
