// Stand-in for the Unity engine: Camera, renderers, TextMesh and GUIText (data holders; the camera's screen/world maths is real).
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float fixedAspect = float.NaN;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
        }
        public int pixelWidth { get { return (int)Math.Round(pixelRect.width); } }
        public int pixelHeight { get { return (int)Math.Round(pixelRect.height); } }
        public float aspect
        {
            get { if (!float.IsNaN(fixedAspect)) return fixedAspect; Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; }
            set { fixedAspect = value; }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        // Set while the frame loop sends this camera's render messages, else null.
        public static Camera current { get; internal set; }

        // position.z is the distance in front of the camera; orthographic uses orthographicSize,
        // perspective the frustum height at that distance.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = pixelRect;
            float vx = p.width != 0 ? (position.x - p.x) / p.width : 0f, vy = p.height != 0 ? (position.y - p.y) / p.height : 0f;
            float halfH = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
            float halfW = halfH * aspect;
            Transform t = transform;
            return t.position + t.right * ((vx * 2f - 1f) * halfW) + t.up * ((vy * 2f - 1f) * halfH) + t.forward * position.z;
        }

        /// <summary>
        /// Empty body: nothing is drawn, unlike Unity, which renders the camera's view into its
        /// target.
        /// </summary>
        public void Render() { }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always true here, unlike Unity, where a renderer is visible only while some camera sees
        /// it.
        /// </summary>
        public bool isVisible { get { return true; } }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Independent of sortingLayerName here, unlike Unity, where setting the name or the ID
        /// also changes the other.
        /// </summary>
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }

        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); } }
        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { Material[] a = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1]; a[0] = value; shared = a; }
        }

        // As Unity: reading material/materials gives this renderer its own copies of the shared materials.
        Material Own(Material m)
        {
            if (m == null || (object)m.owner == this) return m;
            return new Material(m) { name = m.name + " (Instance)", owner = this };
        }
        public Material material
        {
            get { Material m = sharedMaterial, o = Own(m); if (!ReferenceEquals(m, o)) sharedMaterial = o; return o; }
            set { if (value != null && value.owner == null) value.owner = this; sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { Material[] a = new Material[shared.Length]; for (int i = 0; i < a.Length; i++) a[i] = Own(shared[i]); shared = a; return (Material[])a.Clone(); }
            set { sharedMaterials = value; }
        }

        internal virtual Mesh BoundsMesh { get { return null; } }

        // World AABB of the mesh bounds (MeshRenderer/SkinnedMeshRenderer), else a box of lossyScale at the position.
        public Bounds bounds
        {
            get
            {
                Transform t = transform; Mesh m = BoundsMesh;
                if (m == null)
                {
                    Bounds b = new Bounds(); Vector3 s = t.lossyScale;
                    b.center = t.position; b.size = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                    return b;
                }
                Bounds mb = m.bounds; Vector3 c = mb.center, e = mb.extents;
                Vector3[] corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                    corners[i] = t.TransformPoint(new Vector3(c.x + ((i & 1) != 0 ? e.x : -e.x), c.y + ((i & 2) != 0 ? e.y : -e.y), c.z + ((i & 4) != 0 ? e.z : -e.z)));
                return Mesh.Box(corners);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh BoundsMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] boneList = new Transform[0];
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get { return (Transform[])boneList.Clone(); } set { boneList = value == null ? new Transform[0] : (Transform[])value.Clone(); } }
        internal override Mesh BoundsMesh { get { return sharedMesh; } }
        // No skinning here: the baked mesh is the shared mesh in its bind pose.
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) mesh.CopyFrom(sharedMesh); }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public float characterSize { get; set; } = 1f;
        public int fontSize { get; set; }
    }

    public class GUIElement : Behaviour { }

    public class GUIText : GUIElement
    {
        public string text { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public Vector2 pixelOffset { get; set; }
    }
}
