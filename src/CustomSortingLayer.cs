/*
 * Applies a chosen sorting layer and order to this object's Renderer. The enum member's name is
 * used as the layer name, so each member must match a sorting layer spelled the same way. Outside
 * play mode, Update copies inspector edits across every frame; in play mode only Start and
 * UpdateLayer apply them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomSortingLayer : MonoBehaviour {
    public enum SortingLayers {
        NPC, NPC2, EnvironmentOverlay, NPC3, EnvironmentOverlay2, Player, Bones, Controls, Default
    }

    public SortingLayers sortingLayer;

    public int sortingOrder;

    // Use this for initialization
    private void Start () {
        GetComponent<Renderer>().sortingLayerName = sortingLayer.ToString();
        GetComponent<Renderer>().sortingOrder = sortingOrder;
    }
	
    // Update is called once per frame
    private void Update () {
        if (!Application.isPlaying && sortingLayer.ToString() != GetComponent<Renderer>().sortingLayerName) {
            GetComponent<Renderer>().sortingLayerName = sortingLayer.ToString();
        }

        if (!Application.isPlaying && GetComponent<Renderer>().sortingOrder != sortingOrder) {
            GetComponent<Renderer>().sortingOrder = sortingOrder;
        }
    }

    public void UpdateLayer() {
        GetComponent<Renderer>().sortingLayerName = sortingLayer.ToString();
        GetComponent<Renderer>().sortingOrder = sortingOrder;
    }

    private void OnMindEnter() {
        UpdateLayer();
    }
}
