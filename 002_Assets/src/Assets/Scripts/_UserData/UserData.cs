/*
 * Keeps one user's id, name and experience in static state that every caller shares and only
 * SetData or SetExperiance can change.
 */
using EldeVio;

namespace House
{
    public static class UserDataUser
    {
        public static string Id { get; private set; }
        public static string Name { get; private set; }
        public static int Experiance { get; private set; }

        public static void SetData(string id, string name, int exp)
        {
            Id = id;
            Name = name;
            SetExperiance(exp);
        }

        /// <summary>
        /// Changes only the experience value and leaves the id and name as they are.
        /// </summary>
        public static void SetExperiance(int exp)
        {
            Experiance = exp;
        }
    }
}
