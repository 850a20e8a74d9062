// The host's part of the game: what the Unity player would do. It hands the engine stand-in the scene table,
// loads the first scene, runs frames and turns the player's input (stdin, one command a line) into taps.
using System;

namespace Play
{
    public static class Program
    {
        public static void Main()
        {
        }
    }
}
