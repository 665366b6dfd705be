/*
 * Boots the game. Start stores the component as the static instance and runs Setup, which creates
 * core services, sets a fullscreen resolution, hides the cursor and initializes the cloud
 * provider. StartGame then prepares menus, input and storage, and either loads the first level or
 * opens the menu, depending on saved progress. When the provider is CloudOnce, StartGame is
 * triggered by the cloud's load-complete event through AfterCloudInitialized instead of by Setup.
 */
using UnityEngine;
using SmartLocalization;
using Trollpants.CloudOnce;
using RenbeVo;

public class Startup : MonoBehaviour {

    public bool markAllLevelsAsDone;

	public enum GFXQuality {
        Mobile,
        Desktop
    }
    /// <summary>
    /// Setup overwrites this with Mobile, so Desktop holds only until Setup runs.
    /// </summary>
    public static GFXQuality gfxQuality = GFXQuality.Desktop;


    /// <summary>
    /// StartGame reads markAllLevelsAsDone through this, so Start must have run before StartGame.
    /// </summary>
    private static Startup instance;

    void Start() {
        instance = this;
        Setup();
    }

    private void Setup() {
        EventSystemInstance.Create();
        LanguageManager.Instantiate();
        KeyLayoutInspector.Initialize();
		Win8ScreenOrientation.SetScreenOrientationToLandscape();

        if (Debug.isDebugBuild) {
            DebugBuildInfo.Inititalize();
        }

        int[] resolution = GetActiveResolution();

        Screen.SetResolution(resolution[0], resolution[1], true);
        gfxQuality = GFXQuality.Mobile;

        Lighting2D.lightmapSize = new Vector2(256, 128);

        // A value of 0 turns off vertical sync.
        QualitySettings.vSyncCount = 0;



        // Passing false hides and locks the cursor.
        SetMouseCursor(false);

        InitializeCloudProvider();
        // InitCloudOnce sets the provider to CloudOnce, so in that case the start waits for the
        // cloud callback.
        if(m_cloudProvider != CloudProvider.CloudOnce) {
            StartGame();
        }
	}

    /// <summary>
    /// Halves both dimensions when either exceeds 1920 by 1080. For example, 2560x1440 gives
    /// 1280x720, and 1920x1200 gives 960x600 because the height alone is over the limit.
    /// </summary>
    public static int[] GetActiveResolution()
    {
        if (Screen.width > 1920 || Screen.height > 1080)
        {
            return new int[] { (int)(Screen.width * 0.5f), (int)(Screen.height * 0.5f) };
        }
        else
        {
            return new int[] { Screen.width, Screen.height };
        }
    }

	public static void StartGame() {
        if(PlayerPrefs.GetInt("SubtitlesInitialized", 0) == 0) { // do this once per machine, unless the playerprefs are erased
            PlayerPrefs.SetInt("SubtitlesInitialized", 1);
            SubtitlesCore.showSubtitles = true;
        }

        MenuActivator.Initialize(true);
        InputManager.SetupControls();
        StorageInspector.InstantiateInspector();
        if(instance.markAllLevelsAsDone) {
            ProgressManager.SetAllPlayed();
        }
        ScreenJoystick[] joysticks = FindObjectsOfType<ScreenJoystick>();
        int[] resolution = GetActiveResolution();
        foreach(ScreenJoystick j in joysticks)
        {
            j.UpdateTouchzone(resolution);
        }
        // Missing last-played progress or an empty pCollection counts as a fresh start and loads
        // the first level of lCollection; empty level data only logs an error.
        if(ProgressManager.GetLastPlayedGUID()==null || ProgressManager.pCollection.chapters.Count==0) {
            if(ProgressManager.lCollection.chapters.Count>0) {
                if(ProgressManager.lCollection.chapters[0].levels.Count>0) {
                    SceneLoader.Loader.Load(ProgressManager.lCollection.chapters[0].levels[0].id, Lighting2D.ReInitialize);
                } else {
                    Debug.LogError("The level collection does not contain any levels in the first chapter");
                }
            } else {
                Debug.LogError("The level collection does not contain any chapters");
            }
        } else {
            MenuActivator.OpenMenu();
        }
    }

    /// <summary>
    /// The success flag is not checked, so the game starts either way.
    /// </summary>
    public static void AfterCloudInitialized( bool success ) {
        StartGame();
    }

    public static void SetMouseCursor( bool activate = true  ) {
        if ( !activate ) {
            Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
        } else {
            Cursor.visible = true; 
			Cursor.lockState = CursorLockMode.None;
		}
	}

    public enum CloudProvider { Uninitialized, None, LocalStorage, Steam, CloudOnce }
    public static CloudProvider m_cloudProvider = CloudProvider.Uninitialized;

    public static CloudProvider InitializeCloudProvider() {
        // Later calls return the chosen provider without repeating setup.
        if(m_cloudProvider!=CloudProvider.Uninitialized) {
            return m_cloudProvider;
        }

        Achievements.Setup();

        return InitCloudOnce();
    }

    static CloudProvider InitSteam() {
        SteamManager.InstantiateManager();
        m_cloudProvider = CloudProvider.Steam;
        return m_cloudProvider;
    }

    static CloudProvider InitCloudOnce() {

        CloudOnceAgent cloudOnceAgent = new CloudOnceAgent();
        Achievement.Agent = cloudOnceAgent;
        // Handlers run in subscription order, so the agent syncs before StartGame.
        Cloud.Provider.OnCloudLoadComplete += cloudOnceAgent.Sync;
        Cloud.Provider.OnCloudLoadComplete += AfterCloudInitialized;
        Cloud.Provider.Initialize(true);
        m_cloudProvider = CloudProvider.CloudOnce;

		Debug.Log("init cloudonce");
		
        return m_cloudProvider;
    }

}
