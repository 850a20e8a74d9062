/*
 * Tracks the player's best result per quest, keyed by quest id, along with a running total of
 * stars summed from grades. It answers which countries and quests are unlocked from that data and
 * the world database. SetProgress rebuilds everything from a server list through AddFinishedQuest,
 * which also takes later results one at a time. A quest unlocks when its parent quest has a grade
 * above zero, and the tutorial quest is never recorded. The last played quest id lives in
 * PlayerPrefs so it outlasts the session.
 */
using BriteVel;
using EldeVio.House;
using System.Collections.Generic;
using EldeVio.Request;
using UnityEngine;

namespace House
{
    public static class UserDataQuestProgress
    {
        const string PREF_KEY = "lastPlayed";
        public const string TUTORIAL_QUEST_ID = "0001";
        public static int overAllStars { get; private set; }
        /// <summary>
        /// Counts recorded quests, which excludes the tutorial quest because AddFinishedQuest never
        /// stores it.
        /// </summary>
        public static int FinishedQuests { get { return staticQuestsProgress.Count; } }
        static Dictionary<string, QuestProgress> staticQuestsProgress = new Dictionary<string, QuestProgress>();

        public static void SetProgress(QuestProgress[] questProgress)
        {
            overAllStars = 0;
            staticQuestsProgress = new Dictionary<string, QuestProgress>();
            for (int i = 0, length = questProgress.Length; i < length; i++)
            {
                AddFinishedQuest(questProgress[i]);
            }

            // initialize last played quest

            if (GetLastPlayedQuest() == null && questProgress.Length > 0)
            {
                // Reached only when no quest is stored or the stored one is the tutorial; the last
                // entry of the server array becomes the last played quest.
                SetLastPlayedQuest(questProgress[questProgress.Length - 1].questId);
            }
        }

        /// <summary>
        /// Keeps the best grade and best score per quest, and keeps overAllStars equal to the sum
        /// of stored grades. Example: stored grade 2 and new grade 3 adds 1 star and stores 3,
        /// while new grade 1 adds nothing and the new record is stored with grade 2. Score is kept
        /// at its maximum the same way, independently of grade.
        /// </summary>
        public static void AddFinishedQuest(QuestProgress questProgress)
        {
            if (questProgress.questId == TUTORIAL_QUEST_ID) { return; }
            if (!staticQuestsProgress.ContainsKey(questProgress.questId))
            {
                staticQuestsProgress.Add(questProgress.questId, questProgress);
                overAllStars += questProgress.grade;
            }
            else
            {
                QuestProgress oldQuestProgress = staticQuestsProgress[questProgress.questId];
                if (oldQuestProgress.grade > questProgress.grade) { questProgress.grade = oldQuestProgress.grade; }
                else { overAllStars += questProgress.grade - oldQuestProgress.grade; }
                if (oldQuestProgress.score > questProgress.score) { questProgress.score = oldQuestProgress.score; }
                staticQuestsProgress[questProgress.questId] = questProgress;
            }
        }

        /// <summary>
        /// A country is added as soon as a quest without a parent is met, or when the first quest
        /// with a parent has a parent graded above zero. The break ends the scan at that first
        /// parented quest either way, so later quests never count. Example: quests [A with no
        /// parent, B with parent A] add the country already at A. The HashSet absorbs repeated adds
        /// of one country, and the returned order follows the set's enumeration rather than the
        /// database.
        /// </summary>
        public static Country[] GetAvailableCountries(int mapIndex)
        {
            Country[] countries = DataBase.World.GetAllCountries(mapIndex);
            HashSet<Country> availableCountries = new HashSet<Country>();
            for (int i = 0, length = countries.Length; i < length; i++)
            {
                Country country = countries[i];
                Quest[] quests = country.quests;
                for (int j = 0, jLength = quests.Length; j < jLength; j++)
                {
                    Quest quest = quests[j];
                    string precedentQuestId = quest.parentQuestId;
                    if (precedentQuestId != null)
                    {
                        if (staticQuestsProgress.ContainsKey(precedentQuestId))
                        {
                            QuestProgress precedentProgress = staticQuestsProgress[precedentQuestId];
                            if (precedentProgress.grade > 0)
                            {
                                availableCountries.Add(country);
                            }
                        }
                        break;
                    }
                    else
                    {
                        availableCountries.Add(country);
                    }
                }
            }
            Country[] availableCountry = new Country[availableCountries.Count];
            availableCountries.CopyTo(availableCountry);
            return availableCountry;
        }

