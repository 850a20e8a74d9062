/*
 * On click, shows a board copied from a prefab and plays its default animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class BulletBoardButton : BriteVel.MonoCached
    {
        [SerializeField]
        Animation bulletBoard;

        protected override void Awake()
        {
            base.Awake();

            // Replaces the prefab reference with this button's own copy, which stays hidden until
            // the first click.
            bulletBoard = Instantiate(bulletBoard);
            bulletBoard.gameObject.SetActive(false);

            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                bulletBoard.gameObject.SetActive(true);
                bulletBoard.Play();
            });            
        }
    }
}
