/*
 * Describes one stage by a stage id, a skin id, an integer atlasType and an array of WaveGroups,
 * each holding its own Wave array. GetAllWaves joins the groups, in order, into one flat array.
 */
using System.Collections.Generic;

namespace EldeVio.Battle
{
    public struct StageSettings
    {
        public StageSettings(string stageID, string skinID, int atlasType, WaveGroup[] waveGroups) : this()
        {
            this.skinID        = skinID;
            this.stageID       = stageID;
            this.waveGroups    = waveGroups;
            this.atlasType = atlasType;
        }

        public string stageID { get; private set; }
        public string skinID { get; private set; }
        public WaveGroup[] waveGroups { get; private set; }
        /// <summary>
        /// This is a plain int, not an AtlasType, so values outside the enum are stored as they
        /// are; Day maps to 0 and Night to 1.
        /// </summary>
        public int atlasType;

        // The stage's look, the value of atlasType.
        public enum AtlasType
        {
            Day,
            Night,
        }

        /// <summary>
        /// Thin wrapper so that waves can be split into groups; its waves array may be null.
        /// </summary>
        public struct WaveGroup
        {
            public Wave[] waves;

            public WaveGroup(Wave[] waves)
            {
                this.waves = waves;
            }
        }

        /// <summary>
        /// Null groups are skipped, so the groups {w1, w2}, {null} and {w3} give [w1, w2, w3]. A
        /// null waveGroups throws, and zero groups give an empty array.
        /// </summary>
        public Wave[] GetAllWaves()
        {
            List<Wave> waveList = new List<Wave>();
            for (int i = 0, len = waveGroups.Length; i < len; i++)
            {
                if (waveGroups[i].waves != null)
                    waveList.AddRange(waveGroups[i].waves);
            }

            return waveList.ToArray();
        }
    }
}
