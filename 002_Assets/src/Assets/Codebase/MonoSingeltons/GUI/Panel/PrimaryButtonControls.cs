/*
 * Holds a serialized Window reference for subclasses to use.
 */
using UnityEngine;
using UnityEngine.UI;
using BriteVel;

namespace MaisonGUI
{
    public class PrimaryButtonControls : MonoBehaviour
    {
        [SerializeField]
        protected Window window;
    }
}
