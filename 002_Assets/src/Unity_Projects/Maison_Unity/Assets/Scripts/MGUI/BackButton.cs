/*
 * Unity component whose Click handler returns to the previously shown window through
 * Window.ShowPreviousWindow.
 */
using UnityEngine;

namespace MaisonGUI
{
    public class BackButton : MonoBehaviour
    {
        public void Click()
        {
            Window.ShowPreviousWindow();
        }
    }
}
