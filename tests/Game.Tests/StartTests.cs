/*
 * Tests the boot sequence and the main menu by running scenes through the Engine harness.
 * RegisterScene maps a scene name to a builder that runs when the scene loads, and Run, Step and
 * RunSeconds advance frames so components update as in play. The constructor resets the static
 * state these tests read and write, because statics outlive a single test. Boot builds scene 0,
 * runs it and returns the touch stick. Press and Menu are shared by the menu tests, which open the
 * menu, click its buttons through onClick and then check the loaded level, MenuActivator.bActive
 * and captions.
 */
using System.Linq;
using System.Reflection;
using SmartLocalization;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The start: boot, the menu overlay, continue, leave, language and the debug overlay.</summary>
public class StartTests : EngineTest {
  /// <summary>
  /// Each field set here is changed by some test (boot, menu or input), so every test starts from
  /// the same values, whatever ran before it.
  /// </summary>
  public StartTests() {
    Startup.m_cloudProvider = Startup.CloudProvider.Uninitialized;
    // Sets the private OnCloudLoadComplete field to null, which drops any handlers an earlier boot
    // attached to the shared provider.
    typeof(CloudProviderBase).GetField("OnCloudLoadComplete", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Cloud.Provider, null);
    RenbeVo.Achievement.Agent = null;
    // Starts empty, so the boot test can see boot fill in exactly five achievements.
    RenbeVo.Achievements.all = new RenbeVo.Achievement[0];
    SubtitlesCore.showSubtitles = false;
    Debug.isDebugBuild = false;
    // Desktop quality and vSyncCount 1 let the boot test see boot switch them to Mobile and 0.
    Startup.gfxQuality = Startup.GFXQuality.Desktop;
    QualitySettings.vSyncCount = 1;
    MenuActivator.bActive = false;
    MenuActivator.CanOpenMenuWithKey(true);
    UIMenu.activeState = 0; UIMenu.inactive = true; LeaveGame.inactive = true;
    InputManager.Enable();
    // A fresh progress collection built from the level collection, so no level counts as done and
    // nothing is recorded as played.
    ProgressManager.pCollection = new ProgressCollection(ProgressManager.lCollection);
  }

  // Unity's start: scene 0 holds a GameObject with Startup (here also a touch stick).
  static ScreenJoystick Boot(bool markAllLevelsAsDone = false) {
    // Assigned only inside the scene builder, so it stays null until LoadScene runs that builder.
    ScreenJoystick stick = null;
    Engine.RegisterScene("S_boot", () => {
      new GameObject("Startup").AddComponent<Startup>().markAllLevelsAsDone = markAllLevelsAsDone;
      stick = new GameObject("TouchpadLeft").AddComponent<TouchJoystick>();
    });
    Engine.LoadScene(0);
    // 150 frames gives boot time to finish and load its next scene; the empty exception list shows
    // no component threw along the way.
    Engine.Run(150);
    Assert.Empty(Engine.exceptions);
    return stick;
  }

  /// <summary>
  /// Holds the key for one step and releases it on the next, so code that reacts to a key going
  /// down sees exactly one press.
  /// </summary>
  static void Press(KeyCode key) { Input.SetKey(key, true); Engine.Step(); Input.SetKey(key, false); Engine.Step(); }

  /// <summary>
  /// The menu is an instantiated prefab, so its name ends in "(Clone)"; when no menu exists, Find
  /// returns null and reading transform throws.
  /// </summary>
  static Transform Menu() { return GameObject.Find("MainMenu(Clone)").transform; }

