/*
 * Deactivates its GameObject during Awake when hideOnIOs is set and the app is running on iOS.
 */
using UnityEngine;

namespace Root
{
    public class HideOnPlatform : MonoBehaviour
    {
        [SerializeField]
        bool hideOnIOs;

        void Awake()
        {
            if (hideOnIOs && Settings.Config.IsIOS)
                gameObject.SetActive(false);
        }
    }
}
