// Stand-in for the Unity engine: CanvasUpdate, ICanvasElement and CanvasUpdateRegistry (queued rebuilds run by Canvas.ForceUpdateCanvases).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Queues layout rebuilds, run shallowest first by PerformUpdate; unlike Unity, there is no
    /// graphic rebuild queue.
    /// </summary>
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public class CanvasUpdateRegistry
    {
        static readonly List<ICanvasElement> s_Layout = new List<ICanvasElement>();
        static bool s_PerformingLayout;

        protected CanvasUpdateRegistry() { }

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { if (!s_Layout.Contains(element)) s_Layout.Add(element); }
        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element) { s_Layout.Remove(element); }
        public static bool IsRebuildingLayout() { return s_PerformingLayout; }

        // As Unity's PerformUpdate for the layout queue: parents first, Prelayout..PostLayout, then LayoutComplete.
        internal static void PerformUpdate()
        {
            s_PerformingLayout = true;
            try
            {
                s_Layout.RemoveAll(e => e == null || e.IsDestroyed());
                s_Layout.Sort((a, b) => Depth(a.transform).CompareTo(Depth(b.transform)));
                // A throwing Rebuild ends the pass, where Unity logs it and continues.
                for (int i = (int)CanvasUpdate.Prelayout; i <= (int)CanvasUpdate.PostLayout; i++)
                    for (int j = 0; j < s_Layout.Count; j++)
                        if (!s_Layout[j].IsDestroyed()) s_Layout[j].Rebuild((CanvasUpdate)i);
                for (int j = 0; j < s_Layout.Count; j++) s_Layout[j].LayoutComplete();
                s_Layout.Clear();
            }
            finally { s_PerformingLayout = false; }
        }

        static int Depth(Transform t) { int d = 0; for (; t != null && t.parent != null; t = t.parent) d++; return d; }
    }
}
