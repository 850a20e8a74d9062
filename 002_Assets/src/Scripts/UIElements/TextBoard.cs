/*
 * A UI text board whose background follows its text. Setting Text measures the glyph advances to
 * pick the layout's minimum width, then plays a short fade-in and slide animation. If the object
 * is inactive, the animation is deferred to OnEnable. Awake caches components and editor values,
 * and registers a dirty-vertices callback that resizes the board around the text. SetPosition
 * mirrors the editor offset according to the anchor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BriteVel;
namespace UIElement
{
    public class TextBoard : MonoCached
    {
        [SerializeField]
        RectTransform textBg;
        [SerializeField]
        Text textField;

        RectTransform textRect;
        Color textColor;
        float defaultMinWidth;
        LayoutElement textLayout;

        [SerializeField]
        AnimationCurve showUpCurve;
        

        RectTransform rectTransform;
        bool needsToStartAnimationCoroutine;
        /// <summary>
        /// Margin added to both the board's width and height around the text. Half of it offsets a
        /// vertically flipped background.
        /// </summary>
        float bgSizeOffset = 100;
        /// <summary>
        /// The anchoredPosition set in the editor, which SetPosition mirrors.
        /// </summary>
        Vector2 posOffset;

        public string Text
        {
            set
            {
                textField.text = value;
                // Ensures GetCharacterInfo has glyph data for every character at this font size.
                textField.font.RequestCharactersInTexture(value, textField.fontSize);


                var txtWidth = 0f;
                for(int i = 0, imax = value.Length; i < imax; i++)
                {
                    CharacterInfo ch;
                    textField.font.GetCharacterInfo(value[i],out ch, textField.fontSize);
                    txtWidth += ch.advance;
                }

                txtWidth += 10;

                // minWidth becomes the smaller of the measured width and the default. With a
                // default of 200, text measuring 120 + 10 = 130 gets 130, and text measuring 300
                // gets 200.
                if (defaultMinWidth > txtWidth) {
                    textLayout.minWidth = txtWidth;
                } else {
                    textLayout.minWidth = defaultMinWidth;
                }
                

                // Cancels any running animation, so rapid text changes restart it from t = 0.
                StopAllCoroutines();
                // Coroutines cannot start on an inactive object, so the animation is flagged for
                // OnEnable instead.
                if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
                {
                    needsToStartAnimationCoroutine = true;
                }
                else { 
                    StartCoroutine(Animation());
                }

                
            }
        }

        protected override void Awake()
        {
            base.Awake();
            textRect = textField.GetComponent<RectTransform>();
            textColor = textField.color;
            textLayout = textField.GetComponent<LayoutElement>();
            defaultMinWidth = textLayout.minWidth; 

            rectTransform = GetComponent<RectTransform>();
            posOffset = rectTransform.anchoredPosition;
            // Every vertex rebuild of the text resizes the board to match.
            textField.RegisterDirtyVerticesCallback(delegate {UpdateSize(); });
        }

        void UpdateSize()
        {
            var size = textField.rectTransform.sizeDelta;
            rectTransform.sizeDelta = new Vector2(size.x + bgSizeOffset, size.y + bgSizeOffset);
        }

        public void SetAnchor(Vector2 anchor)
        {
            rectTransform.anchorMin = anchor;
            rectTransform.anchorMax = anchor;
            rectTransform.pivot = anchor;
        }

        public void SetPosition(Vector2 anchor)
        {
            SetAnchor(anchor);
            // Example offsets: anchor (0,0) gives +posOffset, (1,1) gives -posOffset, and
            // (0.5,0.5) gives 0.
            rectTransform.anchoredPosition = new Vector2((1 - anchor.x * 2) * posOffset.x, (1 - anchor.y * 2) * posOffset.y);
        }

        public void SetTextScale(Vector3 scale)
        {
            textRect.localScale = scale;
        }

        public void SetBoardScale(Vector3 scale)
        {
            textBg.localScale = scale;

            // A negative y scale flips the board, which is then shifted up by half of bgSizeOffset
            // (50).
            if (scale.y < 0)
            {
                textBg.anchoredPosition = new Vector3(0, bgSizeOffset / 2);
            }
            else
            {
                textBg.anchoredPosition = new Vector3(0,  0);
            }
        }


        IEnumerator Animation()
        {
            float t = 0;
            while (t < 1)
            {
                // At rate 5 the fade takes about 0.2 s. It uses unscaled time, so it also runs
                // while timeScale is 0.
                t+= Time.unscaledDeltaTime * 5;

                var clr = textColor;
                clr.a = t;
                textField.color = clr;

                
                // The text slides to y = 25 - 10 * showUpCurve(0) as t reaches 1.
                textRect.anchoredPosition = new Vector2(0,-10 * showUpCurve.Evaluate(1-t) + 25);


                yield return t;
            }
        }

        void OnEnable()
        {
            if (needsToStartAnimationCoroutine)
            {
                StartCoroutine(Animation());
                needsToStartAnimationCoroutine = false;
            }
            else
            {
                // With no pending animation, alpha is forced to 1, so a fade cut short by
                // deactivation does not leave the text transparent.
                var curClr = textField.color;
                curClr.a = 1;
                textField.color = curClr;
            }
         
            
        }

    }
}