  [Fact]
  public void Boot_on_a_fresh_save_sets_up_the_game_and_loads_the_first_level() {
    // 2560x1440 is larger than 1920x1080, so boot halves it to 1280x720; the 1920x1080 test
    // further down is kept as it is.
    Screen.SetResolution(2560, 1440, true);
    ScreenJoystick stick = Boot();
    Assert.True(stick.isSetup);
    Assert.Equal(5, RenbeVo.Achievements.all.Length);
    Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
    Assert.Equal(Startup.GFXQuality.Mobile, Startup.gfxQuality);
    Assert.Equal(new Vector2(256, 128), Lighting2D.lightmapSize);
    Assert.Equal(0, QualitySettings.vSyncCount);
    Assert.False(Cursor.visible);
    Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    Assert.NotNull(Object.FindObjectOfType<EventSystem>());
    Assert.True(LanguageManager.HasInstance);
    Assert.NotNull(RenbeVo.Achievement.Agent);
    Assert.Equal(Startup.CloudProvider.CloudOnce, Startup.m_cloudProvider);
    Assert.True(SubtitlesCore.showSubtitles);
    Assert.NotNull(GameObject.Find("MenuManager"));
    // On a fresh save nothing has been played, so boot goes straight to the first level of the
    // first chapter and leaves the menu closed.
    Assert.Equal(ProgressManager.lCollection.chapters[0].levels[0].id, Application.loadedLevel);
    Assert.False(MenuActivator.bActive);
  }

  // The scene, the level recorded as last played and the level to continue: the one being played.
  static (string, string, int) Current() {
    // The tuple order (scene name, last-played guid, level id to continue) matches the expected
    // tuples in the test below.
    return (Application.loadedLevelName, ProgressManager.GetLastPlayedGUID(), ProgressManager.ContinueFromLastPlayed());
  }

  [Fact]
  public void New_game_starts_in_the_intro_and_a_new_chapter_records_its_opening_story_then_its_first_level() {
    // Story scenes get only a StoryManager; the two gameplay levels get a LevelManager and a
    // player.
    foreach (string scene in new[] { "L_dawn_story_intro", "L_dawn_story_end", "L_drift_story_begin" })
      Engine.RegisterScene(scene, () => new GameObject("StoryManager").AddComponent<StoryManager>());
    foreach (string scene in new[] { "L_drift_01", "L_drift_02" })
      Engine.RegisterScene(scene, () => {   // the level manager and the main player with its puppet and ears
        // The level manager gets an empty list of objects to shatter.
        new GameObject("LevelManager").AddComponent<LevelManager>().shatterObjects = new System.Collections.Generic.List<GameObject>();
        GameObject player = new GameObject("Player", typeof(BoxCollider2D), typeof(Rigidbody2D));
        new GameObject("Puppet", typeof(Animator), typeof(AudioListener)).transform.SetParent(player.transform);
        player.AddComponent<MainPlayer>();
      });
    Boot();
    // On a fresh save boot starts the intro, level id 2, and records it both as last played and as
    // the level to continue.
    Assert.Equal(("L_dawn_story_intro", "dawn-story-intro", 2), Current());

    ProgressManager.AddLevel(3); ProgressManager.AddLevel(4);   // Dawn's gameplay levels done
    Application.LoadLevel("L_dawn_story_end");
    // One step runs the loaded scene's components, so StoryManager.instance exists before
    // OnLevelCompleted is called on it.
    Engine.Step();
    StoryManager.instance.OnLevelCompleted();                    // what its exit calls
    // Three seconds covers the exit's flash and fade; the story tests show the next level loading
    // between 2.5 and 3 seconds after completion.
    Engine.RunSeconds(3f);
    Assert.Equal(("L_drift_story_begin", "drift-story-begin", 6), Current());
    StoryManager.instance.OnLevelCompleted();
    Engine.RunSeconds(3f);
    Assert.Equal(("L_drift_01", "drift-01", 7), Current());
    // Gameplay levels are completed through LevelManager rather than StoryManager, and each
    // completion moves the continue id on by one, from 7 to 8.
    LevelManager.Instance().OnLevelCompleted();
    Engine.RunSeconds(3f);
    Assert.Equal(("L_drift_02", "drift-02", 8), Current());
    Assert.Empty(Engine.exceptions);
  }

