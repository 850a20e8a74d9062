/*
 * Builds the jar URL of the Android APK assets folder, encoding spaces in the data path.
 */
namespace BriteVel.Asset
{
    using UnityEngine;
    
    public static class DataPath
    {
        public static string dataFolder;

        static DataPath()
        {
            var url = Application.dataPath.Replace(" ", "%20");
            dataFolder = "jar:file://" + url + "!/assets/";
        }
    }
}
