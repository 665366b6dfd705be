/*
 * Creates one copy of a debug prefab from Resources on the first Inititalize call and keeps it
 * across scene loads. The copy shows the loaded scene's name in its HeaderElement and updates it
 * whenever the scene changes.
 */
using UnityEngine;

public class DebugBuildInfo : MonoBehaviour {

	private HeaderElement ui;
	private static DebugBuildInfo instance;

	private static string resource = "DebugInfo/ui_debugInfo";

	public static void Inititalize() {
		if(instance == null) {
			GameObject prefab = Resources.Load(resource, typeof(GameObject)) as GameObject;
			instance = GameObject.Instantiate(prefab).GetComponent<DebugBuildInfo>();
			DontDestroyOnLoad(instance.transform.gameObject);
		}
	}
	
	void Start () {
		ui = GetComponent<HeaderElement>();
	}
	
	void Update () {
		if(Application.loadedLevelName != ui.text) {
			ui.text = Application.loadedLevelName;
		}
	}
}