  [Fact]
  public void Boot_with_a_last_played_level_opens_the_menu_and_can_mark_all_levels_done() {
    // With a last-played level stored before boot, boot stays in scene 0 and opens the menu
    // instead of loading a level.
    StorageInspector.repository.SetString("InBetweenLastPlayedLevel", ProgressManager.lCollection.chapters[0].levels[1].guid);
    // markAllLevelsAsDone marks every level in pCollection as completed during boot.
    Boot(markAllLevelsAsDone: true);
    Assert.Equal(0, Application.loadedLevel);
    Assert.True(MenuActivator.bActive);
    Assert.True(Menu().gameObject.activeSelf);
    Assert.True(ProgressManager.pCollection.AllLevelsCompleted());
  }

  [Fact]
  public void Boot_keeps_a_players_subtitle_choice_and_a_screen_up_to_1920x1080() {
    // SubtitlesInitialized = 1 marks the choice as already made, so boot leaves showSubtitles as
    // the constructor set it (false) instead of turning it on.
    PlayerPrefs.SetInt("SubtitlesInitialized", 1);
    // Exactly 1920x1080 is within the limit and is not reduced.
    Screen.SetResolution(1920, 1080, true);
    Boot();
    Assert.False(SubtitlesCore.showSubtitles);
    Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
  }

  [Fact]
  public void Menu_overlay_hides_the_scene_pauses_sound_and_input_and_restores_them() {
    GameObject level = null, hidden = null, events = null;
    // A level scene (index 2) with three plain objects. Hidden is made inactive before the menu
    // opens, so closing the menu must not switch it on.
    Engine.LoadScene(2);
    Engine.Build(() => { level = new GameObject("Level"); hidden = new GameObject("Hidden"); events = new GameObject("EventSystem"); });
    hidden.SetActive(false);
    // One-minute mono clips at 44100 Hz, long enough to still be playing when the menu closes.
    AudioClip music = AudioClip.Create("music", 44100 * 60, 1, 44100, false), voice = AudioClip.Create("voice", 44100 * 60, 1, 44100, false);
    AudioManager.Instance().PlayMusic(music, 0f, true);
    AudioManager.Instance().PlayVoice(voice);
    AudioSource voiceSource = Object.FindObjectsOfType<AudioSource>().First(s => s.clip == voice);
    MenuActivator.Initialize();
    // Time is slowed before opening so the test can see the menu reset timeScale to 1 and
    // fixedDeltaTime to 0.02.
    Time.timeScale = 0.25f; Time.fixedDeltaTime = 0.005f;
    // Escape stays held while the menu opens; the Menu button reads false right after opening and
    // true after 0.6 seconds, so a key held from opening is ignored for that time.
    Input.SetKey(KeyCode.Escape, true);

    MenuActivator.OpenMenu();
    // A second open while already open must change nothing: if it saved the scene state again it
    // would record Level as inactive, and closing would not bring it back.
    MenuActivator.OpenMenu();
    GameObject menu = Menu().gameObject;
    Assert.False(level.activeSelf);
    // The EventSystem stays active so the menu's buttons still receive input.
    Assert.True(events.activeSelf);
    Assert.Equal(1f, Time.timeScale);
    Assert.Equal(0.02f, Time.fixedDeltaTime);
    // The music clip is saved for later and the voice source is paused, not stopped; both resume
    // when the menu closes.
    Assert.Same(music, AudioManager.Instance().GetSavedMusic());
    Assert.False(voiceSource.isPlaying);
    Assert.False(InputManager.GetButton("Menu"));
    Engine.RunSeconds(0.6f);
    Assert.True(InputManager.GetButton("Menu"));

    MenuActivator.CloseMenu();
    Assert.True(level.activeSelf);
    Assert.False(hidden.activeSelf);
    Assert.False(menu.activeSelf);
    Assert.Same(music, AudioManager.Instance().GetMusicClip());
    Assert.True(AudioManager.Instance().IsMusicPlaying(music));
    Assert.True(voiceSource.isPlaying);
  }

