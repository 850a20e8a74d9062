/*
 * Drives the panels of one Window from the navigation buttons among its children. A button click
 * or the window's Show event switches the visible panel, and only the chosen button loses its
 * mask. On window Hide it remembers the shown panel, so the next Show reopens it, and it commits
 * the team data. Every panel it fetches is re-parented under the serialized container.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MaisonGUI
{
	[RequireComponent(typeof(Window))]
	public class PanelContainer
		: BriteVel.MonoCached
		, BriteVel.ISubscriberDataOnly<Window.Event>
	{
		[SerializeField]
		private RectTransform panelContainer;

		private Dictionary<PanelID,RectTransform> btnButtonDic = new Dictionary<PanelID,RectTransform> ();

		private PanelID defaultPanelID;
		private PanelID currentShownPanel;

		void BriteVel.ISubscriberDataOnly<Window.Event>.Event (Window.Event eventData)
		{
			switch ( eventData )
			{
			case Window.Event.Show:
				SwitchPanel ( defaultPanelID );
				break;
			case Window.Event.FromStack:
				GetPanel ( currentShownPanel ).FromStack ();
				break;

			case Window.Event.Hide:
				defaultPanelID = currentShownPanel;
				currentShownPanel = PanelID.NONE;
				House.UserDataTenants.CommitTeam();
				break;
			}

			WindowEvent ( eventData );
		}

		protected override void Awake ()
		{
			base.Awake ();

			var btnButtons = gameObject.GetComponentsInChildren<PanelNaviButton> ( false );

			// The first active navigation button's panel becomes the default, so at least one
			// active button must exist or this indexing throws.
			defaultPanelID = btnButtons[0].PanelType;

			for ( int i = 0 ; i < btnButtons.Length ; ++i )
			{
				var btnButton = btnButtons [ i ];

				GetPanel ( btnButton.PanelType ).Hide ();
				// Two buttons with the same PanelType would make Add throw.
				btnButtonDic.Add ( btnButton.PanelType , btnButton.GetComponent<RectTransform>() );

				btnButton.Subscribe ( ( btnPanelId ) => 
				{
					SwitchPanel ( btnPanelId );
				});
			}

			var win = gameObject.GetComponent<Window> ();
			win.Subscribe ( this );
		}

		public void SwitchPanel( PanelID panelType )
		{
			// Besides a real change of panel, this also re-shows the same panel when some other
			// panel has since become the global active one.
			if ( panelType != currentShownPanel || currentShownPanel != Panel.activePanel.PanelType )
			{
				GetPanel ( panelType ).Show ();

				var oldPanelBtn = btnButtonDic[ panelType ];

				foreach ( var key in btnButtonDic.Keys )
				{
					if ( key == panelType )
					{
						btnButtonDic[key].gameObject.GetComponent<PanelNaviButton>().maskImage.SetActive ( false );
					}
					else
					{
						btnButtonDic[key].gameObject.GetComponent<PanelNaviButton>().maskImage.SetActive ( true );
					}
				}
			}

			currentShownPanel = panelType;
		}

		protected Panel GetPanel( PanelID panelId )
		{
			var panel = Panel.GetPanel ( panelId );

			// Passing false keeps the panel's local layout values instead of preserving its world
			// position.
			panel.GetComponent<RectTransform> ().SetParent ( panelContainer , false );

			return panel;
		}

		protected virtual void WindowEvent( Window.Event eventData )
		{

		}
	}
}
