// Stand-in for the Unity engine: RectTransform (layout data) and RectTransformUtility (orthographic screen maths).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        // Stand-in rule: anchoredPosition IS localPosition.x/y (Unity's value when the anchor reference point sits on
        // the parent's pivot, e.g. centred anchors in a centred parent); the anchors only widen the rect's size.
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // size = sizeDelta + parent size * (anchorMax - anchorMin); the rect is placed around the pivot.
        public Rect rect
        {
            get
            {
                Vector2 s = m_SizeDelta + Mul(ParentSize(), m_AnchorMax - m_AnchorMin);
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Mul(m_SizeDelta, m_Pivot); }
            set { Vector2 o = value - offsetMin; m_SizeDelta -= o; anchoredPosition += Mul(o, Vector2.one - m_Pivot); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Mul(m_SizeDelta, Vector2.one - m_Pivot); }
            set { Vector2 o = value - offsetMax; m_SizeDelta += o; anchoredPosition += Mul(o, m_Pivot); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 p = ParentSize();
            if (axis == Axis.Horizontal) m_SizeDelta.x = size - p.x * (m_AnchorMax.x - m_AnchorMin.x);
            else m_SizeDelta.y = size - p.y * (m_AnchorMax.y - m_AnchorMin.y);
        }

        Vector2 ParentSize() { var p = parent as RectTransform; if (p == null) return Vector2.zero; Rect r = p.rect; return new Vector2(r.width, r.height); }
        static Vector2 Mul(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorld(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 p;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out p) && rect.rect.Contains(p);
        }

        // Orthographic ray from the screen point (no camera = overlay: screen pixels are world units) along the view
        // direction, intersected with the rect's plane.
        static bool ScreenPointToWorld(RectTransform rect, Vector2 sp, Camera cam, out Vector3 world)
        {
            Vector3 o = cam == null ? new Vector3(sp.x, sp.y, -100f) : cam.ScreenToWorldPoint(new Vector3(sp.x, sp.y, 0f));
            Vector3 d = cam == null ? Vector3.forward : cam.transform.forward, n = rect.forward;
            float den = Dot(d, n);
            world = Vector3.zero;
            if (Math.Abs(den) < 1e-6f) return false;
            world = o + d * (Dot(rect.position - o, n) / den);
            return true;
        }
        static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    }
}
