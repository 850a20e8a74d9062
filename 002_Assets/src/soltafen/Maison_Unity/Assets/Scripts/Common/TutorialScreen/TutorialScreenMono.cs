/*
 * Drives a tutorial overlay canvas that survives scene loads. Awake binds it to the UI viewport
 * camera and hides it. ChangePyoPosition mirrors the character and text board for the chosen side
 * and replays the intro animation. SetText then shows a message and plays the next-message
 * animation only if no intro was just started. FocusArea and IsButton place and toggle the click
 * hand and highlight over a target rect.
 */
using UnityEngine;

namespace Common
{
    [RequireComponent(typeof(Canvas))]
    public class TutorialScreenMono : BriteVel.MonoCached
    {
        const string SATE_NAME = "Intro";
        const string SATE_NAME_NEXT_MESSAGE = "nextMessage";

        /// <summary>
        /// Set when ChangePyoPosition starts the intro. The next SetText reads it so the intro is
        /// not cut off by the next-message animation, then clears it so later texts animate.
        /// </summary>
        bool isStateShowUp;

        Canvas canvas;

        [SerializeField]
        RectTransform animPivot;

        [SerializeField]
        UIElement.TextBoard textBoard;

        [SerializeField]
        Animator animator;

        [SerializeField]
        RectTransform pyo;

        [SerializeField]
        RectTransform textBoardRoot;

        [SerializeField]
        Animation clickHand;
        RectTransform clickHandTransform;

        [SerializeField]
        Animation clickArea;
        RectTransform clickAreaTransform;

        /// <summary>
        /// Last applied position, used to skip repeated layout and animation restarts; hiding
        /// resets it so a later non-default position lays out again.
        /// </summary>
        EldeVio.Client.Tutorial.PyoPosition pyoPosPrev;

        protected override void Awake()
        {
            base.Awake();
            var cam = BriteVel.Viewport<ViewUI>.View.Camera;
            canvas = GetComponent<Canvas>();
            canvas.worldCamera = cam;

            clickHandTransform = clickHand.GetComponent<RectTransform>();
            clickAreaTransform = clickArea.GetComponent<RectTransform>();

            DontDestroyOnLoad(this);

            SetActive(false);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
            if (value)
            {
                // Recomputed on each show so the canvas sits at the depth ViewportToWorld gives
                // for the viewport origin with argument 3.
                canvas.planeDistance =
                    BriteVel.Viewport<ViewUI>.ViewportToWorld(Vector2.zero, 3).z;
            }
            else
            {
                pyoPosPrev = default(EldeVio.Client.Tutorial.PyoPosition);
            }
        }

        public void ChangePyoPosition(EldeVio.Client.Tutorial.PyoPosition pyoPos)
        {
            if (pyoPosPrev != pyoPos)
            {
                float dirX = 1f;
                float dirY = 1f;
                var pivotPos = new Vector3();
                var textBoardPos = new Vector3();
                var textBoardPivot = new Vector3();
                // Left and LeftDown mirror horizontally (dirX -1) and shift the pivot to x 2560;
                // other values keep scale 1 and x 0.
                switch (pyoPos)
                {
                    case EldeVio.Client.Tutorial.PyoPosition.Left:
                    case EldeVio.Client.Tutorial.PyoPosition.LeftDown:
                        dirX *= -1f;
                        pivotPos.x = 2560;
                        break;
                }
                // Down variants put the board at (70, -70) with a top-left pivot and flip it
                // vertically; others use zero position and pivot.
                switch (pyoPos)
                {
                    case EldeVio.Client.Tutorial.PyoPosition.LeftDown:
                    case EldeVio.Client.Tutorial.PyoPosition.RightDown:
                        textBoardPos = new Vector3(70f, -70f);
                        textBoardPivot = new Vector3(0f, 1f);
                        dirY *= -1f;
                        break;
                }
                textBoardRoot.anchoredPosition = textBoardPos;
                textBoardRoot.pivot = textBoardPivot;

                var sca = new Vector3(dirX, 1f, 1f);
                animPivot.localScale = sca;
                animPivot.anchoredPosition = pivotPos;
                pyo.localScale = sca;
                // Text and board scale separately, so LeftDown gives text (-1, 1, 1) and board (1,
                // -1, 1).
                textBoard.SetTextScale(new Vector3(dirX, 1f, 1f));
                textBoard.SetBoardScale(new Vector3(1f, dirY, 1f));
                animator.Play(SATE_NAME, 0, 0f);
                isStateShowUp = true;

                pyoPosPrev = pyoPos;
            }
        }

        public void SetText(string text)
        {
            textBoard.Text = text;
            if (!isStateShowUp)
            {
                animator.Play(SATE_NAME_NEXT_MESSAGE, 0, 0f);
            }
            isStateShowUp = false;
        }

        public void FocusArea(Vector3 anchor, Rect rect)
        {
            // With both anchors on one point, anchoredPosition is the rect centre measured from
            // that point.
            clickHandTransform.anchorMax = anchor;
            clickHandTransform.anchorMin = anchor;
            clickHandTransform.anchoredPosition = rect.center;

            clickAreaTransform.anchorMax = anchor;
            clickAreaTransform.anchorMin = anchor;
            clickAreaTransform.anchoredPosition = rect.center;
            // Pads 40 units per axis, so a 100x50 rect gives a 140x90 highlight.
            clickAreaTransform.sizeDelta = rect.size + new Vector2(40f, 40);
        }

        public void IsButton(bool value)
        {
            clickHand.gameObject.SetActive(value);
            clickArea.gameObject.SetActive(value);
            // The hand animation restarts only when shown.
            if (value) clickHand.Play();
        }
    }
}
