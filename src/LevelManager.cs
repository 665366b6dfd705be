/*
 * Runs one level as a singleton: it holds the gravity vector, freezes and unfreezes the
 * physics-simulated objects, and drives the shatter effects used at start and on death. Start
 * freezes the level and shatters it in, and that effect's callbacks take the first snapshot and
 * then unfreeze. A snapshot serializes every IResettable behaviour to bytes; a death freezes the
 * level, then either shatters it or fades the camera out, and ResetLevel replays those bytes
 * before play resumes. Checkpoints call SaveLevel to move the snapshot forward, and completing the
 * level fades out and picks the next scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using Steamworks;

public class LevelManager : MonoBehaviour 
{
	public float gravityAmount = 0.6f;
	public Vector2 gravityVector { get; private set; }

	private string sLoadingLevel = "L_loadingRoom";
	
	/// <summary>
	/// Returns the instance stored by the latest Awake; it is null until one has run.
	/// </summary>
	public static LevelManager Instance() {
		return instance; }
	
	/// <summary>
	/// State bytes of each saved IResettable behaviour, keyed by the behaviour itself.
	/// </summary>
	private Dictionary<MonoBehaviour, byte[]> storedMonos = new Dictionary<MonoBehaviour, byte[]> ();
	/// <summary>
	/// Objects owning a saved behaviour; ResetLevel reactivates them, and SafeDestroyObject only
	/// deactivates them so they can come back.
	/// </summary>
	private HashSet<GameObject> storedObjects = new HashSet<GameObject> ();
	/// <summary>
	/// Index table for SaveReference; every SaveLevel clears it, so an index only means something
	/// within the snapshot it was stored in.
	/// </summary>
	private List<GameObject> storedReferences = new List<GameObject> ();
	/// <summary>
	/// Objects made by SafeInstantiate since the last snapshot; ResetLevel destroys them.
	/// </summary>
	private List<GameObject> destroyOnReset = new List<GameObject> ();
	public List<GameObject> shatterObjects;
	private List<GameObject> shatterPlayers = new List<GameObject> ();
	
	public MainPlayer mainPlayer;
	
	private static LevelManager instance;
	
	private Vector2 storedGravityVector;

	/// <summary>
	/// Cached lookups: -1 not checked yet, 0 false, 1 true.
	/// </summary>
	private int isAngerLevel = -1;
	private int isBargainingLevel = -1;
	private int isAcceptanceLevel = -1;
	
	private bool levelSaved;
	public Checkpoint usedCheckpoint;
	
	/// <summary>
	/// A null key marks a scene outside all chapters; it then plays the tutorial music and
	/// NextLevel leads to the first chapter.
	/// </summary>
	private KeyValuePair<LevelCollectionChapter, int> chapterContainer;
	
	[HideInInspector]
	public bool freezeObjects;
	/// <summary>
	/// Set only for shatter deaths, so the Fire button can cut that death scene short; Unfreeze
	/// clears it.
	/// </summary>
	private bool skippableDeathScene;
	private bool skippedDeathScene;
	
	[HideInInspector]
	public Shatterizer angerShatterizer;
	private Shatterizer levelShatterizer;
	
	// Voice and music variables.
	private static string chapterName;
	private string newChapterName;
	private string exitVoiceClipName;
	private AudioClip exitVoiceClip;
	private AudioClip currentBackgroundClip;

	private Player deathPlayer;
	
	private void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus) MenuActivator.OpenMenu();
	}
	
	private void OnApplicationFocus (bool hasFocus)
	{
		if (!hasFocus) Startup.SetMouseCursor(false);
	}
	
	/// <summary>
	/// Kept in a static field so the registered Steam overlay callback stays referenced.
	/// </summary>
	private static Callback<GameOverlayActivated_t> m_GameOverlayActivated;
	
	private static void OnGameOverlayActivated (GameOverlayActivated_t pCallback)
	{
		// A nonzero m_bActive means the overlay opened, which opens the menu; closing it calls
		// SetMouseCursor(false) as losing focus does.
		if (pCallback.m_bActive != 0) MenuActivator.OpenMenu();
		else Startup.SetMouseCursor(false);
	}
	
	private void Awake ()
	{
		SetGravity(Vector2.down);
		EventSystemInstance.Create();

		// If Steam is the cloud provider and it is running, listen for the overlay.
		Startup.CloudProvider cloudProvider = Startup.InitializeCloudProvider();
		if (cloudProvider == Startup.CloudProvider.Steam && SteamManager.Initialized)
		{
			m_GameOverlayActivated = 
				Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
		}
		instance = this;
		
		// Store all players in level.
		Player[] players = FindObjectsOfType<Player>();
		foreach (Player p in players)
		{
			shatterPlayers.Add(p.gameObject);
		}
		
		// Find the level collection chapter of the level and store it.
		string levelGUID = ProgressManager.lCollection.GetSceneGUIDById(Application.loadedLevel); 
		chapterContainer = ProgressManager.lCollection.GetLevelAndChapterByLevelGUID(levelGUID); 
		
		// Set up the correct music.
		if (chapterContainer.Key == null) newChapterName = "Tutorial";
		else newChapterName = chapterContainer.Key.displayName;
		
		levelSaved = false;
		
		// The exit voice clip is looked up by the scene name plus "_exit" and loaded once here for
		// OnLevelCompleted.
		exitVoiceClipName = Application.loadedLevelName + "_exit";
		exitVoiceClip = VoiceOverCore.LoadVoiceFile(exitVoiceClipName, false);
	}
	
	private void Start ()
	{
		MenuActivator.Initialize(true);
		ProgressManager.SetLastPlayedLevel(-1);
		if (mainPlayer == null)
		{
			mainPlayer = FindObjectOfType<MainPlayer>();
		}
		
		// Gravity starts as the main player's down direction with each axis rounded: an up of
		// (0.05, 0.99) gives (-0.05, -0.99), then (0, -1).
		Vector2 levelStartup = -mainPlayer.transform.up;
		levelStartup.x = Mathf.RoundToInt (levelStartup.x);
		levelStartup.y = Mathf.RoundToInt (levelStartup.y);
		
		SetGravity(levelStartup);
		
		// Objects stay frozen while the level shatters in; the unshatter callback takes the first
		// snapshot and then unfreezes.
		Freeze();
		UnshatterLevel();
		
		// Play the chapter music if it is not already playing.
		if (!MusicContainer.Instance().IsChapterMusic(newChapterName, AudioManager.Instance().GetMusicClip()))
		{
			AudioManager.Instance().PlayMusic(MusicContainer.Instance().GetMusicForChapter(newChapterName), 1f, false);
		}
		chapterName = newChapterName;
	}
	
	private void FixedUpdate ()
	{
		if (InputManager.GetButtonDown("Fire") && freezeObjects && skippableDeathScene)
		{
			skippedDeathScene = true;
		}
		
		// If we skipped the beginning of the unshatter.
		if (skippedDeathScene) 
		{
			// Finish the shatterizer if it has already begun.
			if (levelShatterizer != null) 
			{
				levelShatterizer.Finish();
			}
			// If not, jump the cameras to their target.
			else
			{		
				// With no shatter stored, every camera jumps straight to its target, and only this
				// branch consumes the skip request.
				CameraController[] cameras = FindObjectsOfType<CameraController>();
				foreach(CameraController c in cameras)
				{
					c.JumpToTarget();
				}
				skippedDeathScene = false;
			}
	
		}
		
		// Restarts the stored chapter's music when under five seconds of the current track remain.
		if (AudioManager.Instance().GetMusicTimeLeft() < 5f)
		{
			AudioManager.Instance().PlayMusic(MusicContainer.Instance().GetMusicForChapter(chapterName), 1f, false);
		}
	}
	
	public void SetGravity(Vector2 gVector) {
		gravityVector = gVector; 
	}
	
	// Runtime checks for special levels.
	public bool IsAngerLevel()
	{
		if (isAngerLevel < 0)
		{
			isAngerLevel = FindObjectOfType<LocalAngerSpot>() == null ? 0 : 1;
		}
		return (isAngerLevel > 0);
	}
	public bool IsBargainingLevel()
	{
		if (isBargainingLevel < 0)
		{
			isBargainingLevel = FindObjectOfType<MirrorPlayer>() == null ? 0 : 1;
		}
		return (isBargainingLevel > 0);
	}
	public bool IsAcceptanceLevel()
	{
		if (isAcceptanceLevel < 0)
		{
			isAcceptanceLevel = FindObjectOfType<ExitGateAcceptanceAlternative>() == null ? 0 : 1;
		}
		return (isAcceptanceLevel > 0);
	}
	
	// Scene loading.
	public void OnLevelCompleted (float inDelay = 0f)
	{
		float duration;
		
		ProgressManager.AddLevel(-1);
		
		// Cleanup sounds/freezing.
		Freeze ();
		// The Freeze above also makes OnPlayerDeath ignore any death during the exit sequence.
		AudioManager.Instance().StopSounds();

		mainPlayer.OnLevelCompleted();
		
		// Play the winning sound.
		if (IsBargainingLevel())
		{
			FindObjectOfType<MirrorPlayer>().OnLevelCompleted();
			AudioManager.Instance().Play2D("bargaining-win", 1f, 1f);
		}
		else if (IsAcceptanceLevel())
		{
			AudioManager.Instance().Play2D("acceptance-redemption", 1f, 1f);
		}
		else
		{
			AudioManager.Instance().Play2D("level-complete", 1f, 1f);
		}
		
		// Play the exit voice clip.
		VoiceOverCore.Play(exitVoiceClipName, exitVoiceClip);
		
		// Fade out the scene.
		if (AudioManager.Instance().userVoiceVolume != 0f)
		{
			// The black fade lasts as long as the exit voice clip, or one second when the voice
			// volume is zero.
			duration = VoiceOverCore.GetCurrentClipLength();
		}
		else
		{
			duration = 1f;
		}
		
		// Captured by the last callback so NextLevel runs at most once per call of this method.
		bool nextLevelCalled = false;
		
		// Each fade starts the next one from its completion callback, ending in a camera fade to
		// black driven by inDelay and duration that loads the next level.
		LightFade.FadeIn(0f, 0.2f, 0f, delegate 	// Fade in the light.
		{
			LightFade.FadeOut(0f, 1f, 0f, delegate 	// Fade out the light.
			{
				CameraFade.FadeOut(inDelay, duration, 0f, Color.black, delegate 	// Fade the camera to black.
				{
					if (!nextLevelCalled)
					{
						nextLevelCalled = true;
						NextLevel();
					}
				});
			});
		});
	}
	public void NextLevel ()
	{
		LastPlayedData data = ProgressManager.GetLastPlayedData();

		// A level outside the chapters, such as the tutorial, leads to the first level of the first
		// chapter, where a new game starts.
		if (chapterContainer.Key == null)
		{
			SceneLoader.Loader.Load(ProgressManager.lCollection.chapters[0].levels[0].id, null);
		}
		else if (chapterContainer.Key.gameplayLevelCount > 1)
		{
			// If the character has been told the story, but not viewed it, but is allowed to; go to loading.
			if (data.isAllowedToPlayLastStoryLevel && !data.isLastStoryLevelPlayed && data.storyLevelId != data.nextLevelId)
			{
				SceneLoader.Loader.Load(sLoadingLevel, null);
			}
			else if (!data.isAllowedToPlayLastStoryLevel)
			{
				// Do not go to loading if the player's destination would be a story level.
				SceneLoader.Loader.Load(ProgressManager.GetNextLevel(Application.loadedLevel, true).id, null);
			}
			else
			{
				SceneLoader.Loader.Load(data.GetNextLevel().id, null);
			}
		}
		else
		{
			SceneLoader.Loader.Load(chapterContainer.Key.levels[chapterContainer.Key.levelCount - 1].id, null);
		}
	}
	
	private void OnLevelWasLoaded (int level)
	{
		Startup.SetMouseCursor(false);
		// Every new scene gets a fixed step of 0.02 seconds, which is 50 physics steps a second,
		// and a time scale of 1.
		Time.fixedDeltaTime = 0.02f;
		Time.timeScale = 1f;
	}
	
	// Death/level resetting.
	public void OnPlayerDeath (Player.CauseOfDeath cause, Player player)
	{
		// A death while objects are frozen is ignored, so a second death during a death scene or
		// the exit sequence does nothing.
		if (!freezeObjects)
		{
			Freeze ();
			deathPlayer = player;
			InBetween.Achievements.A13_DeathCount.Progress(1);
			StorageInspector.repository.SetString("HasDied", "true");
			
			switch (cause)
			{
				case Player.CauseOfDeath.BlackWall:
					BlackWallDeath();
					break;
				case Player.CauseOfDeath.Depression:
					DepressionDeath();
					break;
				default:
					skippableDeathScene = true;
					ShatterLevel(player.transform.position);
					break;
			}
		}
	}
	public void Freeze()
	{
		if (!freezeObjects)
		{
			freezeObjects = true;
			PhysicsSimulatedObject[] objects = FindObjectsOfType<PhysicsSimulatedObject>();
			foreach (PhysicsSimulatedObject obj in objects)
			{
				obj.OnLevelFreeze();
			}
		}
	}
	public void Unfreeze()
	{
		skippableDeathScene = false;
		if (freezeObjects)
		{
			freezeObjects = false;
			PhysicsSimulatedObject[] objects = FindObjectsOfType<PhysicsSimulatedObject>();
			foreach (PhysicsSimulatedObject obj in objects)
			{
				obj.OnLevelUnfreeze();
			}
			InputManager.ResetSmoothing();
		}
	}
	public void ShatterLevel(Vector3 inPos)
	{
		if(angerShatterizer != null)
		{
			angerShatterizer.Finish();
		}
		Shatterizer shatterizer = Shatterizer.New(Shatterizer.ShatterMode.Destroy);
		shatterizer.origin = inPos;
		shatterizer.speed = 40f;
		shatterizer.AddObjects(shatterObjects);
		FaceBox[] faceBoxes = FindObjectsOfType<FaceBox>();
		foreach (FaceBox fb in faceBoxes)
		{
			shatterizer.AddObject(fb.gameObject);
		}
		// deathPlayer must already be set, as OnPlayerDeath does, before this loop runs.
		foreach (GameObject p in shatterPlayers) 	// Do not shatter the player.
		{
			if (p == deathPlayer.gameObject) continue;
			shatterizer.AddObject(p);
		}
		// Callbacks run in the order added, so the level state is restored before it shatters back
		// in.
		shatterizer.callback += ResetLevel;
		shatterizer.callback += UnshatterLevel;
		shatterizer.Run();
		// Stored so FixedUpdate can finish it when the death scene is skipped.
		levelShatterizer = shatterizer;
		AudioManager.Instance().Play2D("shatter-level", 1f, UnityEngine.Random.Range(0.9f, 1.1f));
	}
	public void AddAngerspotShatterizer()
	{
		if (!IsAngerLevel()) return;
		
		angerShatterizer = Shatterizer.New(Shatterizer.ShatterMode.AngerSpot);
		foreach (GameObject obj in shatterObjects)
		{
			if(obj.GetComponent<LocalAngerSpot>()) continue;
			angerShatterizer.AddObject(obj);
		}
		angerShatterizer.Run();
	}
	public void UnshatterLevel()
	{
		Shatterizer shatterizer = Shatterizer.New(Shatterizer.ShatterMode.Create);
		shatterizer.origin = mainPlayer.transform.position;
		shatterizer.speed = 60f;
		shatterizer.AddObjects(shatterObjects);
		shatterizer.AddObjects(shatterPlayers);
		// The first completed unshatter takes the initial snapshot with no checkpoint; later ones
		// only unfreeze and restart the anger shatter.
		shatterizer.callback += SaveLevelOnce;
		shatterizer.callback += Unfreeze;
		// Instantiate the angerspot shatterizer if any.
		shatterizer.callback += AddAngerspotShatterizer;
		shatterizer.Run();
		levelShatterizer = shatterizer;
		AudioManager.Instance().Play2D("unshatter-level", 1f, UnityEngine.Random.Range(0.9f, 1.1f));
	}
	private void BlackWallDeath()
	{
		CameraController camera = FindObjectOfType<CameraController>();
		camera.FocusTarget();
		camera.minViewportHeight = 15f;
		camera.zoomSpeed = 150;
		camera.smoothTime = 0.25f;
		// After the fade to black, BlackWallReset restores the snapshot and fades back in,
		// unfreezing at the end.
		CameraFade.FadeOut(1.3f, 2f, 1f, Color.black, BlackWallReset);
		AudioManager.Instance().Play2D("blackwall-death", 1f, 1f);
	}
	private void BlackWallReset()
	{
		ResetLevel();
		CameraFade.FadeIn(0f, 1.5f, 0f, Color.black, Unfreeze);
	}
	private void DepressionDeath()
	{
		CameraController camera = FindObjectOfType<CameraController>();
		camera.FocusTarget();
		camera.minViewportHeight = 16f;
		camera.zoomSpeed = 150;
		camera.smoothTime = 0.25f;
		AudioManager.Instance().Play2D("depression-death", 1f, 1f);
		CameraFade.FadeOut(1.3f, 2f, 1f, Color.black, DepressionReset);
	}
	private void DepressionReset()
	{
		ResetLevel();
		CameraFade.FadeIn(0f, 1f, 0f, Color.black, Unfreeze);
	}
	public void SaveLevelOnce()
	{
		if (!levelSaved) 
		{
			levelSaved = true;
			SaveLevel ();
		}
	}
	public void SaveLevel (Checkpoint checkpoint = null)
	{
		// Every table is rebuilt, so references and instantiated objects from before this save
		// survive later resets.
		storedMonos.Clear ();
		storedObjects.Clear ();
		storedReferences.Clear ();
		destroyOnReset.Clear ();
		storedGravityVector = gravityVector;
		usedCheckpoint = checkpoint;
		
		// FindObjectsOfType only returns active objects, so behaviours inactive at this moment are
		// not saved.
		MonoBehaviour[] allBehaviours = FindObjectsOfType(typeof(MonoBehaviour)) as MonoBehaviour[];
		
		foreach (MonoBehaviour behaviour in allBehaviours) {
			IResettable resettable = behaviour as IResettable;
			if (resettable != null) {
				MemoryStream ms = new MemoryStream ();
				BinaryWriter bw = new BinaryWriter(ms);
				resettable.SaveObjectState(bw);
				bw.Close();
				// GetBuffer returns the whole internal array, which can run past the written
				// bytes; RestoreObjectState reads from its start.
				byte[] buffer = ms.GetBuffer();
				ms.Close ();

				storedMonos.Add (behaviour, buffer);
				storedObjects.Add (behaviour.gameObject);
			}
		}
	}
	public void ResetLevel ()
	{
		Shatterizer.FinishAll();
		SetGravity(storedGravityVector);
		
		foreach (KeyValuePair<MonoBehaviour, byte[]> monoSavePair in storedMonos) {
			MonoBehaviour key = monoSavePair.Key;
			byte[] value = monoSavePair.Value;
			
			MemoryStream ms = new MemoryStream (value);
			BinaryReader br = new BinaryReader (ms);
			IResettable resettable = key as IResettable;
			resettable.RestoreObjectState(br);
			br.Close();
			ms.Close();
		}
		foreach (GameObject obj in storedObjects) {
			obj.SetActive (true);
		}
		foreach (GameObject obj in destroyOnReset) {
			if (obj != null) Destroy (obj);
		}
		destroyOnReset.Clear ();
		if (usedCheckpoint != null)
		{
			// ResetPlayer sets the checkpoint timer to timeToCharge + 2, past its activation
			// window, so a player reset onto it does not save again until leaving its trigger.
			usedCheckpoint.ResetPlayer ();
		}
	}
	/// <summary>
	/// Returns the object's index, appending it when absent: with an empty table, A gives 0, B
	/// gives 1, and A again gives 0.
	/// </summary>
	public int SaveReference (GameObject obj) {
		int i = 0;
		foreach (GameObject go in storedReferences) {
			if (go == obj) return i;
			++i;
		}
		storedReferences.Add (obj);
		return i;
	}
	public GameObject RetrieveReference (int index) {
		if (index < 0 || index >= storedReferences.Count) return null;
		return storedReferences[index];
	}
	/// <summary>
	/// Saved objects are only deactivated so ResetLevel can reactivate and restore them; all others
	/// are destroyed.
	/// </summary>
	public void SafeDestroyObject (GameObject obj)
	{
		if (storedObjects.Contains (obj)) {
			obj.SetActive (false);
		} else {
			Destroy (obj);
		}
	}
	public T SafeInstantiate<T>(T original) where T : MonoBehaviour 
	{
		// Tracked so the next ResetLevel destroys the copy; this overload also passes the name
		// through Utilities.FixInstantiatedObjectName.
		T instantiated = Instantiate (original);
		instantiated.gameObject.name = Utilities.FixInstantiatedObjectName (instantiated.gameObject.name);
		destroyOnReset.Add (instantiated.gameObject);
		return instantiated;
	}
	public GameObject SafeInstantiate (GameObject original) 
	{
		GameObject instantiated = Instantiate (original);
		destroyOnReset.Add (instantiated);
		return instantiated;
	}
}