  [Fact]
  public void Menu_toggles_by_key_touch_and_pause_outside_scene_0_unless_blocked() {
    // With touch supported, a touch near the top-right corner can open the menu.
    Input.SetTouchSupported(true);
    MenuActivator.Initialize();
    // Nothing is loaded yet, so this is scene 0, where Escape does not open the menu.
    Press(KeyCode.Escape);
    Assert.False(MenuActivator.bActive);

    Engine.LoadScene(2);
    Press(KeyCode.Escape);
    Assert.True(MenuActivator.bActive);
    // Waits past the 0.6-second input block after opening; before that, the second Escape would be
    // ignored.
    Engine.RunSeconds(0.6f);
    Press(KeyCode.Escape);
    Assert.False(MenuActivator.bActive);

    // A touch 5 pixels in from the top-right corner, present for one step and gone the next.
    Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width - 5, Screen.height - 5) });
    Engine.Step();
    Input.SetTouches();
    Engine.Step();
    Assert.True(MenuActivator.bActive);
    MenuActivator.CloseMenu();

    // While an EndOfDemo component is in the scene, Escape does not open the menu.
    Engine.Build(() => new GameObject("EndOfDemo").AddComponent<EndOfDemo>());
    Press(KeyCode.Escape);
    Assert.False(MenuActivator.bActive);

    Engine.Build(() => new GameObject("Story").AddComponent<StoryManager>().isLoadingRoom = true);
    Engine.Step();
    // Pausing the application opens the menu.
    Engine.Pause(true);
    Assert.True(MenuActivator.bActive);
  }

  [Fact]
  public void Continue_in_scene_0_loads_the_level_to_continue_but_ignores_an_early_click() {
    LevelCollectionLevel lastPlayed = ProgressManager.lCollection.chapters[0].levels[1];
    StorageInspector.repository.SetString("InBetweenLastPlayedLevel", lastPlayed.guid);
    MenuActivator.Initialize();
    // The menu opens in scene 0 and Continue is clicked at once; that click is ignored, since 100
    // frames later scene 0 is still loaded.
    MenuActivator.OpenMenu();
    Button button = Menu().Find("Continue").GetComponent<Button>();
    button.onClick.Invoke();
    Engine.Run(100);
    Assert.Equal(0, Application.loadedLevel);

    // After those 100 frames a second click is accepted and loads the recorded level, levels[1].
    button.onClick.Invoke();
    Engine.Run(100);
    Assert.Equal(lastPlayed.id, Application.loadedLevel);
    Assert.False(MenuActivator.bActive);
  }

  [Fact]
  public void Continue_on_a_fresh_save_loads_the_first_level_and_in_a_level_closes_the_menu() {
    MenuActivator.Initialize();
    MenuActivator.OpenMenu();
    // Waits out the input block so this first click counts.
    Engine.RunSeconds(0.6f);
    Menu().Find("Continue").GetComponent<Button>().onClick.Invoke();
    Engine.Run(100);
    int first = ProgressManager.lCollection.chapters[0].levels[0].id;
    Assert.Equal(first, Application.loadedLevel);

    // Inside a level, Continue only closes the menu; the same level stays loaded.
    MenuActivator.OpenMenu();
    Engine.RunSeconds(0.6f);
    Menu().Find("Continue").GetComponent<Button>().onClick.Invoke();
    Engine.Run(100);
    Assert.False(MenuActivator.bActive);
    Assert.Equal(first, Application.loadedLevel);
  }

  [Fact]
  public void Leave_button_shows_the_dialog_where_Return_loads_nothing_and_quit_quits_after_its_guard() {
    // Set after the constructor but before the menu opens; the Quit caption is only filled in when
    // the dialog is shown.
    PlayerPrefs.SetString("currentLanguageCode", "de");   // a caption shown later is in the language of the moment
    MenuActivator.Initialize();
    MenuActivator.OpenMenu();
    Button leave = Menu().Find("Leave").GetComponent<Button>(), quit = Menu().Find("LeaveGame/Quit").GetComponent<Button>();
    leave.onClick.Invoke();
    Assert.Equal("VERLASSEN", quit.GetComponentInChildren<Text>().text);
    // Holding Submit for 60 frames while the dialog is up loads nothing; scene 0 stays loaded.
    Input.SetButton("Submit", true);
    Engine.Run(60);
    Assert.Equal(0, Application.loadedLevel);

    Menu().Find("LeaveGame/Back").GetComponent<Button>().onClick.Invoke();
    Assert.True(LeaveGame.inactive);
    leave.onClick.Invoke();
    // A Quit click right after the dialog opens is ignored; after 0.3 seconds the same click
    // requests quit.
    quit.onClick.Invoke();
    Assert.False(Application.quitRequested);
    Engine.RunSeconds(0.3f);
    quit.onClick.Invoke();
    Assert.True(Application.quitRequested);
  }

  [Theory]
  [InlineData("de", SystemLanguage.English, "de")]
  [InlineData("", SystemLanguage.German, "de")]
  [InlineData("", SystemLanguage.French, "en")]
  public void Language_is_the_saved_one_else_the_system_one(string saved, SystemLanguage system, string expected) {
    // An empty string means nothing is saved, so the system language decides: German gives "de",
    // French gives "en".
    if (saved != "") PlayerPrefs.SetString("currentLanguageCode", saved);
    Application.systemLanguage = system;
    Assert.Equal(expected, LanguageSystem.Instance.GetActiveLanguage().languageCode);
  }

  [Fact]
  public void Language_page_opens_from_the_menu_relabels_its_captions_and_headers_and_closes_again() {
    MenuActivator.Initialize();
    Engine.LoadScene(2);
    // The menu is opened with Escape in scene 2, then the 0.6-second input block is waited out.
    Press(KeyCode.Escape);
    Engine.RunSeconds(0.6f);
    Transform menu = Menu();
    // Reads the Continue and Leave captions and the header text, in that order.
    string[] Captions() {
      return new[] { "Continue/Text", "Leave/Text" }.Select(p => menu.Find(p).GetComponent<Text>().text).Append(menu.GetComponentInChildren<Header>().text.text).ToArray();
    }
    Assert.Equal(new[] { "CONTINUE", "LEAVE", "DAWN" }, Captions());

    menu.Find("Language").GetComponent<Button>().onClick.Invoke();
    // Escape while the language page is open leaves the menu open.
    Press(KeyCode.Escape);
    Assert.True(MenuActivator.bActive);
    menu.Find("Languages/Deutsch").GetComponent<Button>().onClick.Invoke();
    Assert.Equal(new[] { "WEITER", "VERLASSEN", "MORGENGRAUEN" }, Captions());
    Assert.Equal("de", PlayerPrefs.GetString("currentLanguageCode", ""));
    // Choosing a language writes the language code to PlayerPrefs and logs the language name.
    Assert.Contains("Log: Deutsch", Debug.logged);

    menu.Find("Languages/Back").GetComponent<Button>().onClick.Invoke();
    // After Back, Escape closes the menu again.
    Press(KeyCode.Escape);
    Assert.False(MenuActivator.bActive);
  }

  [Fact]
  public void Debug_overlay_shows_the_loaded_scene_and_the_fps_counter_the_frame_rate() {
    // Initialization sets up the overlay; after a scene load and one step, its text shows the
    // loaded scene's name.
    DebugBuildInfo.Inititalize();
    Engine.LoadScene(3);
    Engine.Step();
    Assert.Equal(Application.loadedLevelName, GameObject.Find("ui_debugInfo(Clone)").GetComponentInChildren<Text>().text);

    Engine.Build(() => new GameObject("FPS").AddComponent<FPSCount>());
    // F turns the counter on; after a second it shows the rounded frame rate, so a frame length of
    // 0.02 reads "50 fps".
    Press(KeyCode.F);
    Engine.RunSeconds(1f);
    Assert.Equal(Mathf.RoundToInt(1f / Engine.frameLength) + " fps", GameObject.Find("FPS Counter").GetComponent<GUIText>().text);
  }
}
