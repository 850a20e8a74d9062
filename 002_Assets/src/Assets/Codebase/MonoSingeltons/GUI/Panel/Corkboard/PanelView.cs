/*
 * Base class for panel views that listen to the Panel component on the same GameObject. Awake
 * subscribes to it. For each panel event, a Hide first deselects all entries, and every event is
 * then forwarded to the subclass's OnPanelEvent.
 */
using System;

namespace MaisonGUI
{
    public abstract class PanelView : TenantOperatorGrid, BriteVel.ISubscriberDataOnly<Panel.EventType>
    {
        protected abstract void OnPanelEvent (Panel.EventType eventData);

        void BriteVel.ISubscriberDataOnly<Panel.EventType>.Event (Panel.EventType eventData)
        {
            switch (eventData)
            {
                case Panel.EventType.Hide:
                    DeselectAll ();
                    break;
                case Panel.EventType.Show:
                    break;
            }
            OnPanelEvent (eventData);
        }

        protected override void Awake ()
        {
            base.Awake ();
            GetComponent<Panel> ().Subscribe (this);
        }
    }
}
