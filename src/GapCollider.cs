using UnityEngine;

public class GapCollider : MonoBehaviour {

	public GameObject gapCollider;
	public string layerName = "MovingObject";
	private int layerID;

	void Start () {
		layerID = LayerMask.NameToLayer(layerName);
	}
	
	void OnTriggerEnter ( Collider other  ){
		Debug.Log("ENTER");
		if(other.gameObject.layer == layerID) {
			gapCollider.SetActive(false);
		}
	}

	void OnTriggerExit ( Collider other  ){
		Debug.Log("EXIT");
        // Only an object of the layer that opened the gap closes it again.
        if(other.gameObject.layer == layerID) {
            gapCollider.SetActive(true);
        }
	}

	void Update () {
	
	}
}
