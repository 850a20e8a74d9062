// Engine stand-in: UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI (plain re-implementation of the Unity 5
// API the game calls). Widgets keep their values; events keep real listener lists; layout and drawing do nothing visible.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        protected void InvokeAll(params object[] args)
        {
            // DynamicInvoke wraps any exception a listener throws in a TargetInvocationException.
            // Unity calls runtime listeners directly, so their exceptions surface unwrapped there.
            foreach (Delegate d in listeners.ToArray()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    // The UI hit test. Nothing is drawn here: the host sends taps straight to their objects, and a point hits the active
    // buttons whose rectangle (their RectTransform's position, in the screen's pixels, and size) holds it.
    public class EventSystem : MonoBehaviour
    {
        static EventSystem shared;

        public static EventSystem current
        {
            // This stub creates an event system on first use; Unity returns null when the scene
            // has none.
            get { return shared ?? (shared = new GameObject("EventSystem").AddComponent<EventSystem>()); }
        }

        public void RaycastAll(PointerEventData eventDataPointer, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Only Button components are tested, in whatever order FindObjectsOfType yields them.
            // raycastTarget, scale and rotation are ignored. Unity tests every raycast-target
            // graphic through its raycasters and sorts the hits front to back.
            foreach (UI.Button button in FindObjectsOfType<UI.Button>())
            {
                RectTransform t = (RectTransform)button.transform;
                Rect area = t.rect;
                area.position += (Vector2)t.position;
                if (area.Contains(eventDataPointer.position)) raycastResults.Add(new RaycastResult { gameObject = button.gameObject });
            }
        }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        // What the event system does on a pointer event over this object.
        public void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == id) entry.callback.Invoke(eventData);
        }
    }
}

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class UIBehaviour : MonoBehaviour { }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        readonly List<UnityAction> dirtyVertices = new List<UnityAction>();

        public bool raycastTarget = true;

        /// <summary>
        /// Setting the color here only stores it; Unity's setter also marks the vertices dirty when
        /// the color changes.
        /// </summary>
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public virtual Material material { get { return m_Material; } set { m_Material = value; } }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public void RegisterDirtyVerticesCallback(UnityAction action) { dirtyVertices.Add(action); }

        public virtual void SetAllDirty()
        {
            // Only the dirty-vertices callbacks run in this stub, and nothing is rebuilt; Unity's
            // SetAllDirty also raises layout and material dirtiness and queues a canvas rebuild.
            foreach (UnityAction action in dirtyVertices.ToArray()) action();
        }

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public float lineSpacing = 1f;
        public TextAnchor alignment;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public bool preserveAspect;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // What the event system does when the button is tapped.
        public void Press()
        {
            if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;

        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";

        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1f;
        public float minHeight = -1f;
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }
}
