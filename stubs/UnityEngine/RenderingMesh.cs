// Stand-in for the Unity engine: Mesh, MeshFilter, CombineInstance and BoneWeight (real mesh data, nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
        public float weight0 { get; set; }
        public float weight1 { get; set; }
        public float weight2 { get; set; }
        public float weight3 { get; set; }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        // Arrays are only ever replaced, never written in place, so copies of a Mesh can share them.
        Vector3[] v = new Vector3[0], n = new Vector3[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
        Color[] col = new Color[0];
        Vector4[] tan = new Vector4[0];
        BoneWeight[] bw = new BoneWeight[0];
        Matrix4x4[] bp = new Matrix4x4[0];
        int[][] sub = { new int[0] };
        Bounds box;
        internal MeshFilter owner;

        public Mesh() { }

        static T[] Cp<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Cp(v); } set { v = Cp(value); } }
        public Vector3[] normals { get { return Cp(n); } set { n = Cp(value); } }
        public Vector2[] uv { get { return Cp(uv0); } set { uv0 = Cp(value); } }
        public Vector2[] uv2 { get { return Cp(uv1); } set { uv1 = Cp(value); } }
        public Color[] colors { get { return Cp(col); } set { col = Cp(value); } }
        public Vector4[] tangents { get { return Cp(tan); } set { tan = Cp(value); } }
        public BoneWeight[] boneWeights { get { return Cp(bw); } set { bw = Cp(value); } }
        public Matrix4x4[] bindposes { get { return Cp(bp); } set { bp = Cp(value); } }
        public int vertexCount { get { return v.Length; } }
        public Bounds bounds { get { return box; } set { box = value; } }

        // As Unity: assigning triangles makes one submesh and recalculates the bounds.
        public int[] triangles { get { return sub.SelectMany(t => t).ToArray(); } set { sub = new[] { Cp(value) }; RecalculateBounds(); } }
        public int subMeshCount
        {
            get { return sub.Length; }
            set { int[][] s = new int[Math.Max(value, 0)][]; for (int i = 0; i < s.Length; i++) s[i] = i < sub.Length ? sub[i] : new int[0]; sub = s; }
        }

        public void Clear(bool keepVertexLayout = true)
        {
            v = n = new Vector3[0]; uv0 = uv1 = new Vector2[0]; col = new Color[0]; tan = new Vector4[0];
            bw = new BoneWeight[0]; sub = new[] { new int[0] }; box = new Bounds();
        }
        /// <summary>
        /// Empty body; in Unity this only changes how the mesh's buffers are kept for frequent
        /// updates, not its data.
        /// </summary>
        public void MarkDynamic() { }

        public void RecalculateBounds() { box = Box(v); }

        internal static Bounds Box(IList<Vector3> pts)
        {
            Bounds b = new Bounds();
            if (pts.Count == 0) return b;
            Vector3 lo = pts[0], hi = pts[0];
            foreach (Vector3 p in pts)
            {
                lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            }
            b.center = (lo + hi) * 0.5f; b.size = hi - lo;
            return b;
        }

        static Vector3 Unit(Vector3 a)
        {
            float l = (float)Math.Sqrt(a.x * a.x + a.y * a.y + a.z * a.z);
            return l > 0 ? new Vector3(a.x / l, a.y / l, a.z / l) : a;
        }

        // Per-vertex normal = normalised sum of the (area weighted) normals of the faces using it.
        public void RecalculateNormals()
        {
            Vector3[] r = new Vector3[v.Length];
            foreach (int[] t in sub)
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 a = v[t[i]], e1 = v[t[i + 1]] - a, e2 = v[t[i + 2]] - a;
                    Vector3 f = new Vector3(e1.y * e2.z - e1.z * e2.y, e1.z * e2.x - e1.x * e2.z, e1.x * e2.y - e1.y * e2.x);
                    for (int k = 0; k < 3; k++) r[t[i + k]] = r[t[i + k]] + f;
                }
            for (int i = 0; i < r.Length; i++) r[i] = Unit(r[i]);
            n = r;
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            List<CombineInstance> cs = combine.Where(c => c.mesh != null).ToList();
            var V = new List<Vector3>(); var N = new List<Vector3>(); var U = new List<Vector2>(); var U2 = new List<Vector2>();
            var C = new List<Color>(); var T = new List<Vector4>(); var B = new List<BoneWeight>();
            var merged = new List<int>(); var subs = new List<int[]>();
            foreach (CombineInstance ci in cs)
            {
                Mesh m = ci.mesh; Matrix4x4 x = ci.transform; int off = V.Count, vc = m.v.Length;
                for (int i = 0; i < vc; i++)
                {
                    V.Add(useMatrices ? x.MultiplyPoint3x4(m.v[i]) : m.v[i]);
                    if (m.n.Length == vc) N.Add(useMatrices ? Unit(x.MultiplyVector(m.n[i])) : m.n[i]); else N.Add(new Vector3(0, 0, 0));
                    if (m.tan.Length == vc)
                    {
                        Vector4 t = m.tan[i]; Vector3 d = useMatrices ? Unit(x.MultiplyVector(new Vector3(t.x, t.y, t.z))) : new Vector3(t.x, t.y, t.z);
                        T.Add(new Vector4(d.x, d.y, d.z, t.w));
                    }
                    else T.Add(new Vector4(0, 0, 0, 0));
                    U.Add(m.uv0.Length == vc ? m.uv0[i] : new Vector2(0, 0));
                    U2.Add(m.uv1.Length == vc ? m.uv1[i] : new Vector2(0, 0));
                    C.Add(m.col.Length == vc ? m.col[i] : new Color(1, 1, 1, 1));
                    B.Add(m.bw.Length == vc ? m.bw[i] : new BoneWeight());
                }
                int[] tris = ci.subMeshIndex >= 0 && ci.subMeshIndex < m.sub.Length ? m.sub[ci.subMeshIndex].Select(i => i + off).ToArray() : new int[0];
                if (mergeSubMeshes) merged.AddRange(tris); else subs.Add(tris);
            }
            v = V.ToArray();
            n = cs.Any(c => c.mesh.n.Length > 0) ? N.ToArray() : new Vector3[0];
            tan = cs.Any(c => c.mesh.tan.Length > 0) ? T.ToArray() : new Vector4[0];
            uv0 = cs.Any(c => c.mesh.uv0.Length > 0) ? U.ToArray() : new Vector2[0];
            uv1 = cs.Any(c => c.mesh.uv1.Length > 0) ? U2.ToArray() : new Vector2[0];
            col = cs.Any(c => c.mesh.col.Length > 0) ? C.ToArray() : new Color[0];
            bw = cs.Any(c => c.mesh.bw.Length > 0) ? B.ToArray() : new BoneWeight[0];
            sub = mergeSubMeshes || subs.Count == 0 ? new[] { merged.ToArray() } : subs.ToArray();
            RecalculateBounds();
        }

        internal void CopyFrom(Mesh s)
        {
            v = s.v; n = s.n; uv0 = s.uv0; uv1 = s.uv1; col = s.col; tan = s.tan; bw = s.bw; bp = s.bp; sub = s.sub; box = s.box;
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        public Mesh sharedMesh { get { return shared; } set { shared = value; } }

        // As Unity: the first read makes this filter's own copy of the shared mesh (or a new mesh).
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = new Mesh { owner = this };
                else if ((object)shared.owner != this)
                {
                    Mesh m = new Mesh { name = shared.name + " Instance", owner = this };
                    m.CopyFrom(shared);
                    shared = m;
                }
                return shared;
            }
            set { if (value != null && value.owner == null) value.owner = this; shared = value; }
        }
    }
}
