/*
 * Builds the world map of countries once in Awake and shows or hides it through static calls. Each
 * available country gets a button, cloned from the template, with the template itself reused for
 * the last country. Each button's lock state is based on the star total last seen on the map. That
 * total is kept in PlayerPrefs, so OnShow can play an unlock on countries the current total has
 * reached since the previous showing, and then store the new total. A click checks the current
 * total again before opening the country's quests.
 */
using UnityEngine;
using System;
using BriteVel;
using House;
using DataBase;
using EldeVio.House;
using Root;

namespace MaisonGUI
{
    public sealed class Map : BriteVel.SceneSingelton<Map>
    {
        #region helpers
        struct Container
        {
            public Country country;
            public CountryButton btn;
            public Container(Country country, CountryButton btn)
            {
                this.country = country;
                this.btn = btn;
            }
        }

        const string PREF_KEY = "prevStarCount";
        static int prevShowTotalStars
        {
            get
            {
                // -1 means no total has been stored yet. A stored total above the current one, as
                // after a progress reset, is cleared back to -1.
                int count = PlayerPrefs.GetInt(PREF_KEY, -1);
                if (count > UserDataQuestProgress.overAllStars)
                {
                    prevShowTotalStars = -1;
                    return prevShowTotalStars;
                }
                else
                {
                    return count;
                }
            }
            set
            {
                PlayerPrefs.SetInt(PREF_KEY, value);
            }
        }
        #endregion

        [SerializeField] private CountryButton countryButton;
        private Container[] countryContainerArr;

        #region RUNTIME_LOGIC
        protected override void Awake()
        {
            base.Awake();

            transform.localPosition = Vector3.zero;
            SceneSingelton<Map>.instance.gameObject.SetActive(false);

            int countryType = 0;
            Country[] countries = UserDataQuestProgress.GetAvailableCountries(countryType);
            Transform btnParent = countryButton.transform.parent;
            countryContainerArr = new Container[countries.Length];

            // Storing the current total here means countries already earned start unlocked, with
            // no unlock animation.
            if (prevShowTotalStars < 0)
            {
                //если игрók первый раз запускает карту
                prevShowTotalStars = UserDataQuestProgress.overAllStars;
            }

            for (int i = 0; i < countries.Length; i++)
            {
                var country = countries[i];

                CountryButton btn;
                // The template is reused for the last country, so with no countries it is left
                // without any data.
                if (i < countries.Length - 1)
                {
                    btn = Instantiate(countryButton);
                    btn.SetParent(btnParent);
                }
                else
                {
                    btn = countryButton;
                }

                // The click lambda captures this container, so each button reports its own
                // country.
                Container container = new Container(country, btn);

                btn.SetData(country.title, new Vector2(country.coordX, country.coordY), () => OnButtonClick(container));

                bool finished = UserDataQuestProgress.IsCountryComplete(country.id);
                // Uses the last seen total, not the current one: with 12 stored, 15 current and a
                // country needing 14, the country is locked here and unlocked by OnShow.
                bool unlocked = prevShowTotalStars >= country.stars;
                if (!unlocked)
                {
                    btn.Lock(country.stars);
                }
                else
                {
                    btn.SetFinished(finished);
                }

                countryContainerArr[i] = container;
            }
        }

        public static void ShowUp()
        {
            SceneSingelton<Map>.instance.gameObject.SetActive(true);
            SceneSingelton<Map>.instance.OnShow();
            Common.Music.Play(Common.Music.File.hQuest);
            //инструкция если игрок в подземелья
            if (UserDataQuestProgress.IsLastStageCleared() && !Root.UserProgress.IsFinished(Root.UserProgress.HouseProgress.LastStage)) {
                PopupClear.ShowPopup();
                Root.UserProgress.CommiteProgress(Root.UserProgress.HouseProgress.LastStage);
            }
        }

        public static void Hide()
        {
            SpecialResource.Hide();
            SceneSingelton<Map>.instance.gameObject.SetActive(false);
        }

        private void OnShow()
        {
            int totalStars = UserDataQuestProgress.overAllStars;

            for (int i = 0, imax = countryContainerArr.Length; i < imax; i++)
            {
                var container = countryContainerArr[i];
                bool unlocked = totalStars >= container.country.stars;
                bool unlockedBefore = prevShowTotalStars >= container.country.stars;
                // Only countries that crossed their threshold since the last showing play Unlock,
                // and storing the total afterwards keeps the unlock from repeating.
                if (unlocked && !unlockedBefore)
                {
                    container.btn.Unlock();
                }
            }

            prevShowTotalStars = totalStars;
        }

        private void OnButtonClick(Container container)
        {
            var country = container.country;
            // Uses the current total; when it falls short, an OK popup with localized text is
            // shown instead of the country details.
            bool unlocked = UserDataQuestProgress.overAllStars >= country.stars;
            if (unlocked)
            {
                CountryDetails.Show(country.title, 
                UserDataQuestProgress.GetAvailableQuestOfCountry(country.id), (stageId) =>
                {
                    Quest stage = World.GetQuest(stageId);
                    FriendSelectionWindow.Show((friendId) =>
                    {
                    }
                    );
                }
                );
            }
            else
            {
                PopupOK.Show(String.Empty, LocalManager.GetText("code.popup.neStars"), null);
            }
        }
        #endregion
    }
}
