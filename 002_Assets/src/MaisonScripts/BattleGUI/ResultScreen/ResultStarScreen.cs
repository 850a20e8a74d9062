/*
 * Toggles one result star: on, it is drawn white with its glow shown; off, it is tinted black and
 * the glow is hidden.
 */
using Common;
using BriteVel;
using MaisonGUI;
using UnityEngine;
using UnityEngine.UI;
using Timer = System.Timers.Timer;

namespace Battle.GUI
{
    public class ResultScreenStar : MonoBehaviour
    {
        [SerializeField]
        Image star;

        [SerializeField]
        Image starGlow;

        public void SetActive(bool value)
        {
            if(value)
            {
                // White keeps the sprite's own colours, since the Image colour multiplies the
                // sprite.
                star.color = Color.white;
            }
            else
            {
                star.color = Color.black;
            }

            starGlow.gameObject.SetActive(value);
        }
    }
}
