/*
 * Sets the sorting layer of every Puppet2D_SortingLayer object's Renderer under this object to the
 * given name.
 */
using UnityEngine;

public class SwapSortingLayer : MonoBehaviour {
    private void ChangeSortingLayer(string layerName) {
        Puppet2D_SortingLayer[] sort = GetComponentsInChildren<Puppet2D_SortingLayer>();

        foreach (Puppet2D_SortingLayer child in sort) {
            child.transform.GetComponent<Renderer>().sortingLayerName = layerName;
        }
    }
}
