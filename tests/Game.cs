using System.IO;
using Play;
using UnityEngine;

namespace Tests
{
    // Plays the game as the host does (example/Play): a new player goes through the start (example/Play/start.txt)
    // to the house, then a test gives the player's commands and reads the screen.
    public static class Game
    {
        // A new player at the title, the player's data in that folder of the test run.
        public static void NewPlayer(string folder)
        {
            // Each player folder sits inside this run's own folder.
            PlayerLoop.DataPath = Path.Combine(Frames.TempFolder, folder);
            // the files go; the folders stay, as the game made them once (LoaderWWWToFile's Downloads)
            if (Directory.Exists(PlayerLoop.DataPath))
                foreach (string file in Directory.GetFiles(PlayerLoop.DataPath, "*", SearchOption.AllDirectories)) File.Delete(file);
            PlayerPrefs.Reload();
            Random.seed = 3;   // the same draws each run: the server's units and waves, so a battle goes the same way
            // what the game keeps of its player beyond the files goes as the game drops a player
            Root.User.DeleteUser();
            Scenes.Register();
            Application.LoadLevel("Welcome");
        }

        public static void ToHouse()
        {
            // Every test uses the same folder, which NewPlayer empties first.
            NewPlayer("maison_test_player");
            Program.Run(1f);
            // start.txt is read from the working folder; lines are trimmed, and blank lines and
            // lines starting with # are skipped.
            foreach (string line in File.ReadAllLines("start.txt"))
                if (line.Trim().Length > 0 && !line.StartsWith("#")) Program.Command(line.Trim());
        }

        // A new player in the hall: past the tutorial's first texts (it then waits for a gacha draw; it closed today's
        // present) and the news.
        public static void ToHall()
        {
            ToHouse();
            Run("tap textField", "tap textField", "tap textField", "tap btnClose");
        }

        // Runs the commands, then reads the screen.
        public static string Run(params string[] commands)
        {
            // The screen is read once, after all the commands.
            foreach (string command in commands) Program.Command(command);
            return Program.Show();
        }
    }
}