        public struct QuestData
        {
            public QuestData(Quest quest, QuestProgress progress)
            {
                this.quest = quest;
                this.progress = progress;
            }
            public Quest quest { get; private set; }
            public QuestProgress progress { get; private set; }
        }

        /// <summary>
        /// Lists quests whose parent, if any, has a grade above zero. Quests with no record get a
        /// placeholder progress so each entry carries one. Once the tutorial is marked complete,
        /// the tutorial quest is left out.
        /// </summary>
        public static QuestData[] GetAvailableQuestOfCountry(int countryId)
        {
            Country country = DataBase.World.GetCountry(countryId);
            Quest[] quests = country.quests;
            List<QuestData> avaliableStages = new List<QuestData>();
            bool firstStageComplete = Root.UserProgress.IsFinished(Root.UserProgress.HouseProgress.TutorialComplete);
            for (int i = 0, length = quests.Length; i < length; i++)
            {
                Quest quest = quests[i];
                string precedentQuestId = quest.parentQuestId;
                if (firstStageComplete && quest.id == TUTORIAL_QUEST_ID) { continue; }
                if (precedentQuestId != null)
                {
                    if (!staticQuestsProgress.ContainsKey(precedentQuestId)) { continue; }
                    if (staticQuestsProgress[precedentQuestId].grade <= 0) { continue; }
                }
                QuestProgress progress;
                if (!staticQuestsProgress.TryGetValue(quest.id, out progress))
                {
                    progress = new QuestProgress(quest.id,0,-1,0);
                }
                     
                avaliableStages.Add(new QuestData(quest, progress));
            }
            return avaliableStages.ToArray();
        }

        public static QuestProgress GetQuestProgress(string questId)
        {
            if (staticQuestsProgress.ContainsKey(questId))
            {
                return staticQuestsProgress[questId];
            }
            // Missing ids get a default QuestProgress instead of an exception.
            return new QuestProgress();
        }

        /// <summary>
        /// Completion is judged by the country's last quest alone; an empty quest array makes the
        /// index -1 and throws.
        /// </summary>
        public static bool IsCountryComplete(int countryId)
        {
            Country country = DataBase.World.GetCountry(countryId);
            Quest[] quests = country.quests;
            string lastStageId = quests[quests.Length - 1].id;
            return IsQuestFinished(lastStageId);
        }

        public static bool IsQuestFinished(string stageId)
        {
            return staticQuestsProgress.ContainsKey(stageId) && staticQuestsProgress[stageId].grade > 0;
        }

        public static bool IsLastStageCleared()
        {
            // The last stage is the last quest of the last country on map 0.
            Country[] allCountries = DataBase.World.GetAllCountries(0);
            Quest[] quests = allCountries[allCountries.Length - 1].quests;
            string lastStageId = quests[quests.Length - 1].id;
            return staticQuestsProgress.ContainsKey(lastStageId) && staticQuestsProgress[lastStageId].grade > 0;
        }

        public static string GetLastPlayedQuest()
        {
            string lastPlayedQuest = PlayerPrefs.GetString(PREF_KEY, string.Empty);
            // An empty value means nothing is stored yet. The tutorial id is reported as null too,
            // so callers and SetProgress treat it as no last played quest.
            if (string.IsNullOrEmpty(lastPlayedQuest) || lastPlayedQuest == TUTORIAL_QUEST_ID)
            {
                return null;
            }
            return lastPlayedQuest;
        }

        public static void SetLastPlayedQuest(string stageId)
        {
            PlayerPrefs.SetString(PREF_KEY, stageId);
        }
    }
}
