/*
 * Edits the sound and music volumes. Slider changes preview the volumes live, Save stores the
 * slider values, and Cancel calls ApplySettings before closing. Show loads the stored volumes into
 * the sliders.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class PopupGameSettings : Popup
	{
		[SerializeField] PopupButton btnSave;
		[SerializeField] PopupButton btnCancel;
		[SerializeField] Slider sliderSound;
		[SerializeField] Slider sliderMusic;

        protected override PopupID Key
        {
            get { return PopupID.GameSettings; }
        }

		void Start()
		{
			btnCancel.SetData (null, () => 
			                   {
				// Calls ApplySettings and closes without saving the slider values.
				Root.UserSettings.ApplySettings ();
				Close ();
			});

			btnSave.SetData (null, () => 
			                   {
				Root.UserSettings.SaveSoundSettings (sliderSound.value, sliderMusic.value);
				Close ();
			});

			sliderSound.onValueChanged.AddListener (delegate(float arg0) {
				// Each slider passes its new value together with the other slider's current value,
				// so both volumes are sent on every change.
				Root.UserSettings.ChangeSoundSetings (arg0, sliderMusic.value);
			});

			sliderMusic.onValueChanged.AddListener (delegate(float arg0) {
				Root.UserSettings.ChangeSoundSetings (sliderSound.value, arg0);
			});

		}

        public static void ShowPopup()
        {
            Enqueue(PopupID.GameSettings);
        }

		protected override void Show() 
		{ 
			Root.UserSettings.GameSettings userSetting = Root.UserSettings.soundSettings;
			sliderSound.value = userSetting.volumeSound;
			sliderMusic.value = userSetting.volumeMusic;
		}
	}
}
