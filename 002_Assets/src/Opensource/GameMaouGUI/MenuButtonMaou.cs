/*
 * A menu button that opens the Maou window. When House init reports, it updates its own name label
 * and level bar from House data. On click, if the Maou progress step is not finished, it
 * subscribes to the window's animation events. On the first Show or FromStack it unsubscribes, and
 * unless the first tutorial is running, it commits that progress and plays the local Maou
 * tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using BriteVel;

namespace MaisonGUI
{
    public class MenuButtonMaou : MonoBehaviour, ISubscriberDataOnly<bool>, ISubscriberDataOnly<Window.AnimEvent>
    {
        [SerializeField]
        private Text m_MaouName;
        [SerializeField]
        private Button btn;
        [SerializeField]
        private LevelProgressBar m_LevelProgress;

        void ISubscriberDataOnly<bool>.Event(bool eventData)
        {
            EldeVio.House.Maou maou = House.UserDataMaou.Maou;
            m_LevelProgress.SetInfo(new LevelProgressBar.Data(maou.lvl.lvl, maou.lvl.prev, House.UserDataUser.Experiance, maou.lvl.next));
            m_MaouName.text = House.UserDataUser.Name;
        }

        void ISubscriberDataOnly<Window.AnimEvent>.Event(Window.AnimEvent eventData)
        {
            switch (eventData.windowEvent)
            {
                case Window.Event.FromStack:
                case Window.Event.Show:
                    // The subscription is removed at once, so the commit and tutorial run at most
                    // once per click.
                    eventData.window.SubscriberRemoveAnim(this);
                    if (House.UserDataTutorial.IsFirstTutorial) break;   // the first opening after the first tutorial plays it
                    Root.UserProgress.CommiteProgress(Root.UserProgress.HouseProgress.Maou);
                    House.UserDataTutorial.PlayLocalTutorial(House.UserDataTutorial.LocalTutorial.Maou);
                    break;
            }
        }

        protected void Awake()
        {
            House.InitHouse.Subscribe(this);
            btn.onClick.AddListener(() => {
                Window window = Window.WindowShow(WindowID.Mao);
                // Once the step is finished, later clicks only open the window.
                if (!Root.UserProgress.IsFinished(Root.UserProgress.HouseProgress.Maou))
                {
                    window.SubscribeAnim(this);
                }
            });
        }
    }
}
