/*
 * Assigns consecutive sorting orders to child renderers in GetComponentsInChildren order, so the
 * last renderer gets orderStartValue. In the editor, Update reapplies this every frame, so
 * hierarchy changes show at once.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SortByHierarchy : MonoBehaviour
{

    public int orderStartValue = 0;
    public SortingLayers sortingLayer = SortingLayers.Default;

    void Start()
    {
        Renderer[] rends = GetComponentsInChildren<Renderer>();

        for (int i = 0; i < rends.Length; i++)
        {
            rends[i].sortingLayerName = sortingLayer.ToString();
            // For example, orderStartValue 0 with three renderers gives -2, -1 and 0.
            rends[i].sortingOrder = (orderStartValue - rends.Length) + i + 1;
        }
    }

    void Update()
    {
        // In play mode this is skipped, so orders are set only once, in Start.
        if (!Application.isPlaying)
        {
            Renderer[] rends = GetComponentsInChildren<Renderer>();

            for (int i = 0; i < rends.Length; i++)               
            {
                rends[i].sortingLayerName = sortingLayer.ToString();
                rends[i].sortingOrder = (orderStartValue - rends.Length) + i + 1;
            }
        }
    }

    public enum SortingLayers
    {
        NPC = 0,
        NPC2 = 1,
        EnvironmentOverlay = 2,
        NPC3 = 3,
        EnvironmentOverlay2 = 4,
        Player = 5,
        Bones = 6,
        Controls = 7,
        Default = 8
    }
}
