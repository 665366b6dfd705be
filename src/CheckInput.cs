using UnityEngine;

/// <summary>
/// This class is an example of how to use InputMaster.
/// Attach this script to any game object you want to know
/// details of a connected/active controller.
/// </summary>
public class CheckInput : MonoBehaviour
{
    public int numGamepads;
    public GameObject[] xbox360_visuals=new GameObject[0];
    public GameObject[] playstation_visuals=new GameObject[0];
    public GameObject[] keyboard_visuals=new GameObject[0];
	public GameObject[] touch_visuals=new GameObject[0];
	public bool disguiseAsTouch=false;

	private bool _hasActiveController=false;

	void SetAll(GameObject[] gos,bool b=true)
	{
		foreach(GameObject go in gos)
			if(go!=null)
				go.SetActive(b);
	}

	void Start()
	{
		// Turn off our visualizations
		if(touch_visuals.Length>0)	SetAll(touch_visuals,false);
		if(keyboard_visuals.Length>0)	SetAll(keyboard_visuals,false);
		if(playstation_visuals.Length>0)	SetAll(playstation_visuals,false);
		if(xbox360_visuals.Length>0)		SetAll(xbox360_visuals,false);

		// Now decice what to turn ON
		if(ControllerInspector.hasActiveController)
		{
			ControllerProfile profile=ControllerInspector.current;
			// Any controller whose profile name does not contain "Playstation" falls back to the
			// Xbox visuals.
			if(profile.profileName.Contains("Playstation"))
				SetAll(playstation_visuals);
			else SetAll(xbox360_visuals);
		}
		else
		{
			if(Input.touchSupported || (Application.isEditor && disguiseAsTouch))
				SetAll(touch_visuals);
			else SetAll(keyboard_visuals);
		}
	}

    void Update()
    {
		if(ControllerInspector.hasActiveController!=_hasActiveController)
		{
			_hasActiveController=ControllerInspector.hasActiveController;
			// Start is called again whenever the controller state changes, so the visuals switch
			// over while the game runs.
			Start();
		}
    }
}
