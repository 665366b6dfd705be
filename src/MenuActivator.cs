/*
 * Opens and closes a pause menu. Opening hides every active root object except a set of service
 * objects and shows a persistent menu prefab; closing restores the hidden objects. All state is
 * static and shared, and Initialize creates the single persistent component whose Update watches
 * the menu buttons and the one-shot open flag. OpenMenu and CloseMenu also save and restore music,
 * pause and resume voice, and reset time scale and lighting.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuActivator : MonoBehaviour 
{
    private static bool _triggerOpenMenu = false;
    /// <summary>
    /// Reading the flag clears it, so each time it is set, only one read sees true.
    /// </summary>
    public static bool triggerOpenMenu { get { bool val = _triggerOpenMenu; _triggerOpenMenu = false; return val; } set { _triggerOpenMenu = value; } }

    public static string menuPrefabName = "Prefabs/MainMenu";
    private static GameObject menuGO = null;
    private static MenuActivator _instance = null;

    private static bool canOpenMenuWithKey = true;

    /// <summary>
    /// The root objects that OpenMenu hid. CloseMenu reactivates exactly these, so objects created
    /// while the menu is open are left untouched.
    /// </summary>
    private static List<GameObject> rootGameObjectsCache = new List<GameObject>();

    public static bool inClosingState = false;
    public static bool bActive = false;
    
    public static void Initialize(bool activate = true)
    {
        // A second call does nothing, so only one manager exists across scene loads.
        if (_instance == null)
        {
            GameObject go = new GameObject();
            DontDestroyOnLoad(go);
            go.name = "MenuManager";

            _instance = go.AddComponent<MenuActivator>();

            if (Input.touchSupported)
            {
                UITriggerOpenMenu.Initialize();
            }

        }
    }

    public static void CanOpenMenuWithKey(bool inState)
    {
        canOpenMenuWithKey = inState;
    }

    private static List<GameObject> GetRootGameObjects()
    {
        List<GameObject> rootObjects = new List<GameObject>();
        // FindObjectsOfType returns only active objects, including ones kept with
        // DontDestroyOnLoad.
        foreach (Transform t in FindObjectsOfType<Transform>())
        {
            if (t.parent == null && t.gameObject.activeSelf)
                rootObjects.Add(t.gameObject);
        }
        return rootObjects;
    }

    private static void EnableGameObjects(List<GameObject> gameObjects, bool inState)
    {
        foreach (var go in gameObjects)
        {
            // Skips the menu, this manager, destroyed entries and objects whose names match these
            // service names, so those stay active while the scene is hidden.
            if (go != menuGO && go != _instance.gameObject && go != null && go.name != "InputManager"
                     && !go.name.Contains("audioManager") && !go.name.Contains("SceneLoader") && !go.name.Contains("LoadingBar") && !go.name.Contains("Touchpad")
                     && !go.name.Contains("LanguageManager") && !go.name.Contains("LanguageSystem") && !go.name.Contains("EventSystem") && !go.name.Contains("XboxSuspendHandler")
                     && !go.name.Contains("Chartboost") && !go.name.Contains("SteamManager"))
            {
                go.SetActive(inState);
            }
        }
    }

    public static void CloseMenu(bool reInitializeLighting = false)
    {
        
        // This is set even when no menu is open.
        inClosingState = true;
        if (menuGO != null && bActive)
        {
            canOpenMenuWithKey = true;

            menuGO.SetActive(false);
            EnableGameObjects(rootGameObjectsCache, true);
            bActive = false;

            if (reInitializeLighting)
            {
                Lighting2D.ReInitialize();
            }
            
            // Resumes music saved by OpenMenu at 0.5 unless it still plays; with none saved, music is stopped.
            if (AudioManager.Instance().GetSavedMusic() != null)
            {
                if (!AudioManager.Instance().IsMusicPlaying(AudioManager.Instance().GetSavedMusic()))
                    AudioManager.Instance().PlayMusic(AudioManager.Instance().GetSavedMusic(), 0.5f, true);
            }
            else
            {
                AudioManager.Instance().PlayMusic(null, 0f, false);
            }
            AudioManager.Instance().ResumeVoice();
            InputManager.EnableScreenJoysticks();
        }
    }

    public static void OpenMenu()
    {
        inClosingState = false;
        
        if (bActive)
        {
            
            return;
        }

        bActive = true;
       
        canOpenMenuWithKey = true;

        InputManager.Disable();

        // Restores normal speed with the matching 0.02 second physics step, so the menu runs even
        // if the game was slowed or stopped.
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
        AudioManager.Instance().SaveMusic();
        AudioManager.Instance().PauseVoice();
       
        // Taken before the menu is created, so the menu itself is not cached.
        rootGameObjectsCache = GetRootGameObjects();

        EnableGameObjects(rootGameObjectsCache, false);

        if (menuGO == null)
        {
            // Loaded from Resources once and kept across scenes; later opens reuse the same
            // object.
            menuGO = Instantiate(Resources.Load(menuPrefabName), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            DontDestroyOnLoad(menuGO);
        }

        menuGO.SetActive(true);

        Lighting2D.ReInitialize();
    }

	void Update () 
    {
        // triggerOpenMenu is read last, so it is consumed only when neither button fired this
        // frame.
        if (InputManager.GetButtonDown("TriggerMenu") || ((UIMenu.activeState == 0 && InputManager.GetButtonDown("Menu")) || triggerOpenMenu))
        {
            // Nothing happens while the first scene of the build is loaded.
            if (Application.loadedLevel == 0)
                return;

            if (bActive)
            {
                // Closing by button waits until both UIMenu and LeaveGame report inactive.
                if (UIMenu.inactive && LeaveGame.inactive)
                {
                    CloseMenu(true);
                }
            }
            else
            {
                if (!canOpenMenuWithKey)
                    return;

                OpenMenu();
            }
        }
	}
}
