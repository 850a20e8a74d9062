/*
 * Shows a countdown as text on a dynamic font object. Build creates the font object in the UI
 * view, centred, with the starting text "|||||", and attaches a Bar with 9 segments. Callers then
 * feed the elapsed fraction to UpdateTimer, which sets the text to the remaining count written as
 * a decimal number.
 */
using UnityEngine;
using BriteVel;

namespace Battle.GUI
{
    [RequireComponent(typeof(FontGeneratorDynamic))]
    public class Bar : MonoCachedGeneric<Bar>
    {
        private FontGenerator fontBar;
        private int barQuantity;
        private int barLines;

        public static Bar Build()
        {
            FontGenerator.Settings.DefaultOrthoSize = Viewport<ViewUI>.View.OrthoSize;

            var fg = new FontGenerator.Settings("|||||", 0.75f);
            var prest = new FontGenerator.Preset();
            fg.anchor = new Vector2(0.5f, 0.5f);
            fg.preset = prest;

            var fguitext = FontGeneratorDynamic.Build<FontType.HanSans>(fg);

            Viewport<ViewUI>.AssignToView(fguitext.gameObject);

            var bar = fguitext.gameObject.AddComponent<Bar>();
            bar.barQuantity = 9;

            return bar;
        }

        protected override void Awake()
        {
            base.Awake();

            fontBar = GetComponent<FontGenerator>();

            // Disabling only stops Unity's per-frame callbacks. UpdateTimer and Activate still
            // work when called.
            this.enabled = false;
        }

        public void UpdateTimer(float elapsedProcentage)
        {
            // Examples with 9 segments: elapsed 0 gives 9, elapsed 0.5 gives ceil(4.5) = 5,
            // elapsed 0.95 gives ceil(0.45) = 1, and elapsed 1 gives 0.
            var shouldBe = Mathf.CeilToInt(barQuantity * (1 - elapsedProcentage));

            // The text is rewritten only when the count changes. barLines starts at 0, so a first
            // call that yields 0 leaves the text as "|||||".
            if(barLines != shouldBe)
            {
                barLines = shouldBe;
                fontBar.Text = barLines.ToString();
            }
        }

        public void Activate(bool value)
        {
            this.gameObject.SetActive(value);
        }
    }
}
