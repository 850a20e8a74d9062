/*
 * Shows a download prompt with its size in megabytes, or an error prompt when the size is
 * negative, and runs a caller's callback after closing. Both entry points queue their data through
 * the generic popup queue, and Show picks the texts by the sign of the size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class PopupDownload : PopupGeneric<PopupDownload.Data>
    {
        public struct Data
        {
            public float downloadSize;
            public System.Action callback;
            public Data(float downloadSize, System.Action callback)
            {
                this.downloadSize = downloadSize;
                this.callback = callback;
            }
        }

        [SerializeField] Text message;
        [SerializeField] PopupButton button;

        protected override PopupID Key
        {
            get { return PopupID.Download; }
        }

        public static void ShowDownloadErrorMessage(System.Action callback)
        {
            // A size of -1 selects the error form, because Show treats only sizes of 0 or more as
            // a download.
            Enqueue(PopupID.Download, new Data(-1f, callback));
        }

        public static void Show(float downloadSize, System.Action callback)
        {
            Enqueue(PopupID.Download, new Data(downloadSize, callback));
        }

        protected override void Show(Data data)
        {
            string text;
            string buttonText;
            // A size of zero still counts as a normal download prompt.
            if (data.downloadSize >= 0f)
            {
                // The format "F" prints the size with the culture's default number of decimals;
                // with two digits, 12.5 shows as 12.50MB.
                text = BriteVel.LocalManager.GetText("code.popup.Download.textA") + " " + data.downloadSize.ToString("F") + "MB " + BriteVel.LocalManager.GetText("code.popup.Download.textB");
                buttonText = BriteVel.LocalManager.GetText("code.popup.Download.btnText");
            }
            else
            {
                text = BriteVel.LocalManager.GetText("code.popup.Download.errorMessage");
                buttonText = BriteVel.LocalManager.GetText("code.popup.Download.errorButton");
            }

            message.text = text;
            button.SetData(buttonText, () =>
            {
                // Closes the popup first, then calls the callback only if one was given.
                Close();
                if (data.callback != null)
                {
                    data.callback();
                }
            });
        }
    }
}
