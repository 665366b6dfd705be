/*
 * Gives every Renderer under this object the same sorting layer and order in Start.
 * ExecuteInEditMode makes this run in the editor too.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SetSorting : MonoBehaviour {

    public int sortingOrder = 0;
    public SortingLayers sortingLayer = SortingLayers.Default;

    void Start()
    {
        Renderer[] rends = GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in rends)
        {
            // We'll just populate the sorting order for our behind focus layer
            rend.sortingLayerName = sortingLayer.ToString();
            rend.sortingOrder = sortingOrder;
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
