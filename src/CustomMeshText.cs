/*
 * Builds a line of 3D text by cloning one mesh per character from the charset's children, found by
 * child name, with the child named "default" used for any character not found. Awake fills that
 * lookup, so it must run before the first build. Update rebuilds whenever text or spacing differs
 * from the values saved by the last build. With localization on, text is taken from the language
 * system's values by key on enable and after each language change. A build clears the container,
 * lays the letters out left to right, then can merge them, set their sorting and tint them.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class CustomMeshText : MonoBehaviour {

	private Vector3 _scale = Vector3.zero;
	public string key = "menu.selection.";
	public Transform charset;
	public Transform container;
	public float spacing = 5.0f;

	public string text;
	private string _text;

	private float _spacing;
	public bool combineInstances;
	private Dictionary<string, GameObject> letters;

	//Localization
	[Divider(2, 3, 3)]
	public bool useLocalizationSystem;

	//Fade Shatterizer
	[Divider(2, 3, 3)]
	public FadeShatterizer shatterizer;

	//Sorting
	[Divider(2, 3, 3)]
	public bool setSorting;
	public int sortingOrder;
	public CustomSortingLayer.SortingLayers sortingLayer;
	
	//Color
	[Divider(2, 3, 3)]
	public bool changeColor;
	public Color color = Color.white;
	private Material colorMaterial;


	void OnEnable()
	{
		if(!useLocalizationSystem) return;

		OnChange(LanguageSystem.Instance.languageValues);
		LanguageSystem.Instance.OnChange += OnChange;
	}

	void OnDisable()
	{	
		if(!useLocalizationSystem) return;
		if(LanguageSystem.Instance == null) return;
	
		LanguageSystem.Instance.OnChange -= OnChange;
	}

	void OnChange (Dictionary<string, string> languageValues)
	{
		// An empty key leaves the text as set in the inspector.
		if(!string.IsNullOrEmpty(key)) {
			text = languageValues[key];
		}
	}

	void Awake () {
		letters = new Dictionary<string, GameObject>();

		for (int i = 0; i < charset.childCount; i++) {
			Transform child = charset.GetChild(i);
			letters.Add(child.name, child.gameObject);
		}


		if(container == null) {
			container = transform;
		}
	}

	void CreateText() {
		for (int i = 0; i < container.childCount; i++) {
			Destroy(container.GetChild(i).gameObject);
		}

		// The scale is stored and set to one so the letter offsets, and the world matrices the
		// merge reads, exclude it; it is put back after the letters are done.
		_scale = container.localScale;
		container.localScale = Vector3.one;

		Vector3 position = Vector3.zero;

		List<GameObject> gameObjects = new List<GameObject>();

		for (int i = 0; i < text.Length; i++) {
			string ch = text[i].ToString();
			GameObject go;
			if(!letters.ContainsKey(ch)) {
				go = Instantiate(letters["default"]);
			} else {
				go = Instantiate(letters[ch]);
			}

			go.transform.parent = container;
			MeshFilter  filter = go.GetComponent<MeshFilter>();
			if(i > 0) {
				// The cursor ends after the previous letter plus the gap, so each letter is
				// centred half its own width further on. For example, with half-widths 0.2 then
				// 0.3 and spacing 5, the second letter sits at 0.2 + 0.005 + 0.3 = 0.505.
				position = new Vector3(position.x + filter.sharedMesh.bounds.extents.x, 0, 0);
			}
			go.transform.localPosition = position;
			go.transform.localRotation = Quaternion.Euler(270, 180, 0);
			position = new Vector3(position.x + filter.sharedMesh.bounds.extents.x + spacing / 1000.0f, 0, 0);
			gameObjects.Add(go);
		}

		if(combineInstances) {
			CombineInstances(gameObjects);
		}

		if(setSorting) {
			SetSorting();
		}

		if(changeColor) {
			ChangeColor();
		}

		container.localScale = _scale;

		if(shatterizer != null) {
			shatterizer.Restart();
		}

		// Saving these only after the build stops Update from rebuilding again until one of them
		// changes.
		_spacing = spacing;
		_text = text;
	}

	void ChangeColor() {
		Material material = null;
		for (int i = 0; i < container.childCount; i++) {
			Renderer letterRenderer = container.GetChild(i).gameObject.GetComponent<Renderer>();
			if(i == 0) {
				// One copy of the first letter's material is tinted and shared by every letter.
				material = new Material(letterRenderer.sharedMaterial);
				material.color = color;
				// The copy made by the last rebuild goes with its letters.
				if(colorMaterial != null) Destroy(colorMaterial);
				colorMaterial = material;
			}

			letterRenderer.sharedMaterial = material;
		}
	}

	void SetSorting() {
		for (int i = 0; i < container.childCount; i++) {
			Renderer letterRenderer = container.GetChild(i).gameObject.GetComponent<Renderer>();
			letterRenderer.sortingLayerName = sortingLayer.ToString();
			letterRenderer.sortingOrder = sortingOrder;
		}
	}

	void CombineInstances(List<GameObject> gameObjects) {
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		Material material = null;

		for (int i = 0; i < gameObjects.Count; i++) {
			GameObject go = gameObjects[i];
			CombineInstance ci = new CombineInstance();
			MeshFilter filter =  go.GetComponent<MeshFilter>();

			if(i == 0) {
				 material = go.GetComponent<MeshRenderer>().sharedMaterial;
			}

			ci.mesh = filter.sharedMesh;
			// Each letter's vertices are baked into the merged mesh in world space, and the whole
			// mesh is drawn with the first letter's material.
			ci.transform = filter.transform.localToWorldMatrix;

			combineInstances.Add(ci);
			// The combined mesh replaces the letter, so it is not drawn twice.
			Destroy(go);
		}

		GameObject result = new GameObject();
		result.name = text;
		result.transform.parent = container;
		MeshFilter meshFilter = result.AddComponent<MeshFilter>();
		meshFilter.mesh = new Mesh();
		meshFilter.mesh.CombineMeshes(combineInstances.ToArray());
		MeshRenderer mr = result.AddComponent<MeshRenderer>();
		mr.sharedMaterial = material;
	}

	void Update () {
		if(text != _text || spacing != _spacing) {
			CreateText();
		}
	}
}
