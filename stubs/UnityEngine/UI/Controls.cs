// Stand-in for the Unity engine: Selectable, Button, Slider, ScrollRect (values and events; the host clicks with onClick.Invoke()).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        /// <summary>
        /// Only the interactable flag counts in this stub, while Unity's Selectable also refuses
        /// interaction when an enclosing CanvasGroup disallows it.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
        /// <summary>
        /// Unity's button also plays its pressed transition on submit, but this stub only invokes
        /// the click.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value, true); } } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value, true); } } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value, true); } } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.Clamp01((value - m_MinValue) / (m_MaxValue - m_MinValue)); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// This stub has no dragging, scroll wheel, inertia, elasticity or scrollbars, unlike Unity's
    /// ScrollRect; it only reads and moves the normalized position.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        float GetNormalized(int axis)
        {
            float vMin, vSize, cMin, cSize;
            if (!Bounds(axis, out vMin, out vSize, out cMin, out cSize)) return 0f;
            if (cSize <= vSize) return vMin > cMin ? 1f : 0f;
            return (vMin - cMin) / (cSize - vSize);
        }

        // As Unity: the content moves (in the view's space) so that its hidden part is split value : (1 - value).
        void SetNormalized(float value, int axis)
        {
            float vMin, vSize, cMin, cSize;
            if (!Bounds(axis, out vMin, out vSize, out cMin, out cSize)) return;
            float delta = vMin - value * (cSize - vSize) - cMin;
            if (Math.Abs(delta) <= 0.01f) return;
            Vector3 p = m_Content.localPosition;
            if (axis == 0) p.x += delta; else p.y += delta;
            m_Content.localPosition = p;
        }

        // View rect and content bounds along one axis in the view's local space; a content smaller than the view is
        // widened to the view's size around its pivot, as Unity does.
        bool Bounds(int axis, out float vMin, out float vSize, out float cMin, out float cSize)
        {
            vMin = vSize = cMin = cSize = 0f;
            if (m_Content == null) return false;
            RectTransform view = m_Viewport != null ? m_Viewport : transform as RectTransform;
            if (view == null) return false;
            Rect vr = view.rect, cr = m_Content.rect;
            Vector3 a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.x, cr.y, 0f)));
            Vector3 b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.x + cr.width, cr.y + cr.height, 0f)));
            float lo = axis == 0 ? Math.Min(a.x, b.x) : Math.Min(a.y, b.y), hi = axis == 0 ? Math.Max(a.x, b.x) : Math.Max(a.y, b.y);
            vMin = axis == 0 ? vr.x : vr.y; vSize = axis == 0 ? vr.width : vr.height;
            cMin = lo; cSize = hi - lo;
            float excess = vSize - cSize;
            if (excess > 0f) { cMin -= excess * (axis == 0 ? m_Content.pivot.x : m_Content.pivot.y); cSize = vSize; }
            return true;
        }
    }
}
