/*
 * Keeps a background plane sized to a base object's scale, both in edit mode and during play in
 * the editor. It does this by moving selected vertices of a copy of a mesh loaded from Resources,
 * then placing the plane at half the scaled size. The mesh is rebuilt only when the base scale or
 * scaleOffset changes, and the plane is only repositioned when zOffset alone changes.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ScaleBGPlane : MonoBehaviour
{
    [HideInInspector]
    public Mesh originalPlaneMesh;
    [HideInInspector]
    public Mesh planeMesh;
    [HideInInspector]
    public GameObject planeGameObject;
    [HideInInspector]
    public GameObject baseGameObject;
    [HideInInspector]
    public float _zOffset;
    private Vector3 _scale;
    [HideInInspector]
    public float _scaleOffset;
    public float zOffset = -1;
    public float scaleOffset = 1;
    /// <summary>
    /// RIGHT and TOP hold 1-based vertex indices paired by position. Both have 22 entries, and the
    /// loop indexes RIGHT by TOP's length.
    /// </summary>
    public static int[] RIGHT = { 42, 15, 14, 13, 12, 16, 30, 4, 31, 34, 40, 10, 9, 8, 1, 41, 11, 38, 26, 5, 37, 27 };
    public static int[] TOP = { 4, 40, 10, 9, 8, 1, 41, 34, 5, 37, 27, 28, 36, 6, 44, 2, 24, 23, 22, 21, 32, 33 };


    private Mesh CopyMesh(Mesh original)
    {
        Mesh newMesh = Instantiate(original);
        newMesh.name = "Copied Mesh";
        return newMesh;
    }

    private void CopyPlaneMesh()
    {
        planeMesh = CopyMesh(originalPlaneMesh);
        // The copy becomes the shared mesh, so vertex edits do not change the loaded source mesh.
        planeGameObject.GetComponent<MeshFilter>().sharedMesh = planeMesh;
    }

    private void ChangePlaneMeshVertices()
    {
        // Vertices are read fresh from the source mesh on every rebuild, so offsets do not pile
        // up. Indices that appear in both arrays move on both axes.
        Vector3[] vertices = originalPlaneMesh.vertices;
        for (int i = 0; i < TOP.Length; i++)
        {
            int j = TOP[i] - 1;
            int k = RIGHT[i] - 1;
            // With base scale 3 and scaleOffset 1, TOP vertices move by +3 on y and RIGHT vertices
            // by -3 on x.
            vertices[j] = vertices[j] + (1 - (baseGameObject.transform.localScale.y + scaleOffset)) * new Vector3(0, 1, 0) * (-1);
            vertices[k] = vertices[k] + (1 - (baseGameObject.transform.localScale.x + scaleOffset)) * new Vector3(1, 0, 0);
        }
        planeMesh.vertices = vertices;
        planeMesh.RecalculateNormals();
        planeMesh.RecalculateBounds();
    }

    private void SetOriginalPlaneMesh(string path = "Meshes/Background Plane x4")
    {
        GameObject o = Resources.Load(path, typeof(GameObject)) as GameObject;
        originalPlaneMesh = Instantiate(o.GetComponent<MeshFilter>().sharedMesh);
    }

    private void UpdatePlaneMesh()
    { 
        if (baseGameObject.transform.localScale != _scale || scaleOffset != _scaleOffset)
        {
            _scale = baseGameObject.transform.localScale;
            _scaleOffset = scaleOffset;
            // The plane's scale is reset to 1, so its size comes only from the edited vertices.
            planeGameObject.transform.localScale = new Vector3(1, 1, 1);
            ChangePlaneMeshVertices();
            planeGameObject.transform.localPosition = new Vector3((baseGameObject.transform.localScale.x + scaleOffset) / 2, (-1) * (baseGameObject.transform.localScale.y + scaleOffset) / 2, zOffset);
        }
        else if (zOffset != _zOffset)
        {
            _zOffset = zOffset;
            planeGameObject.transform.localPosition = new Vector3((baseGameObject.transform.localScale.x + scaleOffset) / 2, (-1) * (baseGameObject.transform.localScale.y + scaleOffset) / 2, zOffset);
        }
    }
    private void Start()
    {
        // Runs in edit mode and during play in the editor; in a built player that is playing,
        // neither Start nor Update changes anything.
        if(Application.isPlaying == false || Application.isEditor)
        {
            if (planeGameObject == null)
            {
                planeGameObject = transform.Find("Background").gameObject;
            }
            if(originalPlaneMesh == null)
            {
                SetOriginalPlaneMesh();
            }
            if(baseGameObject == null)
            {
                baseGameObject = transform.Find("Base").gameObject;
            }
            CopyPlaneMesh();
            UpdatePlaneMesh();
        }
    }
    private void Update()
    {
        if (Application.isPlaying == false || Application.isEditor)
        {
            UpdatePlaneMesh();
        }
    }
}
