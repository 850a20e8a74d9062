/*
 * Button that logs a message and closes its inherited window field.
 */
namespace MaisonGUI
{
    public class CloseButton : SecondaryButtonControls
    {
        public void Click()
        {
            UnityEngine.Debug.Log("Closing current window...");
            window.Close();
        }
    }
}
