/*
 * A main-menu ad button, hidden in Awake when the menu ad is not available. On click it shows an
 * ad if one is still allowed. A finished ad sends a reward request, and its completion adds the
 * returned gold and hides the button. A failed ad hides the button straight away, and any other
 * result leaves it shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using BriteVel;

namespace MaisonGUI
{
    public class MenuButtonTV : MonoBehaviour, ISubscriberDataOnly<bool>
    {
        [SerializeField]
        private Button btnAdClick;

        void ISubscriberDataOnly<bool>.Event(bool eventData)
        {
            
        }

        protected void Awake()
        {
            
            if (!DataBase.Advertiestment.CanWatchMainMenu()) {
                gameObject.SetActive(false);
            }
            
            
            btnAdClick.onClick.AddListener(() => {
                // Availability is checked again at click time, since it can change after Awake.
                if (DataBase.Advertiestment.CanWatchMainMenu()) {
                    Common.AdWrapper.ShowAd(HandleShowResult);
                }
            });
        }

        void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished: {
                    RewardBonusRequest.SendRewardRequest(
                        null,
                        EldeVio.Request.RewardAdBonus.Response.Type.MainMenu,
                        AddClickOnComplete
                    );
                    break;
                }

                case ShowResult.Failed: {
                    gameObject.SetActive(false);
                    break;
                }
            }
        }

        void AddClickOnComplete(int goldCount)
        {
            // goldCount comes from the reward request's completion callback.
            House.UserDataResources.UpdateResource(EldeVio.House.UserResourceType.Gold, goldCount);
            gameObject.SetActive(false);
        }
    }
}
