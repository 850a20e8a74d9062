using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The engine stand-in and the game keep static state: the tests run one at a time, the tests of single classes before
// those that play the game (which may leave popups open and game time paused).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Tests.UnitsFirst", "Tests")]

namespace Tests
{
    // The frames are run by the host (Play.Program.Run); this is what the tests keep beside them.
    public static class Frames
    {
        // This test run's own folder for the files the tests write (other runs may go on beside it).
        public static readonly string TempFolder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "maison_tests_" + System.Environment.ProcessId)).FullName;
    }

    /// <summary>
    /// Puts the collections of these classes first and the rest after, each group in name order.
    /// </summary>
    public class UnitsFirst : ITestCollectionOrderer
    {
        static readonly string[] units = { "FrameworkTests", "PresentTests" };

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            // Matching "." plus the name keeps a class whose name merely ends the same way, such
            // as MyFrameworkTests, out of the first group.
            return collections.OrderBy(c => units.Any(u => c.DisplayName.EndsWith("." + u)) ? 0 : 1).ThenBy(c => c.DisplayName);
        }
    }
}
