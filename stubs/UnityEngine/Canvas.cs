// Stand-in for the Unity engine: Canvas, CanvasGroup, CanvasRenderer, ICanvasRaycastFilter, RenderMode (data only, nothing drawn).
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] int m_SortingOrder;
        [SerializeField] Camera m_Camera;
        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public static void ForceUpdateCanvases() { UI.CanvasUpdateRegistry.PerformUpdate(); }
    }

    public sealed class CanvasGroup : Component, ICanvasRaycastFilter
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        /// <summary>
        /// Here alpha is only stored: nothing multiplies child graphics by it, as Unity's
        /// CanvasGroup does.
        /// </summary>
        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return m_BlocksRaycasts; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
    }
}
