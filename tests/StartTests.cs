/*
 * Drives the game through text commands given to Program.Command and checks the text Program.Show
 * returns. The single test walks a new player from the title to the house, then restarts with the
 * same player to check that the terms screen is skipped.
 */
using System.IO;
using Play;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The start, as the host runs it: the title, the resources, a new player's terms and name, the house.
    public class StartTests
    {
        /// <summary>
        /// Runs the commands in order, then reads the shown text once, so each assertion sees only
        /// the state after the last command.
        /// </summary>
        static string Run(params string[] commands)
        {
            foreach (string command in commands) Program.Command(command);
            return Program.Show();
        }

        [Fact]
        public void ANewPlayerReachesTheHouseAndAKnownOneSkipsTheNewUserSteps()
        {
            Game.NewPlayer("maison_test_start");

            Assert.Contains("Download now?", Run("wait 1", "tap okButton", "wait 6"));
            Assert.Contains("Terms of use", Run("tap button", "wait 6", "tap WelcomeScreen_en(Clone)", "wait 2"));
            // Confirming an empty name must not bring up the name confirmation.
            Assert.DoesNotContain("Is this your name?", Run("tap toggle", "tap btnOK", "type inputField", "tap confirmBtn"));
            Assert.Contains("textField: Maou", Run("type inputField Maou", "tap confirmBtn"));
            string house = Run("tap btnOK", "wait 12");
            Assert.Contains("m_MaouName: Maou", house);
            Assert.Contains("gold: ", house);
            Assert.Contains("diamonds: ", house);
            Assert.Contains("stamina: ", house);

            // Restarts from the Welcome scene as the same player, so the second pass shows what
            // was kept from the first.
            PlayerLoop.Quit();
            PlayerPrefs.Reload();
            Application.LoadLevel("Welcome");
            string again = Run("wait 6", "tap WelcomeScreen_en(Clone)", "wait 12");
            Assert.DoesNotContain("Terms of use", again);
            Assert.Contains("m_MaouName: ", again);
            Application.LoadLevel("Empty");
            Program.Run(0.1f);
        }
    }
}
